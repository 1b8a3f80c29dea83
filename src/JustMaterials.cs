/*
 * Swaps mats[num] into this object's Renderer, replacing only the second slot when there are
 * several and the single material otherwise.
 */
using UnityEngine;

public class JustMaterials : MonoBehaviour {

    public Material[] mats;

    public void SetMaterial(int num)
    {
        if (gameObject.GetComponent<Renderer>())
        {
            if (gameObject.GetComponent<Renderer>().materials.Length > 1)
            {
                // Renderer.materials hands back a copy, so the copy is edited and assigned back.
                Material[] mats2 = gameObject.GetComponent<Renderer>().materials;
                mats2[1] = mats[num];
                gameObject.GetComponent<Renderer>().materials = mats2;
            }
            else
                gameObject.GetComponent<Renderer>().material = mats[num];
        }
    }
}
