// Stand-in for the lightning bolt renderer asset (DigitalRuby.LightningBolt.LightningBoltScript):
// draws nothing; holds Duration and records the zaps asked for.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public float Duration = 0.25f;
        public int zapCount;
        public Vector3 lastStart;
        public Vector3 lastEnd;

        public void ZapLightning(Vector3 start, Vector3 end)
        {
            zapCount++;
            lastStart = start;
            lastEnd = end;
        }
    }
}
