/*
 * Keeps the last instance to wake in info and exposes a public UniversalResource array; Start and
 * Update are empty.
 */
using UnityEngine;

public class UniversalResourceManager : MonoBehaviour
{
    public static UniversalResourceManager info;

    public UniversalResource[] uniResource;

    void Awake()
    {
        info = this;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
