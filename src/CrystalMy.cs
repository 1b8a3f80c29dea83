using UnityEngine;

/// <summary>
/// A crystal standing in the level; tapping it (TapRay) adds one crystal of its type to
/// GameManagerMy.info.specialResources and removes it. Set on the prefab: type (0 power, 1 energy).
/// </summary>
public class CrystalMy : MonoBehaviour
{
    public int type;

    public void PickCrystal()
    {
        GameManagerMy.info.specialResources[type]++;
        Destroy(gameObject);
    }
}
