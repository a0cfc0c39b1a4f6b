/*
 * Plays whole levels through Player and checks how each ends. The helpers start a ride on a level
 * node, move the bike with Go, and tap buttons that reload a level. Go sets the transform
 * directly, so a following wait is needed for the level logic to notice the new position. Traffic
 * is switched off after every load, so only the test decides when the bike crashes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Level goals, crash and revive, and what follows a level, plus CheckLevel's rules per level type.
/// </summary>
public class LevelEndTests
{
    /// <summary>
    /// C is the prefix for the in-level canvas clone; Gas is the command that holds the throttle.
    /// </summary>
    const string C = "Canvas(Clone)/", Gas = "press Canvas(Clone)/OperationControl/Gas";
    static BikeControlEx Bike => BikeControlEx.instance;
    static LevelManager LM => LevelManager.instance;
    /// <summary>
    /// Uses activeInHierarchy, so a panel counts as hidden when any of its parents is off.
    /// </summary>
    static bool Shown(string path) => GameObject.Find(C + path).activeInHierarchy;

    /// <summary>Places the bike at z (and x), as if it had ridden there.</summary>
    static void Go(float z, float x = 1.5f) => Bike.transform.position = new Vector3(x, Bike.transform.position.y, z);

    /// <summary>A fresh game riding a level node, group unlocked, traffic off.</summary>
    static string Ride(string node, int group = 1)
    {
        string data = Player.Start();
        // Unlocking the group makes the node tappable even on a fresh save.
        PlayerData.instance.UnlockLevel(group);
        Player.Ride("Canvas/MainPanel/" + node);
        VehicleSpawner.instance.gameObject.SetActive(false);
        return data;
    }

    /// <summary>Taps a HUD or settlement button that loads a level, then rides past its countdown, traffic off.</summary>
    static string Tap(string button, string then = "")
    {
        // The 5 s wait covers the reload and the countdown before traffic is switched off and the
        // follow-up commands run.
        string s = Player.Do("tap " + C + button + "; wait 5");
        VehicleSpawner.instance.gameObject.SetActive(false);
        return s + Player.Do(then);
    }

    [Fact]
    public void LevelGoalPassPaysAndUnlocksFailShowsFailPanel()
    {
        string data = Ride("LevelGroup/Level1");
        int gold = PlayerData.instance.gold;
        // Level1's goal is 1 km in 60 s; 35 s of gas covers it, pays 100 gold and unlocks group 2.
        string s = Player.Do(Gas + "; wait 35; screen");
        Assert.Contains(C + "Settlement/Prize: +100 gold", s);
        Assert.Equal(gold + 100, PlayerData.instance.gold);
        Assert.True(PlayerData.instance.IsUnlock(2));
        Assert.False(Shown("HUD/Fail"));

        Player.Start(data);
        s = Player.Do("tap Canvas/StartLabel; wait 0.1; screen");
        Assert.Contains("Level2/Text_Name: 2", s);
        Assert.DoesNotContain("Level2/Icon_Lock", s);
        Player.Do("tap Canvas/MainPanel/LevelGroup/Level1; wait 5");
        VehicleSpawner.instance.gameObject.SetActive(false);
        // Without gas the bike is still short of 1000 when the 60 s run out, so the fail panel
        // shows and the state returns to Finished.
        s = Player.Do("wait 60; screen");
        Assert.True(Bike.posZ < 1000);
        Assert.Contains(C + "HUD/Fail/Title: FAILED", s);
        Assert.False(Shown("Settlement"));
        Assert.Equal(GameState.Finished, GameStateManager.state);
    }

    [Fact]
    public void CrashOffersRevivesThenFails()
    {
        Ride("LevelGroup/Level1");
        // Each of the PLAY_VIDEO_REVIVE_COUNT rounds drives into the border at speed 40 with full
        // tilt, and each crash offers a revive.
        for (int i = 0; i < GlobalConfig.PLAY_VIDEO_REVIVE_COUNT; i++) {
            Bike.moveSpeed = 40;
            string s = Player.Do(Gas + "; tilt 1; wait 1; screen");
            Assert.True(Bike.crash);
            Assert.Contains(C + "HUD/Revive/Title", s);
            float t = LM.time;
            Player.Do("tilt 0; tap " + C + "HUD/Revive/Revive");
            // Reviving adds REVIVE_ADD_TIME, clears the crash and puts the bike back at x 1.5.
            Assert.Equal(t + GlobalConfig.REVIVE_ADD_TIME, LM.time);
            Assert.False(Bike.crash);
            Assert.Equal(1.5f, Bike.posX);
            Player.Do("wait 0.1");
            // Just after a revive some renderer is off as the bike blinks; 1.5 s later all of them
            // are on again.
            Assert.Contains(Bike.GetComponentsInChildren<Renderer>(), r => !r.enabled);
            Assert.Equal(GameState.Running, GameStateManager.state);
            Assert.False(Shown("HUD/Revive"));
            Player.Do("wait 1.5");
            Assert.All(Bike.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
        }
        // Once the revives are used up, the next crash goes straight to the fail panel.
        Bike.moveSpeed = 40;
        Player.Do("tilt -1; wait 1");
        Assert.True(Bike.crash);
        Assert.False(Shown("HUD/Revive"));
        Assert.True(Shown("HUD/Fail"));

        Ride("LevelGroup/Level1");
        Bike.moveSpeed = 40;
        // At x 8 and speed 40 the bike crashes; left untapped, the revive offer lasts
        // REVIVE_WAIT_TIME, checked 0.5 s before and 0.1 s after it ends.
        Go(100, 8);
        Player.Do("wait 0.1");
        Assert.True(Shown("HUD/Revive"));
        Player.Do("wait " + (GlobalConfig.REVIVE_WAIT_TIME - 0.5f));
        Assert.False(Shown("HUD/Fail"));
        Player.Do("wait 0.6");
        Assert.False(Shown("HUD/Revive"));
        Assert.True(Shown("HUD/Fail"));
    }

    [Fact]
    public void AfterALevelRetryNextAndHome()
    {
        Ride("LevelGroup/Level3", 3);
        // Crossing z 805 in group 3 moves on to sub-level id 4.
        Go(805);
        Player.Do("wait 0.1");
        Assert.Equal(4, LM.curLevel.id);
        // Time at zero fails the run, which brings up Retry.
        LM.time = 0;
        Player.Do("wait 0.1");
        // Retry restarts the group from id 3, with about 40 s and the bike near the start.
        Tap("HUD/Fail/Retry");
        Assert.Equal(3, LM.curLevel.id);
        Assert.InRange(LM.time, 39, 40);
        Assert.True(Bike.posZ < 100);
        // At z 3005 the 3000-long group is complete, and Next loads id 6 of group 4.
        Go(3005);
        Player.Do("wait 0.2");
        Tap("Settlement/Next");
        Assert.Equal((6, 4), (LM.curLevel.id, LM.curLevel.group));
        Assert.Equal("Coast_Noon", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.Running, GameStateManager.state);
        // Music is silent inside a level and plays again once back on the main panel.
        Assert.False(MusicManager.instance.music.isPlaying);
        // Three overtakes complete group 4 and open the settlement.
        for (int i = 0; i < 3; i++) LM.OverTake();
        string s = Player.Do("wait 0.1; tap " + C + "Settlement/Home; wait 0.5; screen");
        Assert.Equal("Entry", SceneManager.GetActiveScene().name);
        Assert.Contains("Canvas/MainPanel/LevelGroup/Level1/Text_Name: 1", s);
        Assert.DoesNotContain("TAP TO START", s);
        Assert.True(MusicManager.instance.music.isPlaying);
    }

    // CheckLevel's rules per level type.

    [Fact]
    public void LimitSpeedNeedsItsSecondsAboveTheSpeed()
    {
        Ride("LevelGroup/Level2", 2);
        string s = Player.Do(Gas + "; wait 0.1; screen");
        // Level2 asks for 5 seconds above 100 km/h.
        Assert.Contains("QuestTip: Stay above 100 km/h for 5 seconds", s);
        // Reaching the end at z 1500 without those seconds fails.
        Go(1500);
        Player.Do("wait 0.1");
        Assert.True(Shown("HUD/Fail"));
        int gold = PlayerData.instance.gold;
        Tap("HUD/Fail/Retry", Gas);
        // moveSpeed 40 counts as above the limit: at 4.5 s the goal is not yet reached, and by 5.1
        // s SpeedTime shows 5.x reached.
        Bike.moveSpeed = 40;
        s = Player.Do("wait 4.5; screen");
        Assert.DoesNotContain("reached", s);
        Assert.Equal(GameState.Running, GameStateManager.state);
        Assert.Matches(@"HUD/SpeedTime: 5\.\d s reached", Player.Do("wait 0.6; screen"));
        Go(1500);
        // Only then does reaching z 1500 pass, paying 150.
        Assert.Contains("Prize: +150 gold", Player.Do("wait 0.2; screen"));
        Assert.Equal(gold + 150, PlayerData.instance.gold);
    }

    [Fact]
    public void SubSectionsAddTimeAndPassAtTheGroupsEnd()
    {
        Ride("LevelGroup/Level3", 3);
        float t = LM.time;
        // Group 3's first sub-level starts with about 40 s, and crossing z 805 adds about another
        // 40.
        Assert.InRange(t, 39, 40);
        Go(805);
        string s = Player.Do("wait 0.1; screen");
        Assert.Equal(4, LM.curLevel.id);
        Assert.InRange(LM.time, t + 39.5f, t + 40);
        // The flags sit at 800/3000 ≈ 27% and 60%; splitting on newline (char 10) makes the Flag2
        // line match exactly, with no "reached".
        Assert.Contains("Progress/Flag1: 27% reached", s);
        Assert.Contains(C + "HUD/Progress/Flag2: 60%", s.Split((char)10));
        // Crossing z 1805 moves on to id 5 and marks the 60% flag, but the group is not yet done.
        Go(1805);
        s = Player.Do("wait 0.1; screen");
        Assert.Equal(5, LM.curLevel.id);
        Assert.Contains("Progress/Flag2: 60% reached", s);
        Assert.False(Shown("Settlement"));
        Go(3005);
        // z 3005 finishes group 3, paying 200.
        Assert.Contains("Prize: +200 gold", Player.Do("wait 0.1; screen"));
    }

    [Fact]
    public void OvertakeCountsThenPassesOrFailsOnTime()
    {
        Ride("LevelGroup/Level4", 4);
        LM.OverTake();
        LM.OverTake();
        // After two overtakes the extra info reads EXCEED: 1; the third passes and pays 250.
        Assert.Contains("ExtraInfo: EXCEED: 1", Player.Do("wait 0.1; screen"));
        LM.OverTake();
        Assert.Contains("Prize: +250 gold", Player.Do("wait 0.1; screen"));
        // With no overtakes, the retried level fails between 88 and 90 s after Tap's own 5 s wait.
        Tap("Settlement/Retry", "wait 88");
        Assert.False(Shown("HUD/Fail"));
        Player.Do("wait 2");
        Assert.True(Shown("HUD/Fail"));
    }

    [Fact]
    public void GoldPaysTheCoinsCollected()
    {
        Player.Start();
        // Enters special level 1001 through the video dialog and skips past its tutorial and
        // countdown.
        Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Special1001; wait 0.1; tap Global/Window/Common/OK; wait 0.5; tap Global/Window/NewBie_UI/Close; wait 4.5");
        VehicleSpawner.instance.gameObject.SetActive(false);
        int gold = PlayerData.instance.gold;
        // This level pays one gold per AddGold call once its end at z 2005 is reached, so seven
        // calls give +7.
        for (int i = 0; i < 7; i++) LM.AddGold();
        Go(2005);
        Assert.Contains("Prize: +7 gold", Player.Do("wait 0.1; screen"));
        Assert.Equal(gold + 7, PlayerData.instance.gold);
    }

    [Fact]
    public void EndlessNeverTimesOutAndPaysItsDistanceAtACrash()
    {
        // Special1002 is the endless level: after 3 s of gas the run is still going.
        Ride("Special1002");
        Player.Do(Gas + "; wait 3");
        Assert.Equal(GameState.Running, GameStateManager.state);
        // Marking the revives as used makes the next crash end the run at once.
        PlayerData.instance.reviveCount = GlobalConfig.PLAY_VIDEO_REVIVE_COUNT;
        int gold = PlayerData.instance.gold;
        Bike.moveSpeed = 40;
        // A crash at z 1234 pays 12 gold, about one per 100 m, and stores 1.234 km as the best
        // distance.
        Go(1234, 8);
        Assert.Contains("Prize: +12 gold", Player.Do("wait 0.1; screen"));
        Assert.Equal(gold + 12, PlayerData.instance.gold);
        Assert.Equal(1.234f, PlayerData.instance.bestDistance, 3);
        Assert.False(Shown("HUD/Fail"));
        // The retry shows the stored best rounded to 1.23 km.
        Assert.Contains("BestDistance: BEST 1.23 km", Tap("Settlement/Retry", Gas + "; screen"));
        PlayerData.instance.reviveCount = GlobalConfig.PLAY_VIDEO_REVIVE_COUNT;
        Bike.moveSpeed = 40;
        // A shorter run to z 500 pays 5 and leaves the best distance at 1.234.
        Go(500, -8);
        Assert.Contains("Prize: +5 gold", Player.Do("wait 0.1; screen"));
        Assert.Equal(1.234f, PlayerData.instance.bestDistance, 3);
    }
}
