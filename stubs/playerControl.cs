// Stand-in for the dragon model's animation controller (playerControl): plays nothing; records the
// moves asked for, in order.
using System.Collections.Generic;
using UnityEngine;

public class playerControl : MonoBehaviour
{
    public List<string> calls = new List<string>();

    public string lastCall { get { return calls.Count > 0 ? calls[calls.Count - 1] : null; } }

    public void TakeOff() { calls.Add("TakeOff"); }
    public void Sleep() { calls.Add("Sleep"); }
    public void FlyForward() { calls.Add("FlyForward"); }
    public void FlyFlameAttack() { calls.Add("FlyFlameAttack"); }
    public void FlyFlameAttackStop() { calls.Add("FlyFlameAttackStop"); }
}
