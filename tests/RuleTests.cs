// The rules and branches that the jobs rest on
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RuleTests : SceneTest
{
    [Fact]
    public void TrackPiecesKeepTheirOrderAndLeaveGaps()
    {
        // Each lane's pieces are checked pair by pair against this list. For example, a Front must
        // be followed by a Middle, and a Gap only by a Single or a Front, so a Gap can never
        // follow a Middle.
        string[] allowed = { "Front>Middle", "Middle>Middle", "Middle>End", "End>End", "End>Gap", "End>Single", "End>Front", "Single>Single", "Single>Gap", "Single>Front", "Gap>Single", "Gap>Front" };
        Play("frames 2600"); // Two hundred track steps
        for (int lane = 0; lane < 3; lane++)
        {
            // An object named "Gap 2" counts for lane 2 as the piece "Gap". The pair check depends
            // on Engine.Objects listing these pieces in spawn order.
            string[] pieces = Engine.Objects.Where(go => go.name.EndsWith(" " + lane)).Select(go => go.name.Split(' ')[0]).ToArray();
            Assert.Equal(200, pieces.Length);
            Assert.Equal("Front", pieces[0]);
            // Zip pairs each piece with the one after it, so 200 pieces give 199 "piece>next"
            // strings that must all appear in the allowed list.
            Assert.All(pieces.Zip(pieces.Skip(1), (piece, next) => piece + ">" + next), pair => Assert.Contains(pair, allowed));
            Assert.Contains("Gap", pieces);
        }
    }

    [Fact]
    public void RandomValueFromRangesReachesEveryValueInsideTheRanges()
    {
        // Distinct and OrderBy collapse 300 draws into the set of values seen. The test passes
        // only if both ends of each range come up (1 to 2 and 10 to 12 inclusive) and nothing
        // between or outside them does.
        int[] drawn = Enumerable.Range(0, 300).Select(draw => TrackSpawner.RandomValueFromRanges(new TrackSpawner.Range(1, 2), new TrackSpawner.Range(10, 12))).Distinct().OrderBy(value => value).ToArray();
        Assert.Equal(new[] { 1, 2, 10, 11, 12 }, drawn);
        // With no ranges at all, the result is 0.
        Assert.Equal(0, TrackSpawner.RandomValueFromRanges());
    }

    [Fact]
    public void BubbleShieldLastsUntilItTakesAHitFromATrapAnEnemyOrAWall()
    {
        OnlyPowerCoins("BubbleCoin");
        Find<ObstacleManager>().obstacleSpawnRate = 2;
        // Waits until at least one enemy and one trap exist, so the hits below have targets.
        PlayUntil(() => Tagged("Enemy").Any() && Tagged("Trap").Any());
        Play("enter Player0 BubbleCoin", "frames 90");
        Assert.Equal(Powers.PowerType.Bubble, Shield(0).collectedPower);
        GameObject trap = Tagged("Trap").Last();
        Play("enter Player0 Trap");
        // A trap counts as beaten only when both its collider and its lazers object are off.
        Assert.False(trap.GetComponent<BoxCollider>().enabled || trap.GetComponent<TrapController>().lazers.activeSelf);
        Assert.Equal(Powers.PowerType.None, Shield(0).collectedPower);
        Assert.False(Shield(0).powerupEffects[0].activeSelf);

        Play("frames 1", "enter Player1 BubbleCoin");
        // Picks an enemy whose collider is still on, because an enemy that was already beaten
        // keeps its collider disabled.
        GameObject enemy = Tagged("Enemy").Last(go => go.GetComponent<BoxCollider>().enabled);
        Play("enter Player1 Enemy");
        Assert.False(enemy.GetComponent<BoxCollider>().enabled);
        Assert.Equal(Powers.PowerType.None, Shield(1).collectedPower);

        Play("frames 1", "enter Player2 BubbleCoin", "enter Player2 WallHit", "frames 16");
        Assert.Equal(Powers.PowerType.None, Shield(2).collectedPower);
        Assert.False(Player(0).playerDead || Player(1).playerDead || Player(2).playerDead);
        // deathCount drops by one per death (1 after two deaths and 0 after three in the camera
        // test), so 3 here means the wall hit cost no life.
        Assert.Equal(3, Find<GameManager>().deathCount);
    }

    [Fact]
    public void ShockKeepsItsShieldAgainstTrapsAndEnemiesForTwentySeconds()
    {
        OnlyPowerCoins("ShockCoin");
        Find<ObstacleManager>().obstacleSpawnRate = 2;
        PlayUntil(() => Tagged("Enemy").Any() && Tagged("Trap").Any());
        GameObject trap = Tagged("Trap").Last(), enemy = Tagged("Enemy").Last();
        // All three contacts happen with no frame between them, so one Shock pickup has to absorb
        // both hits.
        Play("enter Player0 ShockCoin", "enter Player0 Trap", "enter Player0 Enemy");
        Assert.False(trap.GetComponent<BoxCollider>().enabled);
        Assert.False(enemy.GetComponent<BoxCollider>().enabled);
        Assert.Equal(Powers.PowerType.Shock, Shield(0).collectedPower);
        // Shock uses effect slot 2, where Bubble uses slot 0.
        Assert.True(Shield(0).powerupEffects[2].activeSelf);
        Assert.False(Player(0).playerDead);

        Play("frames 610");
        Assert.Equal(Powers.PowerType.None, Shield(0).collectedPower);
        Assert.False(Shield(0).powerupEffects[2].activeSelf);
    }

    [Fact]
    public void GravityBlocksMeleeAndAnAttackBeatsAnEnemy()
    {
        OnlyPowerCoins("GravityCoin");
        Find<ObstacleManager>().obstacleSpawnRate = 1;
        Play("frames 27", "enter Player0 GravityCoin", "key a", "frames 2");
        Assert.False(Player(0).animatedCharacter.GetBool("AttackActive"));
        Assert.True(Player(1).animatedCharacter.GetBool("AttackActive"));

        // Single throws unless exactly one enemy exists at this point, so the spawn rate and frame
        // count above must leave one.
        GameObject enemy = Tagged("Enemy").Single();
        Play("enter Player1 Enemy");
        Assert.False(enemy.GetComponent<BoxCollider>().enabled);
        Assert.False(Player(1).playerDead || Player(1).animatedCharacter.GetBool("DeathActive"));
    }

    [Fact]
    public void EachDeathMergesTheCamerasAndClearsItsLanesGaps()
    {
        TrackSpawner trackSpawner = Find<TrackSpawner>();
        Camera[] cameras = Find<ScreenMerge>().cameras;
        // After the first death, camera 0 shrinks to zero height at the top and the other two
        // split the screen in halves.
        Play("frames 160", "enter Player0 WallHit", "frames 61"); // Once the intro is over
        AssertRect(new Rect(0, 1, 1, 0), cameras[0]);
        AssertRect(new Rect(0, 0.5f, 1, 0.5f), cameras[1]);
        AssertRect(new Rect(0, 0, 1, 0.5f), cameras[2]);

        // Set between the last track step and the second death
        Play("enter Player1 WallHit", "frames 13");
        // Both gap flags are forced on so that the check below can show the second death clears
        // them.
        trackSpawner.gapCenterTrigger = trackSpawner.centerGapActive = true;
        Play("frames 2");
        Assert.Equal(1, Find<GameManager>().deathCount);
        Assert.False(trackSpawner.gapCenterTrigger || trackSpawner.centerGapActive);
        Assert.True(Find<ScoreManager>().multiplier.GetBool("SecondDeath"));
        Play("frames 46");
        AssertRect(new Rect(0, 1, 1, 0), cameras[1]);
        // After the second death, camera 2 alone fills the screen.
        AssertRect(new Rect(0, 0, 1, 1), cameras[2]);
        // The Deaths analytics event is sent only after the last player dies.
        Assert.DoesNotContain("Analytics event: Deaths", Output);

        Play("enter Player2 WallHit", "frames 16");
        Assert.Equal(0, Find<GameManager>().deathCount);
        Assert.Contains("Analytics event: Deaths", Output);
    }

    [Fact]
    public void HighScoreIsKeptUnlessBeaten()
    {
        PlayerPrefs.SetFloat("HighScore", 1000);
        Play("frames 13");
        KillAllPlayers();
        Play("frames 1");
        // The saved 1000 is still shown, and kept, after a run that scored less.
        Assert.Equal("1000", Find<ScoreManager>().highScore.text);
        Assert.Equal(1000, PlayerPrefs.GetFloat("HighScore"));
    }

    [Fact]
    public void LastFailurePlaysTheRewardedAdAndResetsTheCount()
    {
        PlayerPrefs.SetInt("FailCount", 1);
        Play("frames 13");
        KillAllPlayers();
        // One failure is counted as soon as all players are down, but the ad output appears only
        // 30 frames later.
        Assert.Equal(2, PlayerPrefs.GetInt("FailCount"));
        Assert.DoesNotContain("rewardedVideo", Output);
        Play("frames 30");
        Assert.Contains("Ads: the test ad rewardedVideo plays to its end", Output);
    }

    [Fact]
    public void FirstStartSavesTheAppAsUnpaid()
    {
        Play("frames 1");
        Assert.True(PlayerPrefs.HasKey("PaidApp"));
        Assert.Equal(0, PlayerPrefs.GetInt("PaidApp"));
        Assert.True(Find<PaymentManager>().removeAds.activeSelf);
    }

    [Fact]
    public void PaidAppHidesTheBannerAndThanks()
    {
        // The banner is shown before the first frame, so the test proves the paid state hides it.
        Advertisement.Banner.Show("banner");
        PlayerPrefs.SetInt("PaidApp", 1);
        Play("frames 1");
        PaymentManager paymentManager = Find<PaymentManager>();
        Assert.False(Advertisement.Banner.isShowing);
        Assert.True(paymentManager.thanksForSupport.activeSelf);
        Assert.False(paymentManager.removeAds.activeSelf || paymentManager.restorePurchases.activeSelf);
    }

    static void AssertRect(Rect expected, Camera camera)
    {
        // Unity's Rect.ToString rounds to two decimals, so tiny float differences in the rect do
        // not fail the match.
        Assert.Equal(expected.ToString(), camera.rect.ToString());
    }
}
