/*
 * Drives one runner. Each frame it moves the body along +X while the animator's RunActive flag is
 * on, refreshes attack state, and reads the space and A keys for jump and melee. Collisions with
 * the six track tags keep isGrounded, the Grounded animator flag and the air-jump allowance in
 * step. Trigger contacts with walls, traps and enemies decide between death, a shield absorbing
 * the hit, or killing the obstacle. A death coroutine sets playerDead, freezes the rigidbody and,
 * after a short wait, hands the lane index to GameManager.PlayerDies. Once playerDead is set,
 * movement, jumps, melee and all collision handling here stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Controls the player motion and functionality
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// activePlayer is a lane index. The death coroutines switch on 0, 1 and 2 to pick a height
    /// threshold; any other value skips that switch but still reaches GameManager.PlayerDies.
    /// </summary>
    [Header("Player Values")]
    public int activePlayer;
    /// <summary>
    /// This class reads RunActive, Grounded and AttackActive from this animator but never sets
    /// RunActive or AttackActive itself.
    /// </summary>
    public Animator animatedCharacter;
    public Rigidbody player;
    /// <summary>
    /// Switched on only for frames where AttackActive is true; see AttackTime.
    /// </summary>
    public GameObject melee;
    public GameObject rangedProjectile;
    /// <summary>
    /// Start takes the PowerShieldController from this object, so it must carry one.
    /// </summary>
    public GameObject shield;
    [HideInInspector] public bool isGrounded;
    /// <summary>
    /// Arms the air jump. It is set when the player leaves a track piece, and cleared on landing,
    /// on each track contact step and after the air jump is spent.
    /// </summary>
    [HideInInspector] public bool  doubleJump;
    /// <summary>
    /// Set on a wall death; while it is true, Jump does nothing.
    /// </summary>
    [HideInInspector] public bool wallHit;
    /// <summary>
    /// Each death coroutine sets this before its first wait, so a second hit in the same step is
    /// ignored. PlayerManager.KillPlayerTrack also reads it.
    /// </summary>
    [HideInInspector] public bool playerDead;
    /// <summary>
    /// Lets PlayerMove set screenMerge.intro only on the first frame RunActive is seen.
    /// </summary>
    [HideInInspector] bool introActive = true;

    // Set References
    GameManager gameManager;
    PlayerManager playerManager;
    ScreenMerge screenMerge;
    PowerShieldController powerShieldController;
    SFXManager sfxManager;

    // Track Meta States
    public Meta.MetaState currentMetaState = Meta.MetaState.None;

    // Track Death States
    public Death.DeathState currentDeathState = Death.DeathState.None;

    // Set References
    public void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        playerManager = FindObjectOfType<PlayerManager>();
        screenMerge = FindObjectOfType<ScreenMerge>();
        powerShieldController = shield.GetComponent<PowerShieldController>();
        sfxManager = FindObjectOfType<SFXManager>();
    }

    /// <summary>
    /// Movement and attack state are updated before key input is read. Input handled in PCControls
    /// therefore shows up in those steps only on a later frame.
    /// </summary>
    private void Update()
    {
        PlayerMove();
        AttackTime();
        PCControls();
    }

    // Input for PC Games
    void PCControls()
    {
        // GetKeyUp fires once on the frame the key is released, so a jump or melee happens on
        // release, not on press.
        if (Input.GetKeyUp("space"))
        {
            Jump();
        }

        if (Input.GetKeyUp("a"))
        {
            MeleeAttack();
        }
    }

    // Move Player forward 
    public void PlayerMove()
    {
        // Motion is gated by the animator's RunActive flag, so the body stands still until that
        // flag is set.
        if (animatedCharacter.GetBool("RunActive"))
        {
            if (!playerDead)
            {
                // MovePosition targets the current position plus playerSpeed times frame time
                // along +X; with playerSpeed 5 and a 0.02 s frame, the body moves 0.1 units. Y and
                // Z are copied from the current transform position.
                player.MovePosition(gameObject.transform.position + new Vector3(1, 0, 0) * playerManager.playerSpeed * Time.deltaTime);
            }
          
            // This still runs after death, since it sits outside the playerDead check; introActive
            // makes it happen only once.
            if (introActive)
            {
                screenMerge.intro = true;
                introActive = false;
            }
        }
    }

    // Player Jump Action
    public void Jump()
    {
        // A dead player, or one who has hit a wall, cannot jump at all.
        if (!playerDead && !wallHit)
        {
            // Double Jump, if available
            if (doubleJump && !isGrounded)
            {
                currentMetaState = Meta.MetaState.Jumping;
                StartCoroutine(sfxManager.PlayMetaSFX(currentMetaState));

                // MoveTowards lowers the stored power toward 0 by at most Time.deltaTime, so
                // doubleJumpPower 150 with a 0.02 s frame gives 149.98. The result is applied once
                // as an upward force in the default force mode.
                float doubleJumpPower = Mathf.MoveTowards(playerManager.doubleJumpPower, 0, Time.deltaTime);
                player.AddForce(new Vector3(0, doubleJumpPower));
                // Spends the air jump; it is re-armed only by leaving a track piece again.
                doubleJump = false;
            }

            // Single Jump, if grounded
            else if (isGrounded && !doubleJump)
            {
                // Reached only when grounded with no air jump armed. The track collision handlers
                // keep doubleJump false while in contact, so this is the normal grounded jump.
                currentMetaState = Meta.MetaState.Jumping;
                StartCoroutine(sfxManager.PlayMetaSFX(currentMetaState));

                animatedCharacter.SetTrigger("Jump");
                // This uses the same reduction as the air jump: singleJumpPower 250 with a 0.02 s
                // frame gives 249.98.
                float singleJumpPower = Mathf.MoveTowards(playerManager.singleJumpPower, 0, Time.deltaTime);
                player.AddForce(new Vector3(0, singleJumpPower));
            }

            else
            {
                // Neither jump applies, for example when airborne after the air jump, so any
                // pending Jump trigger is cleared rather than left to fire later.
                animatedCharacter.ResetTrigger("Jump");
                return;
            }
        }
    }

    // Active melee attack
    public void MeleeAttack()
    {
        // Melee is refused while dead or while the collected power is Gravity.
        if (!playerDead && powerShieldController.collectedPower != Powers.PowerType.Gravity)
        {
            // Execute a ground attack, if grounded
            if (animatedCharacter.GetBool("Grounded"))
            {
                // The Grounded animator flag, written by the collision handlers below, picks this
                // ground attack; otherwise the JumpAttack branch runs.
                animatedCharacter.SetTrigger("Melee");

                currentMetaState = Meta.MetaState.Melee;
                StartCoroutine(sfxManager.PlayMetaSFX(currentMetaState));
            }

            // Execute a Jump attack, if in the air
            else
            {
                currentMetaState = Meta.MetaState.JumpAttack;
                StartCoroutine(sfxManager.PlayMetaSFX(currentMetaState));

                animatedCharacter.SetTrigger("JumpAttack");
            }
        }
    }

    // Activate ranged attack
    public void RangedAttack()
    {
        // Fires only while AttackActive is true.
        if (animatedCharacter.GetBool("AttackActive"))
        {
            // The projectile is created as a child of the player's transform, then moved one frame
            // step ahead along +X, the same step PlayerMove uses.
            GameObject projectile = Instantiate(rangedProjectile, player.transform);

            projectile.GetComponent<Rigidbody>().MovePosition(gameObject.transform.position + new Vector3(1, 0, 0) * playerManager.playerSpeed * Time.deltaTime);
        }
    }

    // Track Melee / Ranged attacks
    public void AttackTime()
    {
        // While AttackActive is on, the player counts as invincible and the melee object is shown.
        // Pending Melee and JumpAttack triggers are cleared, so an extra key press during the
        // attack does not queue another.
        if (animatedCharacter.GetBool("AttackActive"))
        {
            powerShieldController.invincibleCheck = true;
            melee.SetActive(true);
            animatedCharacter.ResetTrigger("Melee");
            animatedCharacter.ResetTrigger("JumpAttack");
        }
        else
        {
            // After an attack, invincibility is dropped only when no power is held; while a power
            // is held, invincibleCheck is left as it is.
            if (powerShieldController.collectedPower == Powers.PowerType.None)
            {
                powerShieldController.invincibleCheck = false;
            }

            melee.SetActive(false);
        }
    }

    // Player dies by enemy collide
    IEnumerator EnemyKillPlayer()
    {
        // Player dies
        if (!playerDead)
        {
            // StartCoroutine runs this body up to its first yield at once, so playerDead is
            // already true when the trigger handler returns, and later hits are ignored.
            playerDead = true;
            animatedCharacter.SetTrigger("DeathHug");
            animatedCharacter.SetBool("DeathActive", true);

            // Above the lane's threshold (-99.5 for lane 0, -49.5 for lane 1, 0.5 for lane 2), the
            // body gets one second to fall before everything is frozen; at or below it, the body
            // is frozen at once.
            switch (activePlayer)
            {
                case 0:
                    // Freezing only X stops forward sliding while the body can still drop.
                    player.constraints = RigidbodyConstraints.FreezePositionX;
                    // Fall from air if player has died in air and not on the ground
                    if (player.transform.position.y > -99.5f)
                    {
                        yield return new WaitForSeconds(1);
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }

                    // Player is frozen on the ground
                    else
                    {
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }
                    break;

                case 1:
                    player.constraints = RigidbodyConstraints.FreezePositionX;
                    // Fall from air if player has died in air and not on the ground
                    if (player.transform.position.y > -49.5f)
                    {
                        yield return new WaitForSeconds(1);
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }

                    // Player is frozen on the ground
                    else
                    {
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }
                    break;


                case 2:
                    player.constraints = RigidbodyConstraints.FreezePositionX;
                    // Fall from air if player has died in air and not on the ground
                    if (player.transform.position.y > 0.5f)
                    {
                        yield return new WaitForSeconds(1);
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }

                    // Player is frozen on the ground
                    else
                    {
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }
                    break;

            }

            // The total delay before the death is reported is 0.5 s, or 1.5 s when the one-second
            // fall ran.
            yield return new WaitForSeconds(0.5f);
            // GameManager.PlayerDies receives this body's lane index.
            StartCoroutine(gameManager.PlayerDies(activePlayer));
        }

    }

    // Player dies to trap collide
    IEnumerator TrapKillPlayer()
    {
        // Player dies
        if (!playerDead)
        {
            playerDead = true;
            animatedCharacter.SetTrigger("DeathHit");
            animatedCharacter.SetBool("DeathActive", true);
            animatedCharacter.SetTrigger("DeathFall");

            // Unlike the enemy death, no X freeze is applied before the wait, so the body keeps
            // its earlier constraints while falling; the lane thresholds are the same.
            switch (activePlayer)
            {
                case 0:
                    // Player fall from air / ground
                    if (player.transform.position.y > -99.5f)
                    {
                        yield return new WaitForSeconds(1);
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }

                    // Player Frozen on the ground
                    else
                    {
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }
                    break;

                case 1:
                    // Player fall from air / ground
                    if (player.transform.position.y > -49.5f)
                    {
                        yield return new WaitForSeconds(1);
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }

                    // Player Frozen on the ground
                    else
                    {
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }
                    break;

                case 2:

                    // Player fall from air / ground
                    if (player.transform.position.y > 0.5f)
                    {
                        yield return new WaitForSeconds(1);
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }

                    // Player Frozen on the ground
                    else
                    {
                        player.constraints = RigidbodyConstraints.FreezeAll;
                    }
                    break;
            }

            yield return new WaitForSeconds(0.5f);
            StartCoroutine(gameManager.PlayerDies(activePlayer));
        }
    }

    // Player dies to wall collide
    IEnumerator WallKillPlayer()
    {
        // Player dies
        if (!playerDead)
        {
            playerDead = true;
            animatedCharacter.SetTrigger("DeathHit");
            animatedCharacter.SetBool("DeathActive", true);
            // A wall death has no fall phase: the capsule is turned off and the body is frozen at
            // once, so no further collisions or triggers come from this collider.
            player.GetComponent<CapsuleCollider>().enabled = false;
            player.constraints = RigidbodyConstraints.FreezeAll;

            yield return new WaitForSeconds(0.5f);
            StartCoroutine(gameManager.PlayerDies(activePlayer));
        }
    }

    // Player Landing
    private void OnCollisionEnter(Collision collision)
    {
        // Six tags count as track: Front1, Middle1, Middle2, End1, Single1 and Single2. Contacts
        // with anything else change nothing here.
        if (!playerDead)
        {
            // Track the collider that player is standing on
            switch (collision.gameObject.tag)
            {
                case "Front1":
                    animatedCharacter.SetBool("Grounded", true);
                    // GroundLand fires only when isGrounded was false, that is, on a landing.
                    if (!isGrounded)
                    {
                        animatedCharacter.SetTrigger("GroundLand");
                    }
                    isGrounded = true;
                    // Landing disarms the air jump, so Jump takes the grounded branch next.
                    doubleJump = false;
                    break;

                case "Middle1":
                    animatedCharacter.SetBool("Grounded", true);
                    if (!isGrounded)
                    {
                        animatedCharacter.SetTrigger("GroundLand");
                    }
                    isGrounded = true;
                    doubleJump = false;
                    break;

                case "Middle2":
                    animatedCharacter.SetBool("Grounded", true);
                    if (!isGrounded)
                    {
                        animatedCharacter.SetTrigger("GroundLand");
                    }
                    isGrounded = true;
                    doubleJump = false;
                    break;

                case "End1":
                    animatedCharacter.SetBool("Grounded", true);
                    if (!isGrounded)
                    {
                        animatedCharacter.SetTrigger("GroundLand");
                    }
                    isGrounded = true;
                    doubleJump = false;
                    break;

                case "Single1":
                    animatedCharacter.SetBool("Grounded", true);
                    if (!isGrounded)
                    {
                        animatedCharacter.SetTrigger("GroundLand");
                    }
                    isGrounded = true;
                    doubleJump = false;
                    break;

                case "Single2":
                    animatedCharacter.SetBool("Grounded", true);
                    if (!isGrounded)
                    {
                        animatedCharacter.SetTrigger("GroundLand");
                    }
                    isGrounded = true;
                    doubleJump = false;
                    break;
            }
        }
    }

    // Check if player is still standing on track and arent double jumping
    private void OnCollisionStay(Collision collision)
    {
        if (!playerDead)
        {
            // Any unconsumed GroundLand trigger is cleared on every contact step with any
            // collider, not only track, so the landing trigger does not linger.
            animatedCharacter.ResetTrigger("GroundLand");

            // Repeating the grounded state each step restores isGrounded if an Exit from a
            // neighbouring track piece cleared it while this one is still touched.
            switch (collision.gameObject.tag)
            {
                case "Front1":
                    isGrounded = true;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = false;
                    break;

                case "Middle1":
                    isGrounded = true;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = false;
                    break;

                case "Middle2":
                    isGrounded = true;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = false;
                    break;

                case "End1":
                    isGrounded = true;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = false;
                    break;

                case "Single1":
                    isGrounded = true;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = false;
                    break;

                case "Single2":
                    isGrounded = true;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = false;
                    break;
            }
        }
    }

    // Player is no longer on track
    private void OnCollisionExit(Collision collision)
    {
        if (!playerDead)
        {
            switch (collision.gameObject.tag)
            {
                case "Front1":
                    isGrounded = false;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    // Leaving a track piece arms the air jump, whether the player jumped or ran
                    // off an edge.
                    doubleJump = true;
                    break;

                case "Middle1":
                    isGrounded = false;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = true;
                    break;

                case "Middle2":
                    isGrounded = false;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = true;
                    break;

                case "End1":
                    isGrounded = false;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = true;
                    break;

                case "Single1":
                    isGrounded = false;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = true;
                    break;

                case "Single2":
                    isGrounded = false;
                    animatedCharacter.SetBool("Grounded", isGrounded);
                    doubleJump = true;
                    break;

            }
        }
    }

    // Player Collision with trackable objects
    private void OnTriggerEnter(Collider collider)
    {
        if (!playerDead)
        {
            if (collider == null)
            {
                wallHit = false;
            }

            // Walls, traps and enemies are told apart by tag; other tags are ignored.
            switch (collider.gameObject.tag)
            {
                // Player Hit the Wall
                case "WallHit":
                    // With no power, a wall is fatal; with any power, the power is spent and the
                    // shield turned off instead.
                    if (powerShieldController.collectedPower == Powers.PowerType.None)
                    {
                        powerShieldController.invincibleCheck = true;
                        wallHit = true;

                        currentMetaState = Meta.MetaState.Death;
                        currentDeathState = Death.DeathState.WallDeath;

                        StartCoroutine(sfxManager.PlayMetaSFX(currentMetaState));
                        StartCoroutine(sfxManager.PlayDeathSFX(currentDeathState));
                        StartCoroutine(WallKillPlayer());
                    }
                    else
                    {
                        powerShieldController.collectedPower = Powers.PowerType.None;
                        StartCoroutine(powerShieldController.ShieldDeactive());
                    }
                    break;

                // Player Hit the Trap
                case "Trap":
                    // With no power, a trap is fatal. Any power other than Shock absorbs the hit,
                    // calls the trap's TrapDeath and is spent. Shock calls TrapDeath and is kept.
                    if (powerShieldController.collectedPower == Powers.PowerType.None)
                    {
                        currentMetaState = Meta.MetaState.Death;
                        currentDeathState = Death.DeathState.TrapDeath;

                        StartCoroutine(sfxManager.PlayMetaSFX(currentMetaState));
                        StartCoroutine(sfxManager.PlayDeathSFX(currentDeathState));

                        StartCoroutine(TrapKillPlayer());
                    }

                    // Handle shield blocking trap collide 
                    else if (powerShieldController.collectedPower != Powers.PowerType.Shock)
                    {
                        // Only the death sound plays here; the meta state is left as it was
                        // because the player survives.
                        currentDeathState = Death.DeathState.TrapDeath;
                        StartCoroutine(sfxManager.PlayDeathSFX(currentDeathState));

                        collider.gameObject.GetComponent<TrapController>().TrapDeath();

                        powerShieldController.collectedPower = Powers.PowerType.None;
                        StartCoroutine(powerShieldController.ShieldDeactive());
                    }

                    // Shock destroys the traps
                    else
                    {
                        // Shock keeps the collected power, so it can clear several traps in a row.
                        collider.gameObject.GetComponent<TrapController>().TrapDeath();
                    }
                    break;

                // Player Hit the Enemy
                case "Enemy":
                    // Death from Enemy Collide
                    if (!animatedCharacter.GetBool("AttackActive"))
                    {
                        // Outside an attack, invincibleCheck decides. If it is false, the player
                        // dies and the enemy plays its attack. If it is true, the enemy dies, and
                        // the power is spent unless it is Shock.
                        if (!powerShieldController.invincibleCheck)
                        {
                            currentMetaState = Meta.MetaState.Death;
                            currentDeathState = Death.DeathState.EnemyDeath;

                            StartCoroutine(sfxManager.PlayMetaSFX(currentMetaState));
                            StartCoroutine(sfxManager.PlayDeathSFX(currentDeathState));

                            StartCoroutine(EnemyKillPlayer());
                            // EnemyAttack is called after the death coroutine has started, so
                            // playerDead is already set.
                            collider.gameObject.GetComponent<EnemyController>().EnemyAttack();
                        }

                        // Handle shield blocking enemy collide 
                        else if (powerShieldController.collectedPower != Powers.PowerType.Shock)
                        {
                            currentDeathState = Death.DeathState.EnemyDeath;
                            StartCoroutine(sfxManager.PlayDeathSFX(currentDeathState));

                            collider.gameObject.GetComponent<EnemyController>().EnemyDeath();

                            powerShieldController.collectedPower = Powers.PowerType.None;
                            StartCoroutine(powerShieldController.ShieldDeactive());
                        }

                        // Shock destroys the enemies
                        else
                        {
                            collider.gameObject.GetComponent<EnemyController>().EnemyDeath();
                        }
                    }

                    // Killing enemies using melee
                    else
                    {
                        // During an attack, the enemy dies whatever power is held, and its child
                        // Animator is given DeathActive directly.
                        collider.gameObject.GetComponent<EnemyController>().EnemyDeath();
                        collider.gameObject.GetComponentInChildren<Animator>().SetBool("DeathActive", true);
                    }
                    break;
            }
        }
    }
}
