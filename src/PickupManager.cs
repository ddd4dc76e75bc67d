using UnityEngine;

// Manage the Pickup State
public class PickupManager : MonoBehaviour
{
    // Pickup State
    public Pickup.PickupState currentPickupState;
}
