using UnityEngine;

public class ItemMy : MonoBehaviour {

	/// <summary>
	/// Index of this item in Gameinfo.
	/// </summary>
	public int numInGameinfo;
	public int power = 1;
	public int type;
	public int[] perSecType;
	public int perSecRate;
	public int[] costType;
	public int[] costAmount;
	public int[] yieldResources;
	/// <summary>
	/// Timer value in seconds, 3600 by default.
	/// </summary>
	public int timer = 3600;
	public GameObject machinePrefab;
}
