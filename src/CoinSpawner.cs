/*
 * Chooses what to place at one of the track's spawn points. PickupSpawnCheck spawns a power-up and
 * resets the count once pickupCount reaches pickupCountTotal; otherwise it tries to spawn a coin
 * with a random chance. Items are placed above the matching TrackSpawner spawn point and put on
 * the layer equal to the index plus 9. Start must run first, because it fetches the TrackSpawner
 * used for the positions.
 */
using System.Collections;
using UnityEngine;

public class CoinSpawner : MonoBehaviour // Deals with creating and spawning of pickups on the track.
{
    [HideInInspector]
    public GameObject coinSelected; // Coin that will be used from the resources folder.
    public GameObject[] coinCollections; // Collection of coins in the resources folder.

    [HideInInspector]
    public GameObject powerupSelected; // Powerup that will be used from the resources folder.
    public GameObject[] powerupCollections; // Collection of powerups in the resources folder.

    [HideInInspector]
    public int pickupCount; // How many pickup have spawned in the current session to count with pickupCountTotal before spawning a powerup.
    public int pickupCountTotal = 10; // How many pickup need to be spawned before spawning a powerup.
    public int spawnRate = 10; // How many spawns for a coin actually spawns.
    private TrackSpawner trackSpawner; // Needed as a reference for track spawn.
    private PlayerManager playerManager; // Needed as a reference for interaction between score/pickup.
    private GameManager gameManager; // Needed as a reference for game state.

    private Vector3 coinHeights = new Vector3(0, 1.5f, 0); // Height required for game design - this gets rid of most pickup spawning in the centre of the track.
    private Vector3 powerupHeights = new Vector3(0, 1.5f, 0); // Height required for game design - this gets rid of most powerup spawning in the centre of the track.

    private void Start()
    {
        trackSpawner = FindObjectOfType<TrackSpawner>();
        playerManager = FindObjectOfType<PlayerManager>();
        gameManager = FindObjectOfType<GameManager>();
    }

    public IEnumerator PickupSpawnCheck(int spawnerSelected)
    {
        // A power-up takes the place of the coin attempt for that call, so no coin is tried at the
        // same spawn point.
        if (pickupCount >= pickupCountTotal) // everup is needed to spawn after a number of pickups has reached the total amount but pickups need to be counted individually. 
        {
            StartCoroutine(PowerUpSpawn(spawnerSelected));
            pickupCount = 0; // Resets the pickup counter.
        }
        else
        {
            StartCoroutine(CoinSpawn(spawnerSelected));
        }
        yield return null;
    }

    IEnumerator CoinSpawn(int spawnerSelected)
    {
        // Example with spawnRate 10: random runs from 0 to 9 and 10 / 4 is 2 in integer division,
        // so 0, 1 and 2 pass, a 3 in 10 chance. With spawnRate 0 the roll is always 0, so a coin
        // always spawns.
        int random = Random.Range(0, spawnRate); // Roughly a 1 in 4 chance of a coin spawn.

        if (random <= (spawnRate) / 4) // Compares random nuimber created to decide if a coin will be spawned.
        {
            coinSelected = Instantiate(coinCollections[Random.Range(0, coinCollections.Length)], trackSpawner.spawnTransform[spawnerSelected].transform.position + coinHeights, Quaternion.identity);
            coinSelected.layer = spawnerSelected + 9; // Puts the coin on its lane's layer.
        }
        yield return null;
    }

    IEnumerator PowerUpSpawn(int spawnerSelected)
    {
        powerupSelected = Instantiate(powerupCollections[Random.Range(0, powerupCollections.Length)], trackSpawner.spawnTransform[spawnerSelected].transform.position + powerupHeights, Quaternion.identity);
        powerupSelected.layer = spawnerSelected + 9; // Puts the powerup on its lane's layer.

        yield return null;
    }
}
