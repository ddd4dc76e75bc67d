using UnityEngine;
using UnityEngine.UI;

// Manages the player functionality and power meter
public class PlayerManager : MonoBehaviour
{
    public Slider powerMeter;
    public GameObject[] players = new GameObject[3];

    // Player Values
    public int playerSpeed = 5;
    float currentPower;
    public float singleJumpPower = 250;
    public float doubleJumpPower = 150;
    [HideInInspector] public float totalPower = 50;

    // Player Deaths
    public PlayerController topPlayerController;
    public PlayerController centerPlayerController;
    public PlayerController bottomPlayerController;

    // Power Meter value
    float powerValue;

    // Set References
    PowerShieldManager powerShieldManager;
    SFXManager sfxManager;
    TrackSpawner trackSpawner;

    // Start is called before the first frame update
    void Start()
    {
        powerValue = 0;
        UpdatePowerBar();

        sfxManager = FindObjectOfType<SFXManager>();
        powerShieldManager = FindObjectOfType<PowerShieldManager>();
        trackSpawner = FindObjectOfType<TrackSpawner>();
    }

    // When power total has been reached, activate the EMP, else update the power meter
    public void PowerIncrease(int pickupValue)
    {
        currentPower += pickupValue;
        if (currentPower >= totalPower)
        {
            StartCoroutine(sfxManager.PlayPowerupSFX(Powers.PowerType.EMP));
            powerShieldManager.EMPBlast();
            currentPower = 0;
            UpdatePowerBar();
        }
        else
        {
            UpdatePowerBar();
        }
    }

    // Control the power meter based on the amount of power collected
    public void UpdatePowerBar()
    {
        powerValue = currentPower / totalPower;
        powerMeter.value = powerValue;
    }

    // Fall / Kill Player
    public void KillPlayerTrack()
    {
        if (topPlayerController.playerDead)
        {
            trackSpawner.gapTopTrigger = false;
            trackSpawner.topGapActive = false;
        }
        if (centerPlayerController.playerDead)
        {
            trackSpawner.gapCenterTrigger = false;
            trackSpawner.centerGapActive = false;
        }
        if (bottomPlayerController.playerDead)
        {
            trackSpawner.gapBottomTrigger = false;
            trackSpawner.bottomGapActive = false;
        }
    }
}
