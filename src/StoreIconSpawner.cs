/*
 * Spawns numToSpawn copies of a prefab one at a time, each at a random offset and rotation around
 * a reference transform. Start runs as a coroutine so the copies appear timeBetweenSpawns seconds
 * apart, and with numToSpawn at zero nothing is created.
 */
using System.Collections;
using UnityEngine;

public class StoreIconSpawner : MonoBehaviour
{
    [SerializeField]
    private int numToSpawn;
    [SerializeField]
    private float timeBetweenSpawns = 0.1f;
    [SerializeField]
    private GameObject tokenGo;
    [SerializeField]
    private Transform spawnLocation;
    [SerializeField]
    private Vector3 spawnLocationVarianceMin;
    [SerializeField]
    private Vector3 spawnLocationVarianceMax;
    [SerializeField]
    private Vector3 spawnRotationVarianceMin;
    [SerializeField]
    private Vector3 spawnRotationVarianceMax;

    private IEnumerator Start()
    {
        for (int i = 0; i < numToSpawn; i++)
        {
            SpawnRandom();
            yield return new WaitForSeconds(timeBetweenSpawns);
        }
    }

    private void SpawnRandom()
    {
        // Each axis gets its own float Random.Range, inclusive at both ends, so the offset falls
        // in the box between the min and max vectors; e.g. min x -1 and max x 1 allow any x shift
        // from -1 to 1.
        float randomX = Random.Range(spawnLocationVarianceMin.x, spawnLocationVarianceMax.x);
        float randomY = Random.Range(spawnLocationVarianceMin.y, spawnLocationVarianceMax.y);
        float randomZ = Random.Range(spawnLocationVarianceMin.z, spawnLocationVarianceMax.z);
        float randomRotX = Random.Range(spawnRotationVarianceMin.x, spawnRotationVarianceMax.x);
        float randomRotY = Random.Range(spawnRotationVarianceMin.y, spawnRotationVarianceMax.y);
        float randomRotZ = Random.Range(spawnRotationVarianceMin.z, spawnRotationVarianceMax.z);

        Vector3 spawnLocale = spawnLocation.position + new Vector3(randomX, randomY, randomZ);
        // The rotation variance is added in degrees to the reference's Euler angles.
        Vector3 spawnRotation = spawnLocation.rotation.eulerAngles + new Vector3(randomRotX, randomRotY, randomRotZ);
        
        Instantiate(tokenGo, spawnLocale, Quaternion.Euler(spawnRotation));
    }
}
