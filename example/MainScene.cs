// The Main scene as the Unity scene holds it, built in code with blank placeholder art, and the
// commands that play it: frames, key releases, button presses and contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a playable Main scene in code, then drives it with text commands. Build makes prefabs for
/// track pieces, coins, power coins, the enemy, the trap and the projectile, and takes them out of
/// the scene. It then wires the spawners, makes three players that each have a camera, a shield and
/// alert children, and adds the managers and menu objects. It also fills the static fields that
/// Command and Summary read, so it must run before any Command. Command advances frames, releases
/// keys, presses named buttons, or starts and ends contacts between objects found by name or tag,
/// then returns Summary's text.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Indexed by lane. Players and both sets of spawn points take their y from it, so everything
    /// in lane 1 sits at y -50.
    /// </summary>
    static readonly float[] laneHeights = { -100, -50, 0 }; // Lanes 0 top, 1 center, 2 bottom
    /// <summary>
    /// Kept in the order given at enter. Touch removes a pair in either order before adding it, so
    /// each pair appears at most once.
    /// </summary>
    static readonly List<(GameObject a, GameObject b)> contacts = new List<(GameObject, GameObject)>(); // Touching until their exit
    /// <summary>
    /// Maps a button word to its action and is set at the end of Build. A click before Build
    /// throws, because this is still null.
    /// </summary>
    static Dictionary<string, Action> buttons;
    static ScoreManager scoreManager;
    static Slider powerMeter;
    static Camera[] cameras;

    public static void Build(string sceneName)
    {
        Engine.LoadScene(sceneName);
        // The contacts belong to this class, so LoadScene leaves them alone. Without this, a
        // rebuild would keep sending OnCollisionStay to objects of the old scene, which are never
        // marked destroyed and still count as touchable.
        contacts.Clear();
        // One array is shared by every material field below, so all track and scenery pieces get
        // the same blank material.
        Material[] blank = { new Material { name = "Blank" } };

        // Prefabs
        GameObject front = Piece("Front", "Front1");
        // WallHit is added as a child while front is still in the scene. Piece leaves Front1 out
        // of Prefab for this reason, and Prefab(front) below then removes front and WallHit
        // together.
        Solid(Make("WallHit", "WallHit", front), true);
        GameObject coin = Solid(Make("Coin", "Collectable"), true);
        coin.AddComponent<CoinController>();
        GameObject pickupEffect = Make("PickupEffect");
        // Each power type gets its own coin, named after it (e.g. BubbleCoin), with its own
        // controller. All three share the one pickupEffect, which lies outside their tree, so a
        // copied coin still points at the prefab.
        GameObject[] powerCoins = new[] { Powers.PowerType.Bubble, Powers.PowerType.Gravity, Powers.PowerType.Shock }.Select(power =>
        {
            GameObject powerCoin = Solid(Make(power + "Coin", "Collectable"), true);
            PowerCoinController powerCoinController = powerCoin.AddComponent<PowerCoinController>();
            powerCoinController.selectedPower = power;
            powerCoinController.pickupEffect = pickupEffect;
            return Prefab(powerCoin);
        }).ToArray();
        GameObject enemy = Solid(Make("Enemy", "Enemy"), true);
        // The field points at the enemy itself, so a copy made by Instantiate gets it remapped to
        // the copy.
        enemy.AddComponent<EnemyController>().enemyCollision = enemy;
        // The left side is evaluated first, so the Detector child exists before the Animator is
        // added to the enemy. The detector then holds the enemy's Animator.
        Solid(Make("Detector", "Untagged", enemy), true).AddComponent<PlayerDetector>().enemy = enemy.AddComponent<Animator>();
        Solid(Make("Body", "EnemyBody", enemy), true);
        GameObject trap = Solid(Make("Trap", "Trap"), true);
        trap.AddComponent<TrapController>().lazers = Make("Lasers", "Untagged", trap);
        Solid(Make("Body", "TrapBody", trap), true);
        // The projectile has a Rigidbody but no collider, so Find never matches it or its copies.
        GameObject projectile = Make("Projectile", "Projectile");
        projectile.AddComponent<Rigidbody>();
        // From here on these objects exist only as copies made by Instantiate, named with (Clone).
        Prefab(front);
        Prefab(coin);
        Prefab(pickupEffect);
        Prefab(enemy);
        Prefab(trap);
        Prefab(projectile);

        // Track and scenery
        TrackSpawner trackSpawner = Make("TrackSpawner").AddComponent<TrackSpawner>();
        trackSpawner.spawnTransform = SpawnPoints("TrackSpawn");
        trackSpawner.gapCube = Prefab(Solid(Make("Gap", "Gap"), true));
        trackSpawner.frontPlatforms = new[] { front };
        // Both middle pieces share the name Middle and differ only in tag, as do the two Single
        // pieces.
        trackSpawner.middlePlatforms = new[] { Piece("Middle", "Middle1"), Piece("Middle", "Middle2") };
        trackSpawner.endPlatforms = new[] { Piece("End", "End1") };
        trackSpawner.singlePlatforms = new[] { Piece("Single", "Single1"), Piece("Single", "Single2") };
        // The chained assignments give all six track material fields the same blank array.
        trackSpawner.frontMaterial1 = trackSpawner.middleMaterials1 = trackSpawner.middleMaterials2 = blank;
        trackSpawner.endMaterials1 = trackSpawner.singleMaterials1 = trackSpawner.singleMaterials2 = blank;
        BackgroundSpawner backgroundSpawner = Make("BackgroundSpawner").AddComponent<BackgroundSpawner>();
        backgroundSpawner.backgroundTransform = SpawnPoints("SceneryPoint");
        backgroundSpawner.foregroundPlatforms = new[] { Piece("Foreground", "Fore1") };
        backgroundSpawner.backgroundPlatforms = new[] { Piece("Background", "Back1") };
        backgroundSpawner.distancePlatforms = new[] { Piece("Distance", "Back2") };
        backgroundSpawner.foregroundMaterials = backgroundSpawner.backgroundMaterials = backgroundSpawner.distanceMaterials = blank;
        ObstacleManager obstacleManager = Make("ObstacleManager").AddComponent<ObstacleManager>();
        obstacleManager.enemies = new[] { enemy };
        obstacleManager.traps = new[] { trap };
        CoinSpawner coinSpawner = Make("CoinSpawner").AddComponent<CoinSpawner>();
        coinSpawner.coinCollections = new[] { coin };
        coinSpawner.powerupCollections = powerCoins;

        // Players, each with its camera, shield and alerts
        PlayerController[] players = new PlayerController[3];
        // Summary prints the rect of each camera in this array, in lane order; ScreenMerge gets
        // the same array.
        cameras = new Camera[3];
        for (int lane = 0; lane < 3; lane++)
        {
            // All three players share the tag Player and differ by name; for example, Player2 is
            // at y 0.
            GameObject player = Make("Player" + lane, "Player", null, new Vector3(0, laneHeights[lane], 0));
            // The capsule is not a trigger, so contacts between a player and another non-trigger
            // collider go through OnCollision and are kept for Stay.
            player.AddComponent<CapsuleCollider>();
            // The first state is the default and has length 0, so it never times out. Melee and
            // JumpAttack are entered by their triggers and return to the default after 0.5 s,
            // which is 15 frames of 1/30 s.
            Animator animator = player.AddComponent<Animator>();
            animator.AddState(null, 0, new AttackTrigger());
            animator.AddState("Melee", 0.5f, new AttackTrigger { attackTrigger = true, hitTrigger = true });
            animator.AddState("JumpAttack", 0.5f, new AttackTrigger { attackTrigger = true, hitTrigger = true });
            // Uses the same lane numbers that GameManager.PlayerDies maps to top, center and
            // bottom.
            PlayerController playerController = players[lane] = player.AddComponent<PlayerController>();
            playerController.activePlayer = lane;
            playerController.animatedCharacter = animator;
            playerController.player = player.AddComponent<Rigidbody>();
            playerController.melee = Solid(Make("Melee" + lane, "Melee", player), true);
            playerController.rangedProjectile = projectile;
            Solid(Make("Feet" + lane, "PlayerFeet", player), true);

            // The shield's collider starts disabled, so Find and the Stay messages skip the shield
            // until something enables it.
            GameObject shield = playerController.shield = Make("Shield" + lane, "Untagged", player);
            shield.AddComponent<SphereCollider>().enabled = false;
            PowerShieldController powerShieldController = shield.AddComponent<PowerShieldController>();
            powerShieldController.collectedPower = Powers.PowerType.None;
            powerShieldController.playerController = playerController;
            // Four hidden effects per shield, e.g. GravityEffect1 for lane 1. While inactive they
            // are found neither by Find nor by FindObjectOfType.
            powerShieldController.powerupEffects = new[] { "Bubble", "Gravity", "Shock", "EMP" }.Select(effect => Hidden(Make(effect + "Effect" + lane, "Untagged", shield))).ToArray();

            // The alert UIs are separate top-level hidden objects, not children of the player.
            AlertDetector alertDetector = Solid(Make("Alert" + lane, "Untagged", player), true).AddComponent<AlertDetector>();
            alertDetector.enemyAlertUI = Hidden(Make("EnemyAlert" + lane));
            alertDetector.trapAlertUI = Hidden(Make("TrapAlert" + lane));
            alertDetector.gapAlertUI = Hidden(Make("GapAlert" + lane));
            // The camera is a child, so it follows the player: for lane 0 it sits at (-3, -98,
            // -10).
            cameras[lane] = Make("Camera" + lane, "Untagged", player, new Vector3(-3, 2, -10)).AddComponent<Camera>();
        }

        // Managers
        PlayerManager playerManager = Make("PlayerManager").AddComponent<PlayerManager>();
        // The chained assignment also keeps the slider in powerMeter for Summary.
        playerManager.powerMeter = powerMeter = Make("PowerMeter").AddComponent<Slider>();
        playerManager.players = players.Select(player => player.gameObject).ToArray();
        playerManager.topPlayerController = players[0];
        playerManager.centerPlayerController = players[1];
        playerManager.bottomPlayerController = players[2];
        // Summary finds this GameManager with FindObjectOfType, so it must stay active.
        Make("GameManager").AddComponent<GameManager>();
        scoreManager = Make("ScoreManager").AddComponent<ScoreManager>();
        // The timer's text is what Summary prints as the score.
        scoreManager.gameTimer = Make("Timer", "Untagged", Make("TimerPanel")).AddComponent<Text>();
        scoreManager.multiplier = Make("Multiplier").AddComponent<Animator>();
        scoreManager.playerScore = Make("RunScore").AddComponent<Text>();
        scoreManager.highScore = Make("HighScore").AddComponent<Text>();
        scoreManager.coinDisplay = Make("Coins").AddComponent<Text>();
        scoreManager.coinTotalDisplay = Make("TotalCoins").AddComponent<Text>();
        Make("ScreenMerge").AddComponent<ScreenMerge>().cameras = cameras;
        SFXManager sfxManager = Make("SFXManager").AddComponent<SFXManager>();
        // Every public AudioClip field gets a clip named after the field, and every AudioSource
        // field gets its own object named after the field. Fields of other types are left as they
        // are.
        foreach (FieldInfo field in typeof(SFXManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(sfxManager, new AudioClip { name = field.Name });
            }
            else if (field.FieldType == typeof(AudioSource))
            {
                field.SetValue(sfxManager, Make(field.Name).AddComponent<AudioSource>());
            }
        }
        Make("PowerShieldManager").AddComponent<PowerShieldManager>();
        Solid(Make("Destroyer"), true).AddComponent<SceneDestroyer>();

        // Menus, ads and purchases
        Make("AdManager").AddComponent<AdManager>();
        PaymentManager paymentManager = Make("PaymentManager").AddComponent<PaymentManager>();
        paymentManager.removeAds = Make("RemoveAdsButton");
        paymentManager.thanksForSupport = Make("ThanksForSupport");
        paymentManager.restorePurchases = Make("RestoreButton");
        Purchaser purchaser = Make("Purchaser").AddComponent<Purchaser>();
        Make("Music", "Music").AddComponent<AudioSource>().clip = new AudioClip { name = "Theme" };
        MusicMute musicMute = Make("MusicMute").AddComponent<MusicMute>();
        musicMute.musicPlayIcon = Make("MusicPlayIcon");
        musicMute.musicMuteIcon = Make("MusicMuteIcon");
        Make("ScoreDisplay").AddComponent<ScoreDisplay>().Highscore = Make("MenuHighScore").AddComponent<Text>();
        UrlLoad urlLoad = Make("UrlLoad").AddComponent<UrlLoad>();
        urlLoad.website = "https://example.com";

        // Built last, once every object it calls into exists. Ranged makes all three players
        // attack, in lane order.
        buttons = new Dictionary<string, Action>
        {
            ["RemoveAds"] = purchaser.BuyRemoveAds,
            ["Restore"] = purchaser.RestorePurchases,
            ["DeletePrefs"] = paymentManager.DeletePrefs,
            ["MusicOn"] = musicMute.PlayMusic,
            ["MusicOff"] = musicMute.MuteMusic,
            ["SFXOn"] = musicMute.PlaySFX,
            ["SFXOff"] = musicMute.MuteSFX,
            ["Website"] = urlLoad.LoadURL,
            ["Ranged"] = () => Array.ForEach(players, player => player.RangedAttack()),
        };
    }

    // Plays one command and returns the summary, or reports a command it can't play
    public static string Command(string line)
    {
        // Empty entries are dropped, so repeated spaces add no words. A blank line leaves no words
        // and falls to the default case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // A wrong word count or a count that is not a number falls to the default case. A
            // count of 0 or less runs no frame but still returns the summary.
            case "frames" when words.Length == 2 && int.TryParse(words[1], out int count):
                for (int i = 0; i < count; i++)
                {
                    // The filter runs once, before any message is sent. A contact with an inactive
                    // or disabled side stays in the list and gets Stay again once that side is
                    // touchable.
                    foreach (var (a, b) in contacts.Where(contact => Touchable(contact.a) && Touchable(contact.b)).ToList())
                    {
                        a.SendMessage("OnCollisionStay", new Collision(b));
                        b.SendMessage("OnCollisionStay", new Collision(a));
                    }
                    // Stay messages go out before the frame, so scripts see them ahead of their
                    // FixedUpdate and Update.
                    Engine.Frame();
                }
                break;
            case "key" when words.Length == 2:
                // Input.GetKeyUp sees the release only during the next frame, so a key command
                // takes effect with the following frames command.
                Engine.ReleaseKey(words[1]);
                break;
            case "click" when words.Length == 2 && buttons.ContainsKey(words[1]):
                // Starts any script not yet started, so a click before the first frame still
                // reaches scripts that have run Start.
                Engine.StartScripts();
                buttons[words[1]]();
                break;
            // Both words must name touchable objects. The first unknown one is reported and
            // nothing is sent.
            case "enter" when words.Length == 3:
            case "exit" when words.Length == 3:
                GameObject first = Find(words[1]), second = Find(words[2]);
                if (first == null || second == null)
                {
                    return "Unknown object: " + (first == null ? words[1] : words[2]);
                }
                Touch(first, second, words[0] == "enter" ? "Enter" : "Exit");
                break;
            default:
                return "Unknown command: " + line;
        }
        return Summary();
    }

    // Both get OnTrigger when either collider is a trigger, else OnCollision
    static void Touch(GameObject a, GameObject b, string phase)
    {
        // Find returns only objects with a collider, so both lookups here succeed. GetComponent
        // takes the first collider added.
        Collider aCollider = a.GetComponent<Collider>(), bCollider = b.GetComponent<Collider>();
        // Trigger contacts are not stored, so they get no Stay messages.
        if (aCollider.isTrigger || bCollider.isTrigger)
        {
            a.SendMessage("OnTrigger" + phase, bCollider);
            b.SendMessage("OnTrigger" + phase, aCollider);
            return;
        }
        // Removing either order first means a second enter replaces the pair instead of
        // duplicating it, and exit drops it. An exit without an enter still sends OnCollisionExit.
        contacts.RemoveAll(contact => (contact.a == a && contact.b == b) || (contact.a == b && contact.b == a));
        if (phase == "Enter")
        {
            contacts.Add((a, b));
        }
        a.SendMessage("OnCollision" + phase, new Collision(b));
        b.SendMessage("OnCollision" + phase, new Collision(a));
    }

    static string Summary()
    {
        GameManager gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
        // Lanes whose flag is false become null and are left out of the list.
        string[] dead = { gameManager.topPlayerDead ? "top" : null, gameManager.centerPlayerDead ? "center" : null, gameManager.bottomPlayerDead ? "bottom" : null };
        // Only keys already set are printed. HighScore is read as a float, the Mute keys as
        // strings, and the rest as ints.
        string[] keys = { "FailCount", "PaidApp", "HighScore", "Coins", "MuteMusic", "MuteSFX" };
        return $"  score {scoreManager.gameTimer.text} | power {powerMeter.value:0.00} | deathCount {gameManager.deathCount}, dead: {string.Join(" ", dead.Where(lane => lane != null))}"
            + $" | coins \"{scoreManager.coinDisplay.text}\" \"{scoreManager.coinTotalDisplay.text}\" | high score \"{scoreManager.highScore.text}\"\n"
            + "  prefs " + string.Join(" ", keys.Where(PlayerPrefs.HasKey).Select(key => key + "=" + (key == "HighScore" ? PlayerPrefs.GetFloat(key).ToString() : key.StartsWith("Mute") ? PlayerPrefs.GetString(key) : PlayerPrefs.GetInt(key).ToString())))
            + " | cameras " + string.Join(" ", cameras.Select(camera => camera.rect)) + "\n"
            + "  tags " + string.Join(", ", Engine.Objects.Where(go => go.activeInHierarchy && go.tag != "Untagged").GroupBy(go => go.tag).Select(tag => tag.Key + " " + tag.Count()));
    }

    // The newest active object with an enabled collider whose name, or its copy's, or tag is the word
    static GameObject Find(string word)
    {
        // Scene order is creation order and copies are added at the end, so the newest match wins.
        // The word Collectable matches any coin or power coin by tag.
        return Engine.Objects.LastOrDefault(go => Touchable(go) && (go.name == word || go.name == word + "(Clone)" || go.tag == word));
    }

    static bool Touchable(GameObject go)
    {
        // An object without a collider, like the projectile, or with its collider disabled, like a
        // new shield, is never touchable.
        return go.activeInHierarchy && go.GetComponent<Collider>() != null && go.GetComponent<Collider>().enabled;
    }

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the top level. The position is local, so for a child
        // it is an offset from the parent.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Solid(GameObject go, bool trigger)
    {
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        // Also hides every child, since activeInHierarchy checks the parents.
        go.SetActive(false);
        return go;
    }

    static GameObject Prefab(GameObject go)
    {
        Engine.Prefab(go);
        return go;
    }

    // A track or scenery prefab: a platform with a collider and a renderer
    static GameObject Piece(string name, string tag)
    {
        // Platforms are solid rather than triggers, so contacts with them go through OnCollision.
        GameObject piece = Solid(Make(name, tag), false);
        piece.AddComponent<Renderer>();
        // Front1 is returned still in the scene, so Build can add its WallHit child first.
        return tag == "Front1" ? piece : Prefab(piece);
    }

    // One point a lane, a track piece's length apart
    static Transform[] SpawnPoints(string name)
    {
        // Each point takes its lane's height and is stretched to 24 on x; for example, TrackSpawn2
        // is at y 0.
        return laneHeights.Select((height, lane) =>
        {
            Transform point = Make(name + lane, "Untagged", null, new Vector3(0, height, 0)).transform;
            point.localScale = new Vector3(24, 1, 1);
            return point;
        }).ToArray();
    }
}
