/*
 * Coin pickup: when the player's collider enters it, it plays the pickup sound, adds one to
 * CoinSpawner's pickupCount, adds coinValue to the run's coin count and the player's power and
 * destroys itself.
 */
using UnityEngine;

public class CoinController : MonoBehaviour // Pickup/powerup functionality.
{
    private PlayerManager playerManager; // This packet of code passes the type of pickup to PlayerManager to pass an action to the palyer.
    private SFXManager sfxManager; // Communicates with pugin for audio
    private CoinSpawner coinSpawner; // Communicates with spawner to allow it to keep track of it's functionality
    private ScoreManager scoreManager; // Counts the run's coins
    public Pickup.PickupState currentPickupState = Pickup.PickupState.None; // Gets reference from pickup enum.

    public int coinValue = 1; // Gives the power bar 1 score when collided.

    private void Start()
    {
        playerManager = FindObjectOfType<PlayerManager>();
        sfxManager = FindObjectOfType<SFXManager>();
        coinSpawner = FindObjectOfType<CoinSpawner>();
        scoreManager = FindObjectOfType<ScoreManager>();
    }

    void OnTriggerEnter(Collider trigger)
    {
        switch(trigger.gameObject.tag) // Tag is found and compared to chose correct packet of code.
        {
            case ("Player"): // When colided with player.
                currentPickupState = Pickup.PickupState.Coin;
                // The sound coroutine belongs to this component, so it runs only as long as the
                // coin exists.
                StartCoroutine(sfxManager.PlayPickupSFX(currentPickupState)); //Plays the coin pickup SFX.
                // CoinSpawner compares this count with pickupCountTotal, so collected coins, not
                // spawned ones, decide when a power-up replaces a coin.
                coinSpawner.pickupCount++; // Updates the counter in the spawner.
                StartCoroutine(scoreManager.SimpleCoinPickup(coinValue)); // Updates the run's coin count.
                playerManager.PowerIncrease(coinValue); // Passes action/ pickup to player manager.
                Destroy(gameObject);
                break;
        }  
    }
}
