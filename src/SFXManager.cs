/*
 * Plays sound effects for character actions, deaths, pickups and collected powers, with each
 * category writing to its own AudioSource field, so that when those fields point at separate
 * sources one category does not replace another's clip. Each public method is a coroutine that
 * maps an enum value from another type to a clip, assigns it to that category's source, starts
 * playback and then waits one second. Callers must run them through StartCoroutine, since calling
 * one directly only creates the iterator and plays nothing.
 */
using UnityEngine;
using System.Collections;

public class SFXManager : MonoBehaviour
{
    /// <summary>
    /// Public but hidden from the Inspector, so other scripts can read or change it while the scene
    /// view does not show it; it starts at 6.
    /// </summary>
    [HideInInspector]
    public int coachCommand = 6;
    [HideInInspector]
    public int punchSelected;
    [HideInInspector]
    public bool audioPlay = true;
    [HideInInspector]
    public bool timerPlay = true;

    /// <summary>
    /// Clips for the five action states, picked by PlayMetaSFX; a case whose clip is unassigned
    /// plays nothing.
    /// </summary>
    public AudioClip metaRunning;
    public AudioClip metaJumping;
    public AudioClip metaMelee;
    public AudioClip metaJumpAttack;
    public AudioClip metaDeath;

    public AudioClip wallDeath;
    public AudioClip trapDeath;
    public AudioClip enemyDeath;

    public AudioClip pickupCoin;
    public AudioClip pickupPowerup;

    /// <summary>
    /// Clips picked by PlayPowerupSFX; the first three are set to loop, while EMP is not.
    /// </summary>
    public AudioClip bubblePower;
    public AudioClip gravityPower;
    public AudioClip shockPower;
    public AudioClip empPower;

    /// <summary>
    /// Every method sets the clip on its source before calling Play, because Play starts whatever
    /// clip the source holds at that moment.
    /// </summary>
    public AudioSource metaSource;
    public AudioSource deathSource;
    public AudioSource pickupSource;

    /// <summary>
    /// All four power clips share this source, so PlayPowerupSFX sets the loop flag on every play
    /// instead of keeping the previous power's setting.
    /// </summary>
    public AudioSource powerupSource;

    GameManager gameManager;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    //plays the soundffect according to the meta state
    public IEnumerator PlayMetaSFX(Meta.MetaState currentMetaState)
    {
        // A matching case assigns the clip, starts it and then waits one second. The wait does not
        // stop playback, so a longer clip keeps sounding after the coroutine ends. None clears the
        // clip without stopping the source and ends at once, and so does any enum value not
        // listed.
        switch(currentMetaState)
        {
            case Meta.MetaState.Running:
                metaSource.clip = metaRunning;
                metaSource.Play();
                yield return new WaitForSeconds(1f);
                currentMetaState = Meta.MetaState.None;
                break;
            case Meta.MetaState.Jumping:
                metaSource.clip = metaJumping;
                metaSource.Play();
                yield return new WaitForSeconds(1f);
                currentMetaState = Meta.MetaState.None;
                break;
            case Meta.MetaState.Melee:
                metaSource.clip = metaMelee;
                metaSource.Play();
                yield return new WaitForSeconds(1f);
                currentMetaState = Meta.MetaState.None;
                break;
            case Meta.MetaState.JumpAttack:
                metaSource.clip = metaJumpAttack;
                metaSource.Play();
                yield return new WaitForSeconds(1f);
                currentMetaState = Meta.MetaState.None;
                break;
            case Meta.MetaState.Death:
                metaSource.clip = metaDeath;
                metaSource.Play();
                yield return new WaitForSeconds(1f);
                currentMetaState = Meta.MetaState.None;
                break;
            case Meta.MetaState.None:
                metaSource.clip = null;
                break;
        }
    }

    //plays soundeffect according to the death state
    public IEnumerator PlayDeathSFX(Death.DeathState currentDeathState)
    {
        // Follows the same pattern as PlayMetaSFX on deathSource: each of the three death kinds
        // plays and waits one second, and None only clears the clip.
        switch(currentDeathState)
        {
            case Death.DeathState.WallDeath:
                deathSource.clip = wallDeath;
                deathSource.Play();
                yield return new WaitForSeconds(1f);
                currentDeathState = Death.DeathState.None;
                break;
            case Death.DeathState.TrapDeath:
                deathSource.clip = trapDeath;
                deathSource.Play();
                yield return new WaitForSeconds(1f);
                currentDeathState = Death.DeathState.None;
                break;
            case Death.DeathState.EnemyDeath:
                deathSource.clip = enemyDeath;
                deathSource.Play();
                yield return new WaitForSeconds(1f);
                currentDeathState = Death.DeathState.None;
                break;
            case Death.DeathState.None:
                deathSource.clip = null;
                break;
        }
    }

    // plays soundeffect according to the pickup state
    public IEnumerator PlayPickupSFX(Pickup.PickupState currentPickupState)
    {
        // Unlike the other methods, the None case here also waits one second after clearing the
        // clip, so every pickup state keeps the coroutine alive for that second.
        switch(currentPickupState)
        {
            case Pickup.PickupState.Coin:
                pickupSource.clip = pickupCoin;
                pickupSource.Play();
                yield return new WaitForSeconds(1f);
                currentPickupState = Pickup.PickupState.None;
                break;
            case Pickup.PickupState.Powerup:
                pickupSource.clip = pickupPowerup;
                pickupSource.Play();
                yield return new WaitForSeconds(1f);
                currentPickupState = Pickup.PickupState.None;
                break;
            case Pickup.PickupState.None:
                pickupSource.clip = null;
                yield return new WaitForSeconds(1f);
                currentPickupState = Pickup.PickupState.None;
                break;
        }
    }

    //Plays soundeffects according to which power player collects
    public IEnumerator PlayPowerupSFX(Powers.PowerType collectedPower)
    {
        // Bubble, Gravity and Shock set loop to true, so their clip repeats until something stops
        // the source or swaps its clip. EMP sets loop to false and plays once. None clears the
        // clip but leaves the loop flag as it was.
        switch(collectedPower)
        {
            case Powers.PowerType.Bubble:
                powerupSource.clip = bubblePower;
                powerupSource.loop = true;
                powerupSource.Play();
                yield return new WaitForSeconds(1f);
                collectedPower = Powers.PowerType.None;
                break;
            case Powers.PowerType.Gravity:
                powerupSource.clip = gravityPower;
                powerupSource.loop = true;
                powerupSource.Play();
                yield return new WaitForSeconds(1f);
                collectedPower = Powers.PowerType.None;
                break;
            case Powers.PowerType.Shock:
                powerupSource.clip = shockPower;
                powerupSource.loop = true;
                powerupSource.Play();
                yield return new WaitForSeconds(1f);
                collectedPower = Powers.PowerType.None;
                break;
            case Powers.PowerType.EMP:
                powerupSource.clip = empPower;
                powerupSource.loop = false;
                powerupSource.Play();
                yield return new WaitForSeconds(1f);
                collectedPower = Powers.PowerType.None;
                break;
            case Powers.PowerType.None:
                powerupSource.clip = null;
                break;
        }
    }
}
