/*
 * End-to-end tests that drive the whole game through Player. Each test starts a fresh game on a
 * data folder, sends typed commands such as tap, press, tilt, key and wait, and checks the printed
 * screen text and static singletons such as PlayerData, LevelManager and GameStateManager. Passing
 * the folder from one Player.Start into a later start relaunches on the same saved data, which is
 * how persistence is checked. Commands run in order, so each wait lets the game advance before the
 * next screen dump or assertion reads its state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    [Fact]
    public void StartShowsTheStartScreenThenTheMenuAndBack()
    {
        // The returned folder is kept so the prefs file written at launch can be read straight
        // from disk below.
        string data = Player.Start();
        // The wait lets the start screen build; screen prints each visible text as "path: text",
        // which the Contains checks match.
        string screen = Player.Do("wait 0.2; screen");
        Assert.Contains("Canvas/StartLabel/Label: TAP TO START", screen);
        Assert.NotNull(GameObject.Find("Global"));
        // The first launch must write a firstStartTime entry to prefs.txt in the data folder, not
        // only hold it in memory.
        Assert.Contains("firstStartTime", System.IO.File.ReadAllText(data + "/prefs.txt"));
        // Tapping the start label swaps to the main panel, so the level buttons appear and the
        // start text goes.
        screen = Player.Do("tap Canvas/StartLabel; wait 0.1; screen");
        Assert.Contains("Canvas/MainPanel/LevelGroup/Level1/Text_Name: 1", screen);
        Assert.DoesNotContain("TAP TO START", screen);
        // Back on the main panel reverses the swap: the start text returns and no level button is
        // printed.
        screen = Player.Do("tap Canvas/MainPanel/Back; wait 0.1; screen");
        Assert.Contains("TAP TO START", screen);
        Assert.DoesNotContain("Level1", screen);
    }

    [Fact]
    public void LevelStartCountsDownThenRuns()
    {
        string data = Player.Start();
        // On a fresh save, Level1 first opens the tutorial window; the 0.5 s wait covers the scene
        // load.
        string output = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/LevelGroup/Level1; wait 0.5; screen");
        Assert.Contains("Global/Window/NewBie_UI/Text", output);
        // Closing the tutorial starts the countdown, and four screens one second apart capture its
        // frames from 3 down to a green 0.
        output = Player.Do("tap Global/Window/NewBie_UI/Close; wait 0.1; screen; wait 1; screen; wait 1; screen; wait 1; screen");
        Assert.Contains("CountDown: [CountDown3]", output);
        Assert.Contains("CountDown: [CountDown0] green", output);
        // Even after the zero frame the state is still Finished; the run itself begins only after
        // a further wait.
        Assert.Equal(GameState.Finished, GameStateManager.state);
        // The 1.5 s wait passes the end of the countdown, then 3 s of gas must move the bike past
        // z 10.
        output = Player.Do("wait 1.5; press Canvas(Clone)/OperationControl/Gas; wait 3; screen");
        Assert.Equal(GameState.Running, GameStateManager.state);
        Assert.Contains("QuestTip: Ride 1 km within 60 seconds", output);
        // The prefix "00:5" matches any of 00:50 to 00:59, so a few frames of timing drift on the
        // 60 s clock still pass.
        Assert.Contains("RemainTime: 00:5", output);
        Assert.True(BikeControlEx.instance.posZ > 10);
        Assert.NotNull(VehicleSpawner.instance);

        // Same data again: the tutorial was already seen, so it is skipped, and a start-level
        // interstitial is printed in its place.
        Player.Start(data);
        output = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/LevelGroup/Level1; wait 0.5; screen");
        Assert.Contains("Ad: interstitial main " + AdManager.INTERSECT_CUSTOM_STARTLEVEL, output);
        Assert.DoesNotContain("NewBie_UI", output);
        Assert.Contains("CountDown: [CountDown3]", output);
    }

    [Fact]
    public void LevelSelectLoadsUnlockedAndSpecialLevels()
    {
        Player.Start();
        string screen = Player.Do("tap Canvas/StartLabel; wait 0.1; screen");
        // On a fresh save only group 1 is open: Level1 is shown green without a lock icon, while
        // Level2 shows LOCKED.
        Assert.Contains("Level1: [Level1] green", screen);
        Assert.Contains("Level10/Text_Name: 10", screen);
        Assert.Contains("Level2/Icon_Lock/Text: LOCKED", screen);
        Assert.DoesNotContain("Level1/Icon_Lock", screen);
        // Tapping a locked level must not load anything, so the Entry scene stays active.
        Player.Do("tap Canvas/MainPanel/LevelGroup/Level2; wait 0.5");
        Assert.Equal("Entry", SceneManager.GetActiveScene().name);

        ((QiXunAd)AdManager.instance.curAd).videoAvailable = false;
        // With no video available the special level shows only the text-57 dialog, which is then
        // cancelled.
        screen = Player.Do("tap Canvas/MainPanel/Special1001; wait 0.1; screen; tap Global/Window/Common/Cancel");
        Assert.Contains("Common/Text: " + Language.instance.GetText(57), screen);
        ((QiXunAd)AdManager.instance.curAd).videoAvailable = true;
        // Gold is read here so the +50 below is paid only by accepting the text-48 dialog while a
        // video is available.
        int gold = PlayerData.instance.gold;
        screen = Player.Do("tap Canvas/MainPanel/Special1001; wait 0.1; screen; tap Global/Window/Common/OK; wait 0.5");
        Assert.Contains("Common/Text: " + Language.instance.GetText(48), screen);
        Assert.Equal(gold + 50, PlayerData.instance.gold);
        // Accepting loads special group 1001 into the Coast_Noon scene with a bike spawned.
        Assert.Equal(1001, LevelManager.instance.curLevel.group);
        Assert.Equal("Coast_Noon", SceneManager.GetActiveScene().name);
        Assert.NotNull(BikeControlEx.instance);
    }

    [Fact]
    public void SettingsSwitchSoundMusicAndControls()
    {
        string data = Player.Start();
        Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Settings; wait 0.1");
        // Sound and music both start on, so one tap each turns them OFF, and the music source
        // stops.
        string screen = Player.Do("tap Global/Window/Setting/Main/Sound; tap Global/Window/Setting/Main/Music; screen");
        Assert.Contains("SoundState: OFF", screen);
        Assert.Contains("MusicState: OFF", screen);
        Assert.False(MusicManager.instance.music.isPlaying);
        // Touch mode is chosen on the operation sub-page and confirmed with OK before the settings
        // window closes.
        Player.Do("tap Global/Window/Setting/Main/Operation; wait 0.1; tap Global/Window/Setting/Operation/Touch; tap Global/Window/Setting/Operation/OK; tap Global/Window/Setting/Close");
        Player.Ride("Canvas/MainPanel/LevelGroup/Level1");
        // Traffic is switched off so no vehicle can push the bike while its x position is
        // measured.
        VehicleSpawner.instance.gameObject.SetActive(false);
        // In touch mode tilt must not steer: after 1 s on gas the bike is still at its start x of
        // 1.5.
        Player.Do("tilt 1; press Canvas(Clone)/OperationControl/Gas; wait 1");
        Assert.Equal(1.5f, BikeControlEx.instance.posX, 2);
        // The Left button steers instead, taking x below 1.4.
        Player.Do("press Canvas(Clone)/OperationControl/Left; wait 0.5; release Canvas(Clone)/OperationControl/Left");
        Assert.True(BikeControlEx.instance.posX < 1.4f);

        // Relaunching on the same data shows that the OFF states for sound and music were saved.
        Player.Start(data);
        screen = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Settings; wait 0.1; screen");
        Assert.Contains("SoundState: OFF", screen);
        Assert.Contains("MusicState: OFF", screen);
        Player.Do("tap Global/Window/Setting/Close");
        Player.Ride("Canvas/MainPanel/LevelGroup/Level1");
        VehicleSpawner.instance.gameObject.SetActive(false);
        // After the relaunch the bike steers by tilt again: tilt 1 pushes x past 1.6 even with
        // Left held.
        Player.Do("press Canvas(Clone)/OperationControl/Gas; press Canvas(Clone)/OperationControl/Left; tilt 1; wait 0.5");
        Assert.True(BikeControlEx.instance.posX > 1.6f);

        // Opening the settings shows the control type already set, and keeps it.
        Player.Start();
        // BUTTONS is set directly on the static; the operation page shows this type as the Touch
        // toggle.
        GameStateManager.controllerType = ControllerType.BUTTONS;
        screen = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Settings; wait 0.1; tap Global/Window/Setting/Main/Operation; wait 0.1; screen");
        Assert.Contains("toggle Global/Window/Setting/Operation/Touch on", screen);
        Assert.Equal(ControllerType.BUTTONS, GameStateManager.controllerType);
    }

    [Fact]
    public void DailyPrizeTakesTodaysGoldOnce()
    {
        Player.Start();
        int gold = PlayerData.instance.gold;
        // Only day 1 can be taken on a fresh save, so tapping Day2's Take pays nothing and marks
        // nothing as taken.
        string screen = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Daily; wait 0.1; tap Canvas/DailyPanel/Items/Day2/Take; screen");
        Assert.Contains("Day1/Header: Day 1", screen);
        Assert.DoesNotContain("Taken", screen);
        Assert.Equal(gold, PlayerData.instance.gold);
        // Taking day 1 pays dailyPrizeList[0].gold and closes the panel.
        Player.Do("tap Canvas/DailyPanel/Items/Day1/Take; wait 0.1");
        Assert.Equal(gold + DailyPrizeManager.instance.dailyPrizeList[0].gold, PlayerData.instance.gold);
        Assert.False(GameObject.Find("Canvas/DailyPanel").activeSelf);
        // Reopening the panel shows day 1 as TAKEN, and day 2's button stays non-interactable.
        screen = Player.Do("tap Canvas/MainPanel/Daily; wait 0.1; screen");
        Assert.Contains("Day1/Taken: TAKEN", screen);
        Assert.False(GameObject.Find("Canvas/DailyPanel/Items/Day2/Take").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AdsPayVideosAndTheExitWindowQuits()
    {
        Player.Start();
        int gold = PlayerData.instance.gold;
        // FreeGold opens a text-59 window, and its OK grants 50 gold.
        string screen = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/FreeGold; wait 0.1; screen; tap Global/Window/FreeGolds/OK");
        Assert.Contains("FreeGolds/Text: " + Language.instance.GetText(59), screen);
        Assert.Equal(gold + 50, PlayerData.instance.gold);
        ((QiXunAd)AdManager.instance.curAd).videoAvailable = false;
        // Once videos are reported unavailable, the FreeGold button is non-interactable after 3.5
        // s.
        Player.Do("wait 3.5");
        Assert.False(GameObject.Find("Canvas/MainPanel/FreeGold").GetComponent<Button>().interactable);
        // Escape opens the exit window with text 58; quitting waits for its OK.
        screen = Player.Do("key Escape; wait 0.1; screen");
        Assert.Contains("Exit/Text: " + Language.instance.GetText(58), screen);
        Assert.False(Engine.quit);
        // OK prints a main-page interstitial with key 1, and only then is Engine.quit set.
        Assert.Contains("interstitial main 1", Player.Do("tap Global/Window/Exit/OK"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ProgressIsKeptAcrossARestart()
    {
        string data = Player.Start();
        // Key A on the start screen unlocks group 2, and key A in the garage brings gold to 1010;
        // vehicle 2 is then bought and put into use.
        Player.Do("key A; wait 0.1; tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Garage; wait 0.5; key A; wait 0.1; tap Canvas/Next; tap Canvas/Buy; tap Canvas/Use; tap Canvas/Back; wait 0.5");
        Player.Start(data);
        string screen = Player.Do("tap Canvas/StartLabel; wait 0.1; screen");
        Assert.DoesNotContain("Level2/Icon_Lock", screen);
        // The garage button's image reads [Vehicle1] once vehicle 2 is in use.
        Assert.Contains("Canvas/MainPanel/Garage: [Vehicle1]", screen);
        Assert.NotNull(PlayerData.instance.GetBoughtVehicle(2));
        // Gold was 1010 before the purchase, so exactly one price of vehicle 2 was saved as spent.
        Assert.Equal(1010 - VehicleManager.instance.GetVehicleInfo(2).price, PlayerData.instance.gold);
    }

    [Fact]
    public void DeveloperKeysUnlockAndAddGoldButClearNoPrefs()
    {
        Player.Start();
        // Key A on the start screen unlocks level group 2.
        Player.Do("key A; wait 0.1");
        Assert.True(PlayerData.instance.IsUnlock(2));
        Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Garage; wait 0.5; key A; wait 0.1");
        // In the garage the same key leaves gold at 1010 on a fresh save.
        Assert.Equal(1010, PlayerData.instance.gold);
        // Clearing all prefs is for debug builds only.
        Player.Do("key D; wait 0.1");
        // GOLD_KEY is still present after D in the garage.
        Assert.True(PlayerPrefs.HasKey(PlayerData.GOLD_KEY));
        // Key A on the daily panel does not remove the saved prefs either.
        Player.Do("tap Canvas/Back; wait 0.5; tap Canvas/MainPanel/Daily; wait 0.1; key A; wait 0.1");
        Assert.True(PlayerPrefs.HasKey(PlayerData.GOLD_KEY));
    }

    [Fact]
    public void UIPiecesBlinkAnimateTintAndSound()
    {
        Player.Start();
        Text label = GameObject.Find("Canvas/StartLabel/Label").GetComponent<Text>();
        Material shine = GameObject.Find("Canvas/Shine").GetComponent<Image>().material;
        // After 0.1 s the blinking label is in its hidden phase.
        Player.Do("wait 0.1");
        Assert.False(label.enabled);
        Player.Do("wait 1");
        // After 1.1 s the shine material's texture offset has scrolled to (0, 0.25).
        Assert.Equal(new Vector2(0, 0.25f), shine.GetTextureOffset("_MainTex"));
        Assert.True(GameObject.Find("Canvas/TestMusic").GetComponent<AudioSource>().isPlaying);
        AudioSource click = GameObject.Find("Canvas/ClickSound").GetComponent<AudioSource>();
        Assert.False(click.isPlaying);
        Player.Do("tap Canvas/StartLabel");
        // The click sound starts on the tap itself, with no wait in between.
        Assert.True(click.isPlaying);

        var vh = new VertexHelper();
        // Three white vertices at y 10, 0 and 5: after the Gradient runs, the top one keeps red
        // 255 and the bottom one gets red 0.
        vh.AddUIVertexTriangleStream(new System.Collections.Generic.List<UIVertex> {
            new UIVertex { position = new Vector3(0, 10, 0), color = Color.white },
            new UIVertex { position = new Vector3(0, 0, 0), color = Color.white },
            new UIVertex { position = new Vector3(0, 5, 0), color = Color.white } });
        GameObject.Find("Canvas/Title").GetComponent<Gradient>().ModifyMesh(vh);
        var verts = new System.Collections.Generic.List<UIVertex>();
        vh.GetUIVertexStream(verts);
        Assert.Equal(255, verts[0].color.r);
        Assert.Equal(0, verts[1].color.r);
    }

    [Fact]
    public void RidingFollowsPedalsTiltAndTheVehicle()
    {
        Player.Start();
        Player.Ride("Canvas/MainPanel/LevelGroup/Level1");
        VehicleSpawner.instance.gameObject.SetActive(false);
        BikeControlEx bike = BikeControlEx.instance;
        // After 14 s of gas the speed sits at its cap of attr[0] / 3, for example 150 / 3 = 50 for
        // the starting vehicle.
        Player.Do("press Canvas(Clone)/OperationControl/Gas; wait 14");
        Assert.Equal(PlayerData.instance.curVehicle.attr[0] / 3f, bike.moveSpeed, 3);
        // At top speed the camera widens past 69 degrees, stays within 5 of the bike in z, and the
        // high engine loop is near full volume.
        Assert.True(Camera.main.fieldOfView > 69);
        Assert.InRange(Camera.main.transform.position.z - bike.posZ, -5f, 5f);
        Assert.True(SoundManger.instance.highEngine.volume > 0.9f);
        // Braking for 4 s reaches the floor speed of 5.
        Player.Do("release Canvas(Clone)/OperationControl/Gas; press Canvas(Clone)/OperationControl/Brake; wait 4");
        Assert.Equal(5, bike.moveSpeed);
        Assert.False(SoundManger.instance.countDownSound.isPlaying);
        // Setting the remaining time to 10.5 s and then waiting 0.6 s crosses the 10 s mark, which
        // starts the countdown sound.
        LevelManager.instance.time = 10.5f;
        Player.Do("wait 0.6");
        Assert.True(SoundManger.instance.countDownSound.isPlaying);
    }

    [Fact]
    public void TheWorldStreamsAlongTheRoad()
    {
        Player.Start();
        Player.Ride("Canvas/MainPanel/LevelGroup/Level1");
        VehicleSpawner.instance.gameObject.SetActive(false);
        // 23 s of gas carries the bike past z 750.
        Player.Do("press Canvas(Clone)/OperationControl/Gas; wait 23");
        float z = BikeControlEx.instance.posZ;
        Assert.True(z > 750);
        Transform road = GameObject.Find("RoadSpawner").transform;
        int pieces = 0;
        // Every active road piece must lie between 40 behind and 300 ahead of the bike, and their
        // count equals ROAD_NODE_COUNT, so the road keeps a fixed size.
        foreach (Transform t in road) {
            if (t.name == "Ground" && t.gameObject.activeSelf) {
                pieces++;
                Assert.InRange(t.position.z, z - 40, z + 300);
            }
        }
        Assert.Equal(RoadSpawner.ROAD_NODE_COUNT, pieces);
        Assert.NotNull(road.Find("Flag(Clone)"));
        // The finish flag for Level1's 1 km goal stands at z 995.
        Assert.Equal(995, road.Find("Flag(Clone)").position.z);
        Transform bridges = GameObject.Find("RepeatSpawner").transform;
        Assert.True(bridges.childCount > 0);
        // Terrain chunks are 486 long; none may end more than 5 behind the bike, and each holds
        // trees.
        foreach (Transform t in GameObject.Find("TerrainSpawner").transform) {
            Assert.True(t.position.z + 486 + 5 >= z);
            Assert.True(t.Find("Trees").childCount > 0);
        }
    }

    [Fact]
    public void GarageBuysChoosesAndUpgrades()
    {
        Player.Start();
        // The starting vehicle is in use, with speed 150 of 240.
        string screen = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Garage; wait 0.5; screen");
        Assert.Contains("Canvas/InUse: In use", screen);
        Assert.Contains("Attr0/Value: <color=#FEB201FF>150</color>/240", screen);
        // Only one of the two LevelUp taps takes effect: speed goes from 150 to 160, and gold ends
        // at 910, which is 1010 after key A minus 100.
        screen = Player.Do("tap Canvas/Attr0/LevelUp; key A; wait 0.1; tap Canvas/Attr0/LevelUp; wait 0.1; screen");
        Assert.Contains("Attr0/Value: <color=#FEB201FF>160</color>/240", screen);
        Assert.Equal(910, PlayerData.instance.gold);
        Assert.Equal(160, (int)PlayerData.instance.GetBoughtVehicle(1).attr[0]);
        // Use before buying and a second Buy change nothing, so the price is paid once; the final
        // Use selects vehicle 2.
        screen = Player.Do("tap Canvas/Next; wait 0.1; tap Canvas/Use; tap Canvas/Buy; tap Canvas/Buy; tap Canvas/Use; wait 0.1; screen");
        Assert.Equal(910 - VehicleManager.instance.GetVehicleInfo(2).price, PlayerData.instance.gold);
        Assert.Contains("Canvas/InUse: In use", screen);
        screen = Player.Do("tap Canvas/Back; wait 0.5; screen");
        Assert.Contains("Canvas/MainPanel/Garage: [Vehicle1]", screen);
        // Level1 now spawns motor2, whose max speed is vehicle 2's level-1 speed attribute divided
        // by 3.
        Player.Do("tap Canvas/MainPanel/LevelGroup/Level1; wait 0.5");
        Assert.Equal("motor2(Clone)", BikeControlEx.instance.name);
        Assert.Equal(VehicleManager.instance.GetVehicleInfo(2).GetAttr(0, 1) / 3f, BikeControlEx.instance.maxSpeed, 3);
    }

    [Fact]
    public void GarageUpgradesStopAtTheTopLevel()
    {
        Player.Start();
        PlayerData.instance.gold = 100000;
        // Nine LevelUp taps with ample gold take attribute 1 from level 1 to its top value.
        string screen = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Garage; wait 0.5; " + string.Join("; ", System.Linq.Enumerable.Repeat("tap Canvas/Attr1/LevelUp", 9)) + "; wait 0.1; screen");
        int top = VehicleManager.instance.GetVehicleInfo(1).topAttr[1];
        Assert.Contains("Attr1/Value: <color=#FEB201FF>" + top + "</color>/" + top, screen);
        Assert.Contains("Canvas/Attr1/Max: MAX", screen);
        int gold = PlayerData.instance.gold;
        // Level 10 is the cap: one more tap charges nothing, and the level stays 10.
        Player.Do("tap Canvas/Attr1/LevelUp");
        Assert.Equal(gold, PlayerData.instance.gold);
        Assert.Equal(10, (int)PlayerData.instance.curVehicle.attrLevel[1]);
    }
}
