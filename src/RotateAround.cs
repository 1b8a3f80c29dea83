using UnityEngine;

/// <summary>
/// Spins around the world up axis through the parent or through itself, speed degrees per frame.
/// </summary>
public class RotateAround : MonoBehaviour {

    private Transform target;
    public float speed = -5f;
    public bool parent;
	// Use this for initialization
	void Awake () {
		if (parent)
        {
            target = transform.parent;
        }
        else
        {
            target = transform;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Turns a fixed amount each frame, so the rotation rate depends on frame rate.
        transform.RotateAround(target.position, Vector3.up, speed);
    }
}
