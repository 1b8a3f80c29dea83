/*
 * Turns up crystals in the level. PickCrystals gives each tap one chance in
 * Infopanel.info.crystalSpawnChance; SpawnCrystal puts one of Infopanel.info.crystals, picked at
 * random, into the world as a root object within spread of this spawner on x and z.
 * Set by the scene: the spawner's position (in the camera's view, clear of other colliders) and
 * spread. Each crystal prefab carries CrystalMy (its type) and a collider on its root, so a tap
 * reaches TapRay's parentless branch.
 */
using UnityEngine;

public class CrystalSpawner : MonoBehaviour
{
    public static CrystalSpawner info;
    public float spread = 1f;

    void Awake()
    {
        info = this;
    }

    public void PickCrystals()
    {
        // Random.Range on ints excludes the top, so a chance of 1 always spawns.
        if (Random.Range(0, Mathf.RoundToInt(Infopanel.info.crystalSpawnChance)) == 0)
        {
            SpawnCrystal();
        }
    }

    public void SpawnCrystal()
    {
        Vector3 pos = transform.position + new Vector3(Random.Range(-spread, spread), 0f, Random.Range(-spread, spread));
        Instantiate(Infopanel.info.crystals[Random.Range(0, Infopanel.info.crystals.Length)], pos, Quaternion.identity);
    }
}
