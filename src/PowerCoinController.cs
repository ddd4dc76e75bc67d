using UnityEngine;

// Manages the PowerCoin's animation and isolates the Player Collider
public class PowerCoinController : MonoBehaviour
{
    // PowerCoin Values
    public GameObject pickupEffect;
    public Powers.PowerType selectedPower;
    public PowerShieldController powerShieldController;

    // Set References
    SFXManager sfxManager;

    // Track Pickup States
    public Pickup.PickupState currentPickupState = Pickup.PickupState.None;

    private void Start()
    {
        sfxManager = FindObjectOfType<SFXManager>();
    }

    // Collide only with the player and not traps or enemies
    private void OnTriggerEnter(Collider trigger)
    {
        switch (trigger.gameObject.tag)
        {
            case "Player":

                // Collect the Power
                currentPickupState = Pickup.PickupState.Powerup;
                StartCoroutine(sfxManager.PlayPickupSFX(currentPickupState));

                powerShieldController = trigger.gameObject.GetComponentInChildren<PowerShieldController>();
                powerShieldController.collectedPower = selectedPower;
                StartCoroutine(powerShieldController.PowerCollected());

                // Pickup the coin
                Instantiate(pickupEffect, gameObject.transform.position, Quaternion.identity);
                Destroy(gameObject);
                break;
        }
    }
}
