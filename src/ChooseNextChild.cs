/*
 * Shows one child of this object at a time by deactivating every child and activating the one at
 * counter, and refuses to step past the first or last child. OnEnable puts counter back to 0
 * unless dontResetCounterOnEnable is set, but leaves whichever child is active as it was.
 */
using UnityEngine;

public class ChooseNextChild : MonoBehaviour {

    public int counter = 0;
    public bool dontResetCounterOnEnable;

    public void ChooseNext()
    {
        if (counter >= transform.childCount - 1)
            return;

        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);

        counter++;
        transform.GetChild(counter).gameObject.SetActive(true);
    }

    public void ChoosePrevious()
    {
        if (counter <= 0)
            return;

        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);

        counter--;
        transform.GetChild(counter).gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        if (!dontResetCounterOnEnable)
            counter = 0;
    }
}
