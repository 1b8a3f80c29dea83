/*
 * Holds a town item's cost as resource and amount lists, plus the items it unlocks.
 */
using System.Collections.Generic;
using UnityEngine;

public class TownItem : MonoBehaviour {

    public List<int> costRes;
    public List<int> costAmount;
    public int[] unlockItems;
}
