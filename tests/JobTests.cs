// One test a job of the game, played from the example's Main scene
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the scene through Play's step strings (frame counts, triggers entered or left
/// between two named objects, key presses and button clicks), then checks objects found by type,
/// tag or name and the printed Output; xUnit builds a fresh JobTests for each Fact.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void TrackSpawnsEachLiveLanesNextPiece()
    {
        TrackSpawner trackSpawner = Find<TrackSpawner>();
        Play("frames 13");
        // Lane n's front piece is on layer n + 9, so 9, 10 and 11 for lanes 0 to 2, and each
        // lane's spawn point has already moved one 24-unit step to x = 24.
        for (int lane = 0; lane < 3; lane++)
        {
            GameObject front = Engine.Objects.Single(go => go.name == "Front " + lane);
            Assert.Equal(lane + 9, front.layer);
            Assert.Equal("Blank", front.GetComponent<Renderer>().material.name);
            Assert.Equal(24, trackSpawner.spawnTransform[lane].position.x);
            Assert.Equal(trackSpawner.spawnTransform[lane].position, front.transform.position);
        }

        // The top player dies before the third piece
        Play("enter Player0 WallHit", "frames 26");
        // Lane 0 ends one 24-unit step behind lane 1, 48 against 72, with a single middle piece
        // named for it, so its spawner stopped after the death while the live lane went on.
        Assert.Single(Engine.Objects, go => go.name == "Middle 0");
        Assert.Equal(48, trackSpawner.spawnTransform[0].position.x);
        Assert.Equal(72, trackSpawner.spawnTransform[1].position.x);
    }

    [Fact]
    public void SceneryFollowsTheTrack()
    {
        BackgroundSpawner backgroundSpawner = Find<BackgroundSpawner>();
        Play("frames 1");
        // At the start there are three of each background kind.
        Assert.Equal(3, Tagged("Back1").Length);
        Assert.Equal(3, Tagged("Back2").Length);
        Play("frames 77"); // Six track steps
        // After six steps Back1 has doubled to six while Back2 is still three, and background
        // spawn 1 sits at 6 × 24 = 144.
        Assert.Equal(6, Tagged("Back1").Length);
        Assert.Equal(3, Tagged("Back2").Length);
        Assert.Equal(6 * 24, backgroundSpawner.backgroundTransform[1].position.x);
        Play("frames 78"); // Twelve
        // At twelve steps Back1 has grown by three again and Back2 by three for the first time, so
        // Back1 comes every six steps and Back2 every twelve, spread over the three lane layers 9
        // to 11.
        Assert.Equal(9, Tagged("Back1").Length);
        Assert.Equal(6, Tagged("Back2").Length);
        Assert.Equal(new[] { 9, 10, 11 }, Tagged("Back2").Select(go => go.layer).Distinct().OrderBy(layer => layer));

        // One foreground piece in ten for each point and step
        Play("frames 1144");
        // The count rests on chance, so only a wide range is checked.
        Assert.InRange(Tagged("Fore1").Length, 5, 80);
    }

    [Fact]
    public void ObstaclesTakeMiddlePieces()
    {
        Find<ObstacleManager>().obstacleSpawnRate = 1; // Every selection an enemy
        Find<CoinSpawner>().spawnRate = 0; // Every pickup spot a coin
        Play("frames 26");
        // With every selection an enemy, 26 frames bring exactly one, on layer 11 at lane 2's
        // spawn point, where that lane's middle piece would go.
        GameObject enemy = Tagged("Enemy").Single();
        Assert.Equal(11, enemy.layer);
        Assert.Equal(Find<TrackSpawner>().spawnTransform[2].position, enemy.transform.position);
        Assert.Equal(2, Tagged("Collectable").Count(coin => coin.layer == 10)); // The front's coin and the handed-on spot
    }

    [Fact]
    public void PowerCoinTakesACoinsPlaceAtTheTotal()
    {
        CoinSpawner coinSpawner = Find<CoinSpawner>();
        coinSpawner.spawnRate = 0;
        Play("frames 1");
        // Setting the count to the total makes the next pickup spot a power coin, after which the
        // count starts over at 0, as the last check shows.
        coinSpawner.pickupCount = coinSpawner.pickupCountTotal;
        Play("frames 12");
        GameObject[] pickups = Tagged("Collectable");
        // The power coin lands in lane 0 on layer 9, and the ordinary coin in lane 1 on layer 10,
        // 1.5 above that lane's spawn point.
        Assert.NotNull(pickups.Single(pickup => pickup.layer == 9).GetComponent<PowerCoinController>());
        GameObject coin = pickups.Single(pickup => pickup.layer == 10);
        Assert.NotNull(coin.GetComponent<CoinController>());
        Assert.Equal(Find<TrackSpawner>().spawnTransform[1].position + new Vector3(0, 1.5f, 0), coin.transform.position);
        Assert.Equal(0, coinSpawner.pickupCount);
    }

    [Fact]
    public void PlayersRunAndStartTheIntro()
    {
        Play("frames 1");
        Assert.True(Find<GameManager>().gameActive);
        for (int lane = 0; lane < 3; lane++)
        {
            // After one frame each player is at x = 5/30, about 0.1667, compared to four decimal
            // places.
            Assert.Equal(5f / 30, Player(lane).transform.position.x, 4);
        }
        Assert.True(Find<ScreenMerge>().intro);
        // By frame 32 the intro has moved camera 0's viewport up off y = 0.
        Play("frames 31");
        Assert.True(Find<ScreenMerge>().cameras[0].rect.y > 0);
    }

    [Fact]
    public void GroundedPlayerJumpsThenDoubleJumpsOnce()
    {
        PlayerController player = Player(0);
        // The player touches Front1 and a frame passes before space is pressed, so the first press
        // is a jump from the ground.
        Play("frames 13", "enter Player0 Front1", "frames 1", "key space", "frames 1");
        Assert.True(player.animatedCharacter.GetBool("Jump"));
        Assert.Equal("metaJumping", Find<SFXManager>().metaSource.clip.name);
        float single = player.player.velocity.y;
        Assert.True(single > 0);

        // Off the ground, a second press raises the upward speed above the first jump's, and a
        // third leaves it as it was, so only one extra jump is allowed in the air.
        Play("exit Player0 Front1", "key space", "frames 1");
        float afterDouble = player.player.velocity.y;
        Assert.True(afterDouble > single);
        Play("key space", "frames 1");
        Assert.Equal(afterDouble, player.player.velocity.y);

        Play("enter Player0 Front1");
        Assert.True(player.isGrounded);
    }

    [Fact]
    public void MeleeAttackKillsAnEnemy()
    {
        Find<ObstacleManager>().obstacleSpawnRate = 1;
        // Only player 0 is put on the ground, yet player 1 attacks too, and both the melee and the
        // jump attack sounds play.
        Play("frames 27", "enter Player0 Front1", "frames 1", "key a", "frames 2");
        PlayerController grounded = Player(0);
        Assert.True(grounded.animatedCharacter.GetBool("AttackActive"));
        Assert.True(grounded.melee.activeSelf);
        // The shield stays invincible while the attack lasts.
        Assert.True(Shield(0).invincibleCheck);
        Assert.True(Player(1).animatedCharacter.GetBool("AttackActive"));
        Assert.Contains("plays metaMelee", Output);
        Assert.Contains("plays metaJumpAttack", Output);

        GameObject enemy = Tagged("Enemy").Single();
        // The melee collider touching the enemy turns off the enemy's box collider and sets its
        // DeathHit flag.
        Play("enter Melee0 Enemy");
        Assert.False(enemy.GetComponent<BoxCollider>().enabled);
        Assert.True(enemy.GetComponent<Animator>().GetBool("DeathHit"));
        Assert.Equal("enemyDeath", Find<SFXManager>().deathSource.clip.name);

        // Half a second later the attack is over
        Play("frames 15");
        Assert.False(grounded.animatedCharacter.GetBool("AttackActive"));
        Assert.False(grounded.melee.activeSelf);
    }

    [Fact]
    public void RangedAttackFiresDuringAnAttack()
    {
        // Clicking Ranged outside an attack fires nothing; during one, three projectiles appear,
        // one of them a child of player 0 and ahead of it along x.
        Play("frames 1", "click Ranged");
        Assert.Empty(Tagged("Projectile"));
        Play("key a", "frames 1", "click Ranged");
        Assert.Equal(3, Tagged("Projectile").Length);
        GameObject projectile = Tagged("Projectile").Single(go => go.transform.parent == Player(0).transform);
        Assert.True(projectile.transform.position.x > Player(0).transform.position.x);
    }

    [Fact]
    public void CoinPickupCountsAndFillsThePowerMeterUpToTheEmp()
    {
        Find<CoinSpawner>().spawnRate = 0;
        PlayerManager playerManager = Find<PlayerManager>();
        SFXManager sfxManager = Find<SFXManager>();
        // With spawnRate 0 every pickup spot is a coin, and player 1's pickup at frame 14 counts
        // one coin and 1/50 = 0.02 of the power meter.
        Play("frames 14", "enter Player1 Collectable");
        Assert.Equal("pickupCoin", sfxManager.pickupSource.clip.name);
        Assert.Equal(1, Find<CoinSpawner>().pickupCount);
        Assert.Equal("1 Coins", Find<ScoreManager>().coinDisplay.text);
        Assert.Equal(1f / 50, playerManager.powerMeter.value, 4);

        // The coin that fills the meter fires the EMP
        Play("frames 1");
        // A value of 49 brings the total to 1 + 49 = 50, a full meter, so the next pickup fires
        // the EMP: every shield shows effect 3, the meter empties and the display reads 50 Coins.
        Tagged("Collectable").Last().GetComponent<CoinController>().coinValue = 49;
        Play("enter Player2 Collectable");
        Assert.Equal("empPower", sfxManager.powerupSource.clip.name);
        Assert.All(Enumerable.Range(0, 3), lane => Assert.True(Shield(lane).powerupEffects[3].activeSelf));
        Assert.Equal(0, playerManager.powerMeter.value);
        Assert.Equal("50 Coins", Find<ScoreManager>().coinDisplay.text);
    }

    [Fact]
    public void GravityPowerFreezesHeightForTenSeconds()
    {
        OnlyPowerCoins("GravityCoin");
        Play("frames 14", "enter Player0 GravityCoin");
        PowerShieldController shield = Shield(0);
        Assert.Equal("pickupPowerup", Find<SFXManager>().pickupSource.clip.name);
        Assert.Single(Engine.Objects, go => go.name == "PickupEffect(Clone)");
        Assert.Equal(Powers.PowerType.Gravity, shield.collectedPower);
        Assert.True(shield.powerupEffects[1].activeSelf);
        // Gravity pins the player's height by freezing Y position on its rigidbody.
        Assert.Equal(RigidbodyConstraints.FreezePositionY, Player(0).player.constraints);
        Assert.True(Player(0).animatedCharacter.GetBool("AntiGravity"));

        // Still held 290 frames after pickup, so the power does not end early.
        Play("frames 290");
        Assert.Equal(Powers.PowerType.Gravity, shield.collectedPower);
        Play("frames 50"); // Past ten seconds and the second that gravity takes to let go
        Assert.Equal(Powers.PowerType.None, shield.collectedPower);
        Assert.False(Player(0).animatedCharacter.GetBool("AntiGravity"));
        Assert.False(shield.powerupEffects[1].activeSelf);
        // The shield's sphere collider is switched off again once the power ends.
        Assert.False(shield.GetComponent<SphereCollider>().enabled);

        // A power collected just after gravity let go, or while it lets go, is kept
        Play("enter Player0 GravityCoin", "frames 30");
        // A new gravity coin taken just after the release is still held 30 frames later.
        Assert.Equal(Powers.PowerType.Gravity, shield.collectedPower);
        // The third coin comes 30 + 285 = 315 frames into the second power, and 45 frames on
        // gravity is still held with AntiGravity set.
        Play("frames 285", "enter Player0 GravityCoin", "frames 45");
        Assert.Equal(Powers.PowerType.Gravity, shield.collectedPower);
        Assert.True(Player(0).animatedCharacter.GetBool("AntiGravity"));

        // Lost to a wall, gravity lets the player go
        Play("enter Player0 WallHit");
        Assert.Equal(Powers.PowerType.None, shield.collectedPower);
        Assert.False(Player(0).animatedCharacter.GetBool("AntiGravity"));
        Assert.NotEqual(RigidbodyConstraints.FreezePositionY, Player(0).player.constraints);
    }

    [Fact]
    public void ManualEmpClearsEnemiesAndTraps()
    {
        Find<ObstacleManager>().obstacleSpawnRate = 2; // Each selection an enemy or a trap
        // Play runs on until at least one enemy and one trap are on the track.
        PlayUntil(() => Tagged("Enemy").Any() && Tagged("Trap").Any());
        // The q key fires the EMP by hand: every enemy and trap loses its collider, traps also
        // turn off their lasers, and every shield shows effect 3, as a full power meter does.
        Play("key q", "frames 1");
        Assert.All(Tagged("Enemy"), enemy => Assert.False(enemy.GetComponent<BoxCollider>().enabled));
        Assert.All(Tagged("Trap"), trap => Assert.False(trap.GetComponent<BoxCollider>().enabled || trap.GetComponent<TrapController>().lazers.activeSelf));
        Assert.All(Enumerable.Range(0, 3), lane => Assert.True(Shield(lane).powerupEffects[3].activeSelf));
    }

    [Fact]
    public void WallKillsAPlayerAndTheGameMarksItsLane()
    {
        TrackSpawner trackSpawner = Find<TrackSpawner>();
        GameManager gameManager = Find<GameManager>();
        Play("frames 160", "enter Player0 WallHit"); // Once the intro is over
        Assert.True(Player(0).playerDead);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Player(0).player.constraints);
        Assert.Contains("plays metaDeath", Output);
        Assert.Contains("plays wallDeath", Output);
        // Both gap flags are set by hand so that the next check can show the death clears them.
        trackSpawner.gapTopTrigger = trackSpawner.topGapActive = true;

        Play("frames 16");
        // Sixteen frames on, the game has marked the top lane dead, set deathCount to 2 and
        // started the score multiplier's FirstDeath animation.
        Assert.True(gameManager.topPlayerDead);
        Assert.Equal(2, gameManager.deathCount);
        Assert.True(Find<ScoreManager>().multiplier.GetBool("FirstDeath"));
        Assert.False(trackSpawner.gapTopTrigger || trackSpawner.topGapActive);
        Play("frames 45");
        // After 45 more frames camera 0's viewport has shrunk to zero height, to two places, so
        // the dead lane's view is closed.
        Assert.Equal(0, Find<ScreenMerge>().cameras[0].rect.height, 2);
    }

    [Fact]
    public void ThirdDeathEndsTheGame()
    {
        Find<CoinSpawner>().spawnRate = 0;
        ScoreManager scoreManager = Find<ScoreManager>();
        // Player 1 takes one coin first so the saved total and its display can be checked as 1.
        Play("frames 14", "enter Player1 Collectable", "frames 30");
        KillAllPlayers();
        // With all players dead the game stops, the timer's panel hides, the timer's last text
        // becomes the player's score and also the high score saved in PlayerPrefs.
        Assert.False(Find<GameManager>().gameActive);
        Assert.False(scoreManager.gameTimer.transform.parent.gameObject.activeSelf);
        Assert.Equal(scoreManager.gameTimer.text, scoreManager.playerScore.text);
        Assert.Equal(scoreManager.playerScore.text, scoreManager.highScore.text);
        Assert.Equal(float.Parse(scoreManager.playerScore.text), PlayerPrefs.GetFloat("HighScore"));
        Assert.Equal("1 Total Coins", scoreManager.coinTotalDisplay.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(2, PlayerPrefs.GetInt("FailCount"));
        // The Deaths event is seen only through the analytics stub's printed line.
        Assert.Contains("Analytics event: Deaths", Output);
    }

    [Fact]
    public void ScoreAddsTheLivingPlayersEachCycle()
    {
        Text timer = Find<ScoreManager>().gameTimer;
        // The first nonzero score is 3, one point for each of the three living players.
        PlayUntil(() => timer.text != "" && timer.text != "0");
        Assert.Equal("3", timer.text);
        Play("enter Player0 WallHit");
        PlayUntil(() => Find<GameManager>().deathCount == 2);
        string before = timer.text;
        PlayUntil(() => timer.text != before);
        // With one player dead the next change adds 2, say from 12 to 14.
        Assert.Equal(int.Parse(before) + 2, int.Parse(timer.text));
    }

    [Fact]
    public void EnemyReactsToFeetDetectorAndKill()
    {
        Find<ObstacleManager>().obstacleSpawnRate = 1;
        Play("frames 27");
        Animator enemy = Tagged("Enemy").Single().GetComponent<Animator>();
        // Feet0 touching the enemy sets Miss, the enemy's Detector meeting Player0 sets Alert, and
        // touching the player sets Melee and kills player 0.
        Play("enter Feet0 Enemy");
        Assert.True(enemy.GetBool("Miss"));
        Play("enter Detector Player0");
        Assert.True(enemy.GetBool("Alert"));
        Play("enter Player0 Enemy");
        Assert.True(enemy.GetBool("Melee"));
        Assert.True(Player(0).playerDead);
    }

    [Fact]
    public void AlertShowsWhileAnObstacleIsInTheZone()
    {
        Find<ObstacleManager>().obstacleSpawnRate = 1;
        AlertDetector alertDetector = Player(2).gameObject.GetComponentInChildren<AlertDetector>();
        // Lane 2's alert UI shows only while Alert2 overlaps the enemy and hides when it leaves.
        Play("frames 26", "enter Alert2 Enemy");
        Assert.True(alertDetector.enemyAlertUI.activeSelf);
        Play("exit Alert2 Enemy");
        Assert.False(alertDetector.enemyAlertUI.activeSelf);
    }

    [Fact]
    public void ObjectsLeavingTheDestroyerZoneAreRemoved()
    {
        Find<CoinSpawner>().spawnRate = 0;
        // An object leaving the Destroyer zone is gone a frame later, leaving two coins.
        Play("frames 13", "exit Destroyer Front1", "exit Destroyer Collectable", "frames 1");
        Assert.Equal(2, Tagged("Collectable").Length);
        Play("frames 28");
        Assert.Equal(3, Tagged("Front1").Length);
        Play("frames 1");
        Assert.Equal(2, Tagged("Front1").Length);

        // A body collider takes its whole enemy or trap at once
        Find<ObstacleManager>().obstacleSpawnRate = 2;
        PlayUntil(() => Tagged("EnemyBody").Any() && Tagged("TrapBody").Any());
        // Each body's parent is the whole enemy or trap, and the enemy's PlayerDetector child is
        // kept to check it goes with it.
        GameObject enemy = Tagged("EnemyBody").Last().transform.parent.gameObject, trap = Tagged("TrapBody").Last().transform.parent.gameObject;
        GameObject detector = enemy.GetComponentInChildren<PlayerDetector>().gameObject;
        // One frame after both bodies leave, the enemy, its detector and the trap are all gone.
        Play("exit Destroyer EnemyBody", "exit Destroyer TrapBody", "frames 1");
        Assert.DoesNotContain(enemy, Engine.Objects);
        Assert.DoesNotContain(detector, Engine.Objects);
        Assert.DoesNotContain(trap, Engine.Objects);
    }

    [Fact]
    public void MenuShowsTheSavedHighScore()
    {
        // A saved 42 shows as "42", with no decimal part.
        PlayerPrefs.SetFloat("HighScore", 42);
        Play("frames 1");
        Assert.Equal("42", Find<ScoreDisplay>().Highscore.text);
    }

    [Fact]
    public void MusicAndSoundSettingsAreSavedAndApplied()
    {
        AudioSource music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
        // Muting music saves MuteOn and sets the volume to 0; unmuting saves MuteOff, gives back
        // volume 0.5 and keeps the track playing; the SFX buttons save their setting the same way.
        Play("click MusicOff");
        Assert.Equal("MuteOn", PlayerPrefs.GetString("MuteMusic"));
        Assert.Equal(0, music.volume);
        Play("click MusicOn");
        Assert.Equal("MuteOff", PlayerPrefs.GetString("MuteMusic"));
        Assert.Equal(0.5f, music.volume);
        Assert.True(music.isPlaying);
        Play("click SFXOff");
        Assert.Equal("MuteOn", PlayerPrefs.GetString("MuteSFX"));
        Play("click SFXOn");
        Assert.Equal("MuteOff", PlayerPrefs.GetString("MuteSFX"));
    }

    [Fact]
    public void AdsStartInTestModeAndShowTheBanner()
    {
        // The banner is hidden and PaidApp set to 0 first, so the check shows the game itself
        // bringing the banner up for an unpaid app.
        Advertisement.Banner.Hide(true);
        PlayerPrefs.SetInt("PaidApp", 0);
        Play("frames 1");
        Assert.Contains("in test mode", Output);
        Assert.Equal(3, PlayerPrefs.GetInt("FailCount"));
        Assert.True(Advertisement.Banner.isShowing);
    }

    [Fact]
    public void RemoveAdsIsAnsweredUnpaidAndACompletedPurchaseRemovesThem()
    {
        PaymentManager paymentManager = Find<PaymentManager>();
        // The stub store declines every purchase, so the click leaves PaidApp at 0 and the
        // remove-ads button showing.
        Play("frames 1", "click RemoveAds");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: '3removeads', PurchaseFailureReason: PaymentDeclined", Output);
        Assert.Equal(0, PlayerPrefs.GetInt("PaidApp"));
        Assert.True(paymentManager.removeAds.activeSelf);

        // Only a test completes a purchase
        Find<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product("3removeads")));
        // A completed 3removeads purchase saves PaidApp as 1, shows the thanks, hides both
        // purchase buttons and takes down the banner.
        Assert.Equal(1, PlayerPrefs.GetInt("PaidApp"));
        Assert.True(paymentManager.thanksForSupport.activeSelf);
        Assert.False(paymentManager.removeAds.activeSelf || paymentManager.restorePurchases.activeSelf);
        Assert.False(Advertisement.Banner.isShowing);

        Play("click Restore");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", Output);

        // DeletePrefs clears every key, and the payment buttons return to their unpaid state.
        Play("click DeletePrefs");
        Assert.False(PlayerPrefs.HasKey("PaidApp") || PlayerPrefs.HasKey("FailCount"));
        Assert.True(paymentManager.removeAds.activeSelf && paymentManager.restorePurchases.activeSelf);
        Assert.False(paymentManager.thanksForSupport.activeSelf);
    }

    [Fact]
    public void WebsiteButtonSendsTheEventAndOpensTheUrl()
    {
        // The stubs print both the analytics event and the address they are asked to open, which
        // is how Output shows them.
        Play("frames 1", "click Website");
        Assert.Contains("Analytics event: Website", Output);
        Assert.Contains("Open URL: https://example.com", Output);
    }
}
