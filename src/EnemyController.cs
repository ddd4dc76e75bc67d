/*
 * Enemy reactions to triggers: a Melee-tagged collider plays the enemy death sound and starts the
 * death animation, a PlayerFeet collider sets Miss, and a Player collider does nothing.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour // Deals with all enemy functions.
{
    public GameObject enemyCollision; // Needed as a refence to the collider. allows us to disbale it to stop the player and the enemy colliding.

    private SFXManager sfxManager; // Communiction to SFX manager.
    
    public Death.DeathState currentDeathState = Death.DeathState.None; // Passed to the SFX manager to play the death sound.

    private void Start()
    {
        sfxManager = FindObjectOfType<SFXManager>();
    }

    public void EnemyAttack() // Brings in animation attack.
    {
        gameObject.GetComponentInChildren<Animator>().SetTrigger("Melee");
    }

    public void EnemyDeath() // Sets states for death.
    {
        // Disabling this BoxCollider stops it from raising more trigger events, so a second melee
        // hit cannot start the death again through it.
        GetComponent<BoxCollider>().enabled = false;
        gameObject.GetComponentInChildren<Animator>().SetTrigger("DeathHit");
    }

    private void OnTriggerEnter(Collider trigger)
    {
        switch(trigger.gameObject.tag)
        {
            case ("Melee"):
                currentDeathState = Death.DeathState.EnemyDeath;
                StartCoroutine(sfxManager.PlayDeathSFX(currentDeathState));
                EnemyDeath();
                break;
            case ("Player"):
                break;
            case ("PlayerFeet"):
                // Miss is set on an Animator on this object itself, while the other triggers use
                // GetComponentInChildren, which checks this object first and then its children.
                gameObject.GetComponent<Animator>().SetTrigger("Miss");
                break;
        }
    }
}
