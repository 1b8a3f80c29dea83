/*
 * Sways an object around its starting rotation. Each target adds one random offset, within plus or
 * minus nudgeAmount, to the axes. FixedUpdate turns toward the target at nudgeSpeed degrees per
 * second and picks a new target once within one degree.
 */
using UnityEngine;

public class WavingObject : MonoBehaviour
{
    public float nudgeAmount = 5f;
    public float nudgeSpeed = 1f;
    Vector3 rot, defRot;
    Quaternion _targetRot;
    float randomNum;

    private void Awake()
    {
        defRot = transform.eulerAngles;
        rot = transform.eulerAngles;
        _targetRot = transform.rotation;

        randomNum = Random.Range(-nudgeAmount, nudgeAmount);

        rot = defRot;
        // The first target offsets x and z only; later targets in FixedUpdate also offset y.
        rot.x += randomNum;
        rot.z += randomNum;
        _targetRot = Quaternion.Euler(rot);
    }

    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (Quaternion.Angle(transform.rotation, _targetRot) < 1)
        {
            randomNum = Random.Range(-nudgeAmount, nudgeAmount);

            rot = defRot;
            rot.x += randomNum;
            rot.y += randomNum;
            rot.z += randomNum;
            _targetRot = Quaternion.Euler(rot);
        }
        else
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _targetRot, Time.deltaTime * nudgeSpeed);
        }
    }
}
