/*
 * Names the ways a player can die, with None for no death.
 */
using UnityEngine;

public class Death
{
    [System.Serializable]
    public enum DeathState
    {
        WallDeath,
        TrapDeath,
        EnemyDeath,
        None
    }
}
