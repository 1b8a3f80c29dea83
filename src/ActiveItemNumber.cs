using UnityEngine;

/// <summary>
/// Sits on each row of the active tools panel and holds the row's tool number (an index into
/// Gameinfo.info.items).
/// </summary>
public class ActiveItemNumber : MonoBehaviour
{
    public int myNum;
}
