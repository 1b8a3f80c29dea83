/*
 * Draws a lightning bolt through the child's LightningBoltScript, from where the object stood at
 * Awake to where it is now, redrawing on each physics step as it moves.
 */
using DigitalRuby.LightningBolt;
using UnityEngine;

public class LightningBullet : MonoBehaviour {

    private LightningBoltScript lightning;
    private Vector3 startpoint;

    void Awake()
    {
        lightning = transform.GetChild(0).GetComponent<LightningBoltScript>();
        startpoint = transform.position;
    }
    
	// Update is called once per frame
	void FixedUpdate () {
        lightning.ZapLightning(startpoint, transform.position);
	}
}
