/*
 * Fills one terrain piece with randomly chosen mines, obstacles, enemies and environment props
 * each time it is enabled, and removes them again when it is disabled. Each category has its own
 * prefab array, spawn-point array, count range and two lists: the objects it spawned, kept for
 * destruction, and the points already taken, so no two objects of a category share a point. The
 * four spawn coroutines run side by side, and each waits at least one frame before it places
 * anything. When the player leaves the trigger, the piece calls SpawnIn on the world streamer and
 * turns its trigger off until the next disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ModularTerrain : MonoBehaviour
{
    public Transform endPoint;
    /// <summary>
    /// Switched off once the player has left it and switched back on in OnDisable, so SpawnIn is
    /// requested at most once per activation.
    /// </summary>
    public BoxCollider trigger;

    [Space]
    public GameObject[] minePrefabs;
    public Transform[] mineSpawn;
    /// <summary>
    /// X and Y are rounded and passed to the integer Random.Range, which includes the minimum and
    /// excludes the maximum, so (2, 5) gives 2, 3 or 4 mines.
    /// </summary>
    public Vector2 minMaxMines;

    [Space]
    public GameObject[] obstaclePrefabs;
    public Transform[] obstacleSpawn;
    public Vector2 minMaxObstacles;

    [Space]
    public GameObject[] enemyPrefabs;
    public Transform[] enemySpawn;
    public Vector2 minMaxEnemies;

    [Space]
    public GameObject[] evironmentPrefabs;
    /// <summary>
    /// Used instead of an environment prefab for roughly one item in 299.
    /// </summary>
    public GameObject specialPrefab;
    public Transform[] environmentSpawn;
    public Vector2 minMaxEnvironment;

    /// <summary>
    /// Every mine this piece has instantiated, kept so OnDisable can destroy them.
    /// </summary>
    List<GameObject> spawnedMines = new List<GameObject>();
    /// <summary>
    /// Spawn points already holding a mine; a new pick is rejected if it is the same Transform as
    /// one of these.
    /// </summary>
    List<Transform> usedMinePoints = new List<Transform>();

    List<GameObject> spawnedObstacles = new List<GameObject>();
    List<Transform> usedObstaclePoints = new List<Transform>();

    List<GameObject> spawnedEnemies = new List<GameObject>();
    List<Transform> usedEnemyPoints = new List<Transform>();

    List<GameObject> spawnedEnvironment = new List<GameObject>();
    List<Transform> usedEnvPoints = new List<Transform>();

    /// <summary>
    /// Starts one spawner for each category that has prefabs; an empty environment array only logs
    /// a message.
    /// </summary>
    void Start()
    {
        if (minePrefabs.Length > 0)
        {
            StartCoroutine(SpawnMines());
        }

        if (obstaclePrefabs.Length > 0)
        {
            StartCoroutine(SpawnObstacles());
        }

        if (enemyPrefabs.Length > 0)
        {
            StartCoroutine(SpawnEnemy());
        }

        if (evironmentPrefabs.Length > 0)
        {
            StartCoroutine(SpawnEnvironment());
        }
        else
        {
            print("No Env Path");
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Only colliders tagged Player count; turning the trigger off stops repeated SpawnIn calls
    /// while this piece stays active.
    /// </summary>
    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            GlobalState.worldStreamer.SpawnIn();
            trigger.enabled = false;
        }
    }

    /// <summary>
    /// Starts the same spawners on every activation; all runs write to the same used-point lists,
    /// so a later run still avoids points an earlier one took.
    /// </summary>
    private void OnEnable()
    {
        if (minePrefabs.Length > 0)
        {
            StartCoroutine(SpawnMines());
        }

        if (obstaclePrefabs.Length > 0)
        {
            StartCoroutine(SpawnObstacles());
        }

        if (enemyPrefabs.Length > 0)
        {
            StartCoroutine(SpawnEnemy());
        }

        if (evironmentPrefabs.Length > 0)
        {
            StartCoroutine(SpawnEnvironment());
        }
    }

    /// <summary>
    /// Destroys everything spawned and forgets every used point, so the next OnEnable builds a new
    /// random layout; the trigger is re-armed for that activation.
    /// </summary>
    private void OnDisable()
    {
        foreach (GameObject go in spawnedMines)
        {
            Destroy(go);
        }

        spawnedMines.Clear();

        foreach (GameObject go in spawnedObstacles)
        {
            Destroy(go);
        }

        spawnedObstacles.Clear();

        foreach (GameObject go in spawnedEnemies)
        {
            Destroy(go);
        }

        spawnedEnemies.Clear();

        foreach (GameObject go in spawnedEnvironment)
        {
            Destroy(go);
        }

        spawnedEnvironment.Clear();

        usedEnvPoints.Clear();
        usedMinePoints.Clear();
        usedObstaclePoints.Clear();
        usedEnemyPoints.Clear();
        trigger.enabled = true;
    }

    /// <summary>
    /// Rolls a count, then for each mine instantiates a random prefab under this transform and
    /// moves it to a spawn point not yet in usedMinePoints; a rejected pick costs one frame before
    /// the next try, so when few points are free, placement can take many frames.
    /// </summary>
    IEnumerator SpawnMines()
    {
        // Puts off the first spawn until the end of the current frame.
        yield return new WaitForEndOfFrame();

        int setMinesAmmount = UnityEngine.Random.Range(Mathf.RoundToInt(minMaxMines.x), Mathf.RoundToInt(minMaxMines.y));
        for (int i = 0; i < setMinesAmmount; i++)
        {
            // The exclusive maximum keeps the prefab index inside the array.
            int randomMine = UnityEngine.Random.Range(0, minePrefabs.Length);
            GameObject spawn = Instantiate(minePrefabs[randomMine], transform);

            int randomSpawnPoint = 0;
            bool ready = false;
            // The first pick always succeeds because no point is used yet; after that a pick is
            // accepted only if it matches no used point.
            while (!ready)
            {
                yield return new WaitForEndOfFrame();
                randomSpawnPoint = UnityEngine.Random.Range(0, mineSpawn.Length);
                if (usedMinePoints.Count > 0)
                {
                    ready = true;
                    foreach (Transform item in usedMinePoints)
                    {
                        if (mineSpawn[randomSpawnPoint] == item)
                        {
                            ready = false;
                            break;
                        }
                    }
                }
                else
                {
                    ready = true;
                }
            }

            spawn.transform.position = mineSpawn[randomSpawnPoint].position;
            spawnedMines.Add(spawn);
            // Recording the point here is what makes later picks, in this run or another, skip it.
            usedMinePoints.Add(mineSpawn[randomSpawnPoint]);
        }
    }

    /// <summary>
    /// Same steps as SpawnMines, using the obstacle arrays, range and lists.
    /// </summary>
    IEnumerator SpawnObstacles()
    {
        yield return new WaitForEndOfFrame();

        int setObstacleAmmount = UnityEngine.Random.Range(Mathf.RoundToInt(minMaxObstacles.x), Mathf.RoundToInt(minMaxObstacles.y));
        for (int i = 0; i < setObstacleAmmount; i++)
        {
            int randomObstacle = UnityEngine.Random.Range(0, obstaclePrefabs.Length);
            GameObject spawn = Instantiate(obstaclePrefabs[randomObstacle], transform);

            int randomSpawnPoint = 0;
            bool ready = false;
            while (!ready)
            {
                yield return new WaitForEndOfFrame();
                randomSpawnPoint = UnityEngine.Random.Range(0, obstacleSpawn.Length);
                if (usedObstaclePoints.Count > 0)
                {
                    ready = true;
                    foreach (Transform item in usedObstaclePoints)
                    {
                        if (obstacleSpawn[randomSpawnPoint] == item)
                        {
                            ready = false;
                            break;
                        }
                    }
                }
                else
                {
                    ready = true;
                }
            }

            spawn.transform.position = obstacleSpawn[randomSpawnPoint].position;
            spawnedObstacles.Add(spawn);
            usedObstaclePoints.Add(obstacleSpawn[randomSpawnPoint]);
        }
    }

    /// <summary>
    /// Same steps as SpawnMines, using the enemy arrays, range and lists.
    /// </summary>
    IEnumerator SpawnEnemy()
    {
        yield return new WaitForEndOfFrame();

        int setEnemyAmmount = UnityEngine.Random.Range(Mathf.RoundToInt(minMaxEnemies.x), Mathf.RoundToInt(minMaxEnemies.y));
        for (int i = 0; i < setEnemyAmmount; i++)
        {
            int randomSpecial = UnityEngine.Random.Range(1, 300);

            int randomEnemy = UnityEngine.Random.Range(0, enemyPrefabs.Length);
            GameObject spawn = Instantiate(enemyPrefabs[randomEnemy], transform);

            int randomSpawnPoint = 0;
            bool ready = false;
            while (!ready)
            {
                yield return new WaitForEndOfFrame();
                randomSpawnPoint = UnityEngine.Random.Range(0, enemySpawn.Length);
                if (usedEnemyPoints.Count > 0)
                {
                    ready = true;
                    foreach (Transform item in usedEnemyPoints)
                    {
                        if (enemySpawn[randomSpawnPoint] == item)
                        {
                            ready = false;
                            break;
                        }
                    }
                }
                else
                {
                    ready = true;
                }
            }

            spawn.transform.position = enemySpawn[randomSpawnPoint].position;
            spawnedEnemies.Add(spawn);
            usedEnemyPoints.Add(enemySpawn[randomSpawnPoint]);
        }
    }

    /// <summary>
    /// Places items the same way as SpawnMines, except that any item may come from specialPrefab
    /// instead of the environment array.
    /// </summary>
    IEnumerator SpawnEnvironment()
    {
        print("spawn env");
        yield return new WaitForEndOfFrame();

        int setEnvironmentAmmount = UnityEngine.Random.Range(Mathf.RoundToInt(minMaxEnvironment.x), Mathf.RoundToInt(minMaxEnvironment.y));
        for (int i = 0; i < setEnvironmentAmmount; i++)
        {
            // Range(1, 300) yields 1 to 299; only 150 selects specialPrefab.
            int randomSpecial = UnityEngine.Random.Range(1, 300);
            GameObject spawn = null;
            if (randomSpecial == 150)
            {
                spawn = Instantiate(specialPrefab, transform);
            }
            else
            {
                int randomEnv = UnityEngine.Random.Range(0, evironmentPrefabs.Length);
                spawn = Instantiate(evironmentPrefabs[randomEnv], transform);
            }

            int randomSpawnPoint = 0;
            bool ready = false;
            while (!ready)
            {
                yield return new WaitForEndOfFrame();
                randomSpawnPoint = UnityEngine.Random.Range(0, environmentSpawn.Length);
                if (usedEnvPoints.Count > 0)
                {
                    ready = true;
                    foreach (Transform item in usedEnvPoints)
                    {
                        if (environmentSpawn[randomSpawnPoint] == item)
                        {
                            ready = false;
                            break;
                        }
                    }
                }
                else
                {
                    ready = true;
                }
            }

            // The object is moved only once a free point is found; until then it stays where
            // Instantiate put it under this transform.
            spawn.transform.position = environmentSpawn[randomSpawnPoint].position;
            spawnedEnvironment.Add(spawn);
            usedEnvPoints.Add(environmentSpawn[randomSpawnPoint]);
        }
    }
}
