using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PowerShieldController : MonoBehaviour
{
    public GameObject[] powerupEffects;
    // power controller variables
    [HideInInspector]
    public bool invincibleCheck;
    bool powerActive = false;
    public float duration = 0.0f;
    private float durationCount = 0.1f;
  
    public Powers.PowerType collectedPower;
    // power manager varible
    public PlayerController playerController;
    private PowerShieldManager powerShieldManager;
    private SFXManager sfxManager;

    void Start()
    {
        powerShieldManager = FindObjectOfType<PowerShieldManager>();
        sfxManager = FindObjectOfType<SFXManager>();       
    }

    void Update()
    {
        if (duration > 0 && duration <= 20)
        {
            // only uses count down if a power is active
            if (powerActive == true)
                duration -= Time.deltaTime;
        }

        else if (duration <= 0)
        {
            if(collectedPower == Powers.PowerType.Gravity)
            {
                if (playerController.animatedCharacter.GetBool("AntiGravity")) // once: GravityDeactive clears it
                    StartCoroutine(GravityDeactive());
            }
            else
            {
                collectedPower = Powers.PowerType.None;
                StartCoroutine(ShieldDeactive());
            }
        }
    }

    public IEnumerator PowerCollected()
    {      
        switch (collectedPower) // select corrosponding power to player collected power
        {
            case Powers.PowerType.Bubble:
                StartCoroutine(ShieldDeactive());
                powerShieldManager.BubbleShield();
                StartCoroutine(sfxManager.PlayPowerupSFX(collectedPower));
                StartCoroutine(ShieldActive(0));
                StartCoroutine(SetPowerValues());
                break;

            case Powers.PowerType.Gravity:
                StartCoroutine(ShieldDeactive());
                powerShieldManager.GravityShield(playerController);
                StartCoroutine(sfxManager.PlayPowerupSFX(collectedPower));
                StartCoroutine(SetPowerValues());
                StartCoroutine(ShieldActive(1));
                break;

            case Powers.PowerType.Shock:
                StartCoroutine(ShieldDeactive());
                powerShieldManager.ShockShield();
                StartCoroutine(sfxManager.PlayPowerupSFX(collectedPower));               
                StartCoroutine(ShieldActive(2));
                StartCoroutine(SetPowerValues());               
                break;

            case Powers.PowerType.EMP:
                
                StartCoroutine(ShieldActive(3)); // activates the emp blast effect only
                
                break;

        }
        yield return null;
    }

    IEnumerator SetPowerValues() // sets player variable where applicable to power with correct values
    {
        duration = powerShieldManager.duration;
        invincibleCheck = powerShieldManager.invincibleCheck;
        yield return null;
    }

    public IEnumerator ShieldActive(int powerSelected) // activates the shield overlay for the selected collected power, activates correct powerup trail       
    {
        if(powerActive == false)
        {
            if (collectedPower != Powers.PowerType.None)
            {
                powerupEffects[powerSelected].SetActive(true); // activate correct trail
            }
            playerController.shield.GetComponent<SphereCollider>().enabled = true;
            powerActive = true;            
        }
        
        if(collectedPower == Powers.PowerType.Gravity)
        {
            playerController.animatedCharacter.SetBool("AntiGravity", true);            
            playerController.animatedCharacter.SetBool("JumpActive", false);          
        }       
        yield return null;
    }

    public IEnumerator ShieldDeactive() // shuts down the shield overlay, removes all powerup trails
    {
        if(powerActive == true)
        {
            foreach (var powerup in powerupEffects) // cycle through effects attached to player and deactivate them
            {
                powerup.SetActive(false);          
            }
            StartCoroutine(sfxManager.PlayPowerupSFX(collectedPower));
            playerController.shield.GetComponent<SphereCollider>().enabled = false;
            powerActive = false;
            invincibleCheck = false;
            if (playerController.animatedCharacter.GetBool("AntiGravity")) // a gravity power lost early lets the player go too
            {
                playerController.animatedCharacter.SetBool("AntiGravity", false);
                powerShieldManager.GravityShieldDeactive(playerController);
            }
        }
        yield return null;
    }

    public IEnumerator GravityDeactive()  // for gravity powerup only
    {
        invincibleCheck = true;                  
        playerController.animatedCharacter.SetBool("AntiGravity", false);     
        powerShieldManager.GravityShieldDeactive(playerController);      
        yield return new WaitForSeconds(1);
        if (duration <= 0) // unless a power was collected meanwhile
        {
            invincibleCheck = false;
            collectedPower = Powers.PowerType.None;
        }
    }

    public IEnumerator EMPBlastEffect() // displat emp blast visuals
    {
        powerupEffects[3].SetActive(true);
        yield return new WaitForSeconds(4); // length of animation
        powerupEffects[3].SetActive(false);
    }  
}
