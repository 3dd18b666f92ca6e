/*
 * Spawns a random enemy prefab at a random spawner every 12 seconds: first after 1 s, then at 13
 * s, 25 s and so on.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
    [SerializeField] private GameObject[] enemies;
    [SerializeField] private Transform[] spawners;
    float timeTillNextSpawn = 1f;
    float timetoAdd = 12f;

    void Update()
    {
        // Integer Random.Range excludes the maximum, so this picks index 0 to 4, and the spawner
        // pick below is 0 to 3.
        int indexSelection = Random.Range(0, 5);

        if(Time.time > timeTillNextSpawn)
        {
            timeTillNextSpawn = timeTillNextSpawn + timetoAdd;
            Instantiate(enemies[indexSelection], spawners[Random.Range(0, 4)].position, Quaternion.identity);
        }
    }
}
