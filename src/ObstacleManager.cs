using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    // Spawn Values
    [HideInInspector] public GameObject enemySelected;
    public GameObject[] enemies;
    [HideInInspector] public GameObject trapSelected;
    public GameObject[] traps;

    // Track Values
    public bool obstacleTrigger;
    public bool obstacleActive;

    public bool topActive;
    public bool centerActive;
    public bool bottomActive;

    // Randomiser Values
    int randomObstacleSpawn;
    public int obstacleSpawnRate = 10;

    // Set References
    TrackSpawner trackSpawner;
    CoinSpawner coinSpawner;
    GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        trackSpawner = FindObjectOfType<TrackSpawner>();
        coinSpawner = FindObjectOfType<CoinSpawner>();
        gameManager = FindObjectOfType<GameManager>();
    }

    // Controls the Spawner Selected and when it can spawn
    public IEnumerator ObstacleSpawnCheck(int spawnerSelected)
    {
        // Check if Track is Active
        if (obstacleTrigger && obstacleActive)
        {
            // Deactivate each spawner
            switch (spawnerSelected)
            {
                case 0:
                    topActive = false;
                    break;
                case 1:
                    centerActive = false;
                    break;
                case 2:
                    bottomActive = false;
                    break;
            }

            // Check to Spawn Track or Gap
            if (!trackSpawner.gapTopTrigger && !trackSpawner.centerGapActive && !trackSpawner.bottomGapActive)
            {
                StartCoroutine(ObstacleSelector(spawnerSelected));
            }

            // Reset Activation to False
            obstacleTrigger = false;
            obstacleActive = false;
        }

        else if (obstacleTrigger && !obstacleActive)
        {
            // Activating each spawner
            switch (spawnerSelected)
            {
                case 0:
                    topActive = true;
                    break;
                case 1:
                    centerActive = true;
                    break;
                case 2:
                    bottomActive = true;
                    break;
            }

            // Selecting the object / trigger for the active spawner
            obstacleActive = true;

            // First Object to spawn must be an enemy since run / action cycle is active
            if (gameManager.deathCount == 1)
            {
                StartCoroutine(EnemySpawner(spawnerSelected));
            }
            // Start Coroutines like normal after 1 death
            else
            {
                StartCoroutine(coinSpawner.PickupSpawnCheck(spawnerSelected));
            }
        }
        else if (!obstacleTrigger && !obstacleActive)
        {
            // Give the Spawner track to activate
            if (!topActive && !centerActive && !bottomActive)
            {
                obstacleTrigger = true;
            }
            else
            {
                topActive = false;
                centerActive = false;
                bottomActive = false;

                // Check for Pickup or Enemy Spawn Randomiser after player death
                if (gameManager.deathCount <= 2)
                {
                    StartCoroutine(RandomSelector(spawnerSelected));
                }
                // Start Coroutines like normal after 2 deaths
                else
                {
                    StartCoroutine(coinSpawner.PickupSpawnCheck(spawnerSelected));
                }
            }
        }

        yield return null;
    }

    IEnumerator ObstacleSelector(int spawnerSelected)
    {
        randomObstacleSpawn = Random.Range(0, obstacleSpawnRate);

        if (randomObstacleSpawn == 0)
        {
            StartCoroutine(EnemySpawner(spawnerSelected));
        }
        else if (randomObstacleSpawn == 1)
        {
            StartCoroutine(TrapSpawner(spawnerSelected));
        }

        yield return null;
    }

    // Selects between a pickup or enemy
    IEnumerator RandomSelector(int spawnerSelected)
    {
        randomObstacleSpawn = Random.Range(0, obstacleSpawnRate);

        if (randomObstacleSpawn == 0)
        {
            StartCoroutine(EnemySpawner(spawnerSelected));
        }
        else if (randomObstacleSpawn == 1)
        {
            StartCoroutine(coinSpawner.PickupSpawnCheck(spawnerSelected));
        }

        yield return null;
    }

    // Selects Ground or Air Enemies as the spawn object
    IEnumerator EnemySpawner(int spawnerSelected)
    {
        enemySelected = Instantiate(enemies[Random.Range(0, enemies.Length)], trackSpawner.spawnTransform[spawnerSelected].transform.position, Quaternion.Euler(0, 270, 0));
        enemySelected.layer = spawnerSelected + 9;

        yield return null;
    }

    // Selects one of the traps as the object to spawn
    IEnumerator TrapSpawner(int spawnerSelected)
    {
        
        trapSelected = Instantiate(traps[Random.Range(0, traps.Length)], trackSpawner.spawnTransform[spawnerSelected].transform.position + new Vector3(0f, 0.54f, -0.04f), Quaternion.Euler(0, 180, 0));

        yield return null;
    }
}
