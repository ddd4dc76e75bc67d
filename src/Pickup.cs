/*
 * Kinds of pickup, with None; passed to PlayPickupSFX when collected.
 */
using UnityEngine;

// Pickup States
public class Pickup
{
    [System.Serializable]
    public enum PickupState
    {
        Coin,
        Powerup,
        None
    }
}
