using UnityEngine;

public class PowerShieldManager : MonoBehaviour // power manager controls shield variables
{
    
    [HideInInspector]
    public bool invincibleCheck; // toggle on and off for trigger and collision interactions
    public Color bubbleColour; // extra values incase want to expand by using material colour changes
    public Color gravityColour;
    public Color shockColour;
    public Color EMPColour;
    public Color activeColour;
    [HideInInspector]
    public float duration = 0; // set to controller count down    
    private float durationCount = 0.1f;
    private GameObject[] destroyTraps;
    private GameObject[] destroyEnemies;
    private PowerCoinController powerCoinController;
    private PlayerManager playerManager;

    void Start()
    {
        powerCoinController = FindObjectOfType<PowerCoinController>();
        playerManager = FindObjectOfType<PlayerManager>();
    }

    void Update()
    {
        if (Input.GetKeyUp("q"))
            EMPBlast(); // manual EMP call


    }

    public void BubbleShield() // sets variable and duration per power
    {       
            activeColour = bubbleColour;
            duration = 50;
            invincibleCheck = true;        
    }

    public void GravityShield(PlayerController selectedPlayer) // sets variable and duration per power
    {   
            activeColour = gravityColour;
            duration = 10;
            invincibleCheck = true;
            selectedPlayer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;     
    }

    public void GravityShieldDeactive(PlayerController selectedPlayer) // used to reset gravitiy power up on player object
    {
            selectedPlayer.GetComponent<Rigidbody>().constraints = ~RigidbodyConstraints.FreezePosition;    
    }

    public void ShockShield() // sets variable and duration per power
    {    
            activeColour = shockColour;
            duration = 20;
            invincibleCheck = true;      
    }

    public void EMPBlast() // destroys every obstacle in play
    {
        // blast visual on every player shield
        StartCoroutine(playerManager.topPlayerController.shield.GetComponent<PowerShieldController>().EMPBlastEffect());
        StartCoroutine(playerManager.centerPlayerController.shield.GetComponent<PowerShieldController>().EMPBlastEffect());
        StartCoroutine(playerManager.bottomPlayerController.shield.GetComponent<PowerShieldController>().EMPBlastEffect());
        Debug.Log("Blast");
        activeColour = EMPColour; // incase core manager notices value is not null and causes null error

        // clears enemy
        destroyEnemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemy in destroyEnemies)
        {
            enemy.GetComponent<EnemyController>().EnemyDeath();
        }
        // clears traps
        destroyTraps = GameObject.FindGameObjectsWithTag("Trap");
        foreach (GameObject trap in destroyTraps)
        {
            trap.GetComponent<TrapController>().TrapDeath();
        }
        Debug.Log("destroy all objects");
    }

}
