// Stand-in for the rain renderer asset (DigitalRuby.RainMaker.RainScript2D): draws nothing; holds
// the rain intensity the scripts set.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        public float RainIntensity;
    }
}
