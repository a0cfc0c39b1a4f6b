/*
 * Checks single game rules directly on fresh singletons. Interstitial spacing uses a counting ad
 * object. Other tests cover sub-level data and group pages, daily prize states and streaks, save
 * and reload by clearing the PlayerData singleton, pedal speeds and border crashes, and road and
 * terrain recycling. The rest cover weighted random picks, gradient shading and the energy bar.
 * Each test starts a fresh game so state from earlier tests cannot leak in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Counts the interstitials shown and fires the close callback at once, so one call updates
    /// both counts; it never reports a video.
    /// </summary>
    class CountingAd : IAd
    {
        public int shown;
        public void Init() { }
        public void HideBanner() { }
        public bool HasInterstitial(string p) => true;
        public void ShowInterstitial(string p, int t, int v) { shown++; AdManager.instance.InvokeIntersectCallback(v); }
        public bool HasVideo() => false;
        public void ShowVideo(int v) { }
        public void HideNative() { }
    }

    [Fact]
    public void InterstitialSpacing()
    {
        Player.Start();
        var ad = new CountingAd();
        AdManager am = AdManager.instance;
        am.curAd = ad;
        // Init runs at time 0, so later times also count from Init.
        Time.time = 0;
        am.Init();
        int closed = 0;
        void Show(float t, int key) { Time.time = t; am.ShowInterstitial(AlneNorAd.PAGE_MAIN, key, v => closed++); }
        int P = AdManager.INTERSECT_CUSTOM_PAUSE, E = AdManager.INTERSECT_CUSTOM_ENDLEVEL;
        // The first pause ad at t=1 shows; closed counts every request, including the skipped
        // ones.
        Show(1, P);
        Assert.Equal((1, 1), (ad.shown, closed));
        // 50 s after the last shown ad is too soon, so this one is skipped.
        Show(50, P);
        Show(91, P); // exactly 90 s: still too soon
        Assert.Equal((1, 3), (ad.shown, closed));
        Show(92, P);
        // At 92, 91 s after the ad at 1, it shows.
        Assert.Equal((2, 4), (ad.shown, closed));
        Show(92, E); // its own key, seeded too
        // At 92 the ending key is 92 s past its seed and shows; at 93 it is skipped.
        Show(93, E);
        Assert.Equal((3, 6), (ad.shown, closed));
        Show(93, AdManager.INTERSECT_CUSTOM_STARTLEVEL);
        Show(93, AdManager.INTERSECT_CUSTOM_STARTLEVEL);
        Show(94, AdManager.INTERSECT_CUSTOM_FIRST);
        // The start-level and first keys are not spaced out: all three calls show.
        Assert.Equal((6, 9), (ad.shown, closed));
        // past 4 minutes since Init the gap is 120 s
        Show(250, P);
        // 250 is 158 s after the last pause ad at 92, so it shows under the 120 s gap.
        Assert.Equal(7, ad.shown);
        Show(365, P);
        // 365 is only 115 s after 250, so it is skipped.
        Assert.Equal(7, ad.shown);
        Show(371, P);
        // 371 is 121 s after 250, so it shows.
        Assert.Equal((8, 12), (ad.shown, closed));
    }

    [Fact]
    public void SubLevelInfoAndGroupPages()
    {
        Player.Start();
        LevelManager lm = LevelManager.instance;
        var stages = new List<float> { 9 };
        // Level 3's group is 3000 long with 3 sub-levels at fractions 800/3000, 0.6 and 1; the
        // list is cleared first, so the 9 is gone.
        Assert.Equal(3000, lm.GetSubLevelInfo(3, stages, out int n));
        Assert.Equal(3, n);
        Assert.Equal(new[] { 800 / 3000f, 0.6f, 1f }, stages.ToArray());
        // Level 7 is in a two-stage group of the same length, at 0.5 and 1.
        Assert.Equal(3000, lm.GetSubLevelInfo(7, stages, out n));
        Assert.Equal(new[] { 0.5f, 1f }, stages.ToArray());
        // An unknown id gives 0, with n at 0 and the list left empty.
        Assert.Equal(0, lm.GetSubLevelInfo(99, stages, out n));
        Assert.Equal(0, n);
        Assert.Empty(stages);

        var xml = XDocument.Load(AppContext.BaseDirectory + "Resources/Cfg/CommonLevel.xml").Root.Elements();
        // the first id of each group 1..10, in file order
        var expected = Enumerable.Range(1, 10).SelectMany(g => xml.Where(e => (int)e.Element("group") == g).Take(1)).Select(e => (int)e.Element("id"));
        Assert.Equal(expected, lm.GetGroupLevels(0).Select(l => l.id));
        // Group 1000 lists the special levels 1001 and 1002; group 10 lists nothing.
        Assert.Equal(new[] { 1001, 1002 }, lm.GetGroupLevels(1000).Select(l => l.id));
        Assert.Empty(lm.GetGroupLevels(10));
    }

    [Fact]
    public void DailyPrizeStates()
    {
        Player.Start();
        DailyPrizeManager dm = DailyPrizeManager.instance;
        Assert.Equal(0, PlayerData.instance.continueStartDay);
        // With streak 0, day 1 gives 1 and day 2 gives 2, and haveDailyPrize starts at 1.
        Assert.Equal(1, dm.CanTakeDailyPrize(1));
        Assert.Equal(2, dm.CanTakeDailyPrize(2));
        Assert.Equal(1, dm.haveDailyPrize);
        dm.TakeDailyPrize(1);
        // Taking day 1 turns it to 0 and haveDailyPrize to 2.
        Assert.Equal(0, dm.CanTakeDailyPrize(1));
        Assert.Equal(2, dm.haveDailyPrize);
        PlayerData.instance.continueStartDay = 1;
        // Streak 1 makes day 2 give 1, and haveDailyPrize is back to 1; once every item is taken
        // it is 0.
        Assert.Equal(1, dm.CanTakeDailyPrize(2));
        Assert.Equal(1, dm.haveDailyPrize);
        foreach (DailyPrizeItem item in dm.dailyPrizeList) dm.TakeDailyPrize(item.id);
        Assert.Equal(0, dm.haveDailyPrize);
    }

    static PlayerData Reload()
    {
        // Clearing the private singleton makes the next instance access load again from the saved
        // prefs.
        typeof(PlayerData).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        return PlayerData.instance;
    }

    [Fact]
    public void SaveLoadRoundTrip()
    {
        Player.Start();
        PlayerData pd = PlayerData.instance;
        // Unlocking 3, then 5, then 3 again must save groups 1, 3 and 5 with 5 as current, and
        // leave 2 locked.
        pd.UnlockLevel(3);
        pd.UnlockLevel(5);
        pd.UnlockLevel(3);
        VehicleInfo v2 = pd.Buy(VehicleManager.instance.GetVehicleInfo(2));
        // Buying a vehicle already owned returns null.
        Assert.Null(pd.Buy(VehicleManager.instance.GetVehicleInfo(2)));
        v2.attr[1] = 77;
        v2.attrLevel[1] = 4;
        pd.Save();
        pd = Reload();
        Assert.True(pd.IsUnlock(1) && pd.IsUnlock(3) && pd.IsUnlock(5));
        Assert.False(pd.IsUnlock(2));
        Assert.Equal(5, pd.curUnlockLevelGroup);
        Assert.Equal(150, (int)pd.GetBoughtVehicle(1).attr[0]);
        VehicleInfo v = pd.GetBoughtVehicle(2);
        // Vehicle 2 reloads with its own speed 171 and third attribute 37, plus the edited 77 at
        // level 4.
        Assert.Equal(new[] { 171, 77, 37 }, v.attr.Select(a => (int)a));
        Assert.Equal(new[] { 1, 4, 1 }, v.attrLevel.Select(a => (int)a));
        Assert.Null(pd.GetBoughtVehicle(3));
    }

    [Fact]
    public void DailyStreak()
    {
        Player.Start();
        PlayerData pd = PlayerData.instance;
        // Stores the last start as a FILETIME held in a float, the given number of hours ago.
        void LastStart(double hoursAgo) => PlayerPrefs.SetFloat(PlayerData.LAST_START_TIME_KEY, DateTime.UtcNow.AddHours(-hoursAgo).ToFileTimeUtc());
        pd.continueStartDay = 2;
        // Right after launch the streak stays at 2.
        pd.CalcContinueStartDay();
        Assert.Equal(2, pd.continueStartDay);
        LastStart(20);
        // 20 hours ago leaves it at 2, while 27 hours ago raises it to 3 and sets lastPlayDay to
        // now.
        pd.CalcContinueStartDay();
        Assert.Equal(2, pd.continueStartDay);
        LastStart(27);
        pd.CalcContinueStartDay();
        Assert.Equal(3, pd.continueStartDay);
        Assert.True((DateTime.UtcNow - pd.lastPlayDay).TotalHours < 1);
        // A second call without a new last start keeps 3.
        pd.CalcContinueStartDay();
        Assert.Equal(3, pd.continueStartDay);
        LastStart(51);
        // 51 hours ago is too long a gap, and the streak resets to 0.
        pd.CalcContinueStartDay();
        Assert.Equal(0, pd.continueStartDay);
    }

    static BikeControlEx Riding()
    {
        Player.Start();
        Player.Ride("Canvas/MainPanel/LevelGroup/Level1");
        VehicleSpawner.instance.gameObject.SetActive(false);
        Assert.Equal(GameState.Running, GameStateManager.state);
        return BikeControlEx.instance;
    }

    static void Pedal(string how, string name) { Player.Do(how + " Canvas(Clone)/OperationControl/" + name); }

    static void Place(BikeControlEx b, float x, float z) { b.transform.position = new Vector3(x, b.transform.position.y, z); }

    [Fact]
    public void PedalsSetSpeed()
    {
        BikeControlEx b = Riding();
        // The starting vehicle's speed attribute 150 / 3 gives a max speed of 50.
        Assert.Equal(150 / 3f, b.maxSpeed);
        Pedal("press", "Gas");
        float After(float speed, float s) { b.moveSpeed = speed; Player.Do("wait " + s); return b.moveSpeed; }
        // Gas adds about 4 per second (10 to 14), and from 49 it stops at the 50 cap.
        Assert.InRange(After(10, 1), 13.9f, 14.1f);
        Assert.Equal(b.maxSpeed, After(49, 1));
        Pedal("release", "Gas");
        Pedal("press", "Brake");
        // Braking removes about 12 per second (30 to 18), and within 2 more seconds it reaches the
        // floor of 5.
        Assert.InRange(After(30, 1), 17.9f, 18.1f);
        Assert.Equal(5f, After(b.moveSpeed, 2));
        Pedal("release", "Brake");
        // Coasting removes about 2 per second (20 to 18), and 5.5 stops at the floor of 5.
        Assert.InRange(After(20, 1), 17.9f, 18.1f);
        Assert.Equal(5f, After(5.5f, 1));
    }

    [Fact]
    public void BorderClampsSlowAndCrashesFast()
    {
        BikeControlEx b = Riding();
        // At speed 10, touching either border clamps x between 7.2 and the terrain border without
        // a crash.
        b.moveSpeed = 10;
        Place(b, 8, b.posZ);
        Player.Do("wait 0.1");
        Assert.InRange(b.posX, 7.2f, GlobalConfig.RIGHT_BORDER_TERRAIN);
        Place(b, -8, b.posZ);
        Player.Do("wait 0.1");
        Assert.InRange(b.posX, GlobalConfig.LEFT_BORDER_TERRAIN, -7.2f);
        Assert.Equal(GameState.Running, GameStateManager.state);
        Assert.False(b.crash);
        // At speed 40 the same contact crashes and sets the state to Finished.
        b.moveSpeed = 40;
        Place(b, 8, b.posZ);
        Player.Do("wait 0.1");
        Assert.Equal(GameState.Finished, GameStateManager.state);
        Assert.True(b.crash);
    }

    static List<float> Pieces(string spawner, string name)
    {
        Transform t = GameObject.Find(spawner).transform;
        // Returns the sorted local z of the active children with the given name.
        return Enumerable.Range(0, t.childCount).Select(t.GetChild)
            .Where(c => c.name == name && c.gameObject.activeSelf).Select(c => c.localPosition.z).OrderBy(z => z).ToList();
    }

    [Fact]
    public void RoadAndTerrainRecycle()
    {
        BikeControlEx b = Riding();
        // At z 90 the road holds 15 pieces from 80 to 360 in steps of 20, and the terrain chunks
        // start at 0 and 486.
        Place(b, 1.5f, 90);
        Player.Do("wait 0.1");
        Assert.Equal(Enumerable.Range(4, 15).Select(i => i * 20f), Pieces("RoadSpawner", "Ground"));
        Assert.Equal(new[] { 0f, 486f }, Pieces("TerrainSpawner", "Terrain"));
        // At 489 the terrain is unchanged, and the road is still 15 contiguous pieces starting
        // within 20 behind the bike.
        Place(b, 1.5f, 489);
        Player.Do("wait 0.1");
        Assert.Equal(new[] { 0f, 486f }, Pieces("TerrainSpawner", "Terrain"));
        List<float> road = Pieces("RoadSpawner", "Ground");
        Assert.Equal(Enumerable.Range(0, 15).Select(i => road[0] + i * 20), road);
        Assert.InRange(road[0], b.posZ - 20, b.posZ);
        // At 497 the first chunk has moved ahead to 972.
        Place(b, 1.5f, 497);
        Player.Do("wait 0.1");
        Assert.Equal(new[] { 486f, 972f }, Pieces("TerrainSpawner", "Terrain"));
    }

    [Fact]
    public void RandomIndexByProbFollowsWeights()
    {
        // An empty list gives -1. Weights 0, 2, 3 and 5 sum to 10, so indexes 1 to 3 come up about
        // 20%, 30% and 50%; index 0 never does.
        Assert.Equal(-1, RandomHelper.RandomIndexByProb(new List<int>()));
        UnityEngine.Random.InitState(7);
        var counts = new int[4];
        for (int i = 0; i < 10000; i++) counts[RandomHelper.RandomIndexByProb(new List<int> { 0, 2, 3, 5 })]++;
        Assert.Equal(0, counts[0]);
        Assert.InRange(counts[1], 1800, 2200);
        Assert.InRange(counts[2], 2700, 3300);
        Assert.InRange(counts[3], 4600, 5400);
        // With only one nonzero weight, index 1 is picked every time.
        for (int i = 0; i < 100; i++) Assert.Equal(1, RandomHelper.RandomIndexByProb(new List<int> { 0, 4, 0 }));
    }

    static List<UIVertex> Shade(Gradient g, params float[] ys)
    {
        // One triangle of white vertices in the given y order goes through ModifyMesh and is read
        // back.
        var vh = new VertexHelper();
        foreach (float y in ys) vh.AddVert(new UIVertex { position = new Vector3(0, y, 0), color = new Color32(255, 255, 255, 255) });
        vh.AddTriangle(0, 1, 2);
        g.ModifyMesh(vh);
        var list = new List<UIVertex>();
        vh.GetUIVertexStream(list);
        return list;
    }

    static string Rgb(Color32 c) { return c.r + "," + c.g + "," + c.b; }

    static void AssertShaded(params float[] ys)
    {
        var g = new GameObject("G").AddComponent<Gradient>();
        Dictionary<float, Color32> c = Shade(g, ys).ToDictionary(v => v.position.y, v => v.color);
        // The bottom y 0 turns black and the top y 10 stays white, with the middle near half red
        // and full alpha.
        Assert.Equal("0,0,0", Rgb(c[0]));
        Assert.Equal("255,255,255", Rgb(c[10]));
        Assert.InRange(c[5].r, 120, 135);
        Assert.Equal(255, c[5].a);
        // On an inactive object the mesh comes back unchanged and white.
        g.gameObject.SetActive(false);
        Assert.All(Shade(g, ys), v => Assert.Equal("255,255,255", Rgb(v.color)));
    }

    [Fact]
    public void GradientShadesBottomToTopInAnyVertexOrder()
    {
        Player.Start();
        // Two vertex orders give the same shading, so colour depends on y alone.
        AssertShaded(10, 0, 5);
        AssertShaded(0, 5, 10);
    }

    [Fact]
    public void EnergyBarShowsLevelAndValue()
    {
        Player.Start();
        var go = new GameObject("EnergyBar");
        // The object stays inactive until its fields are set, so the component's start-up code
        // runs with them in place.
        go.SetActive(false);
        var bar = new GameObject("Bar").transform;
        bar.SetParent(go.transform, false);
        for (int i = 0; i < 10; i++) new GameObject("Item" + i).AddComponent<Image>().transform.SetParent(bar, false);
        UIEnergyBar eb = go.AddComponent<UIEnergyBar>();
        eb.barTrans = bar;
        eb.txtDesc = new GameObject("Desc").AddComponent<Text>();
        eb.emptySprite = new Sprite("empty");
        eb.fullSprite = new Sprite("full");
        go.SetActive(true);
        Sprite[] Sprites() => Enumerable.Range(0, 10).Select(i => bar.GetChild(i).GetComponent<Image>().sprite).ToArray();
        // Show(3, 100, 200): 3 of 10 items are full, and the value is 100 + (200 − 100) × 3/10 =
        // 130 of 200.
        eb.Show(3, 100, 200);
        Assert.Equal("<color=#FEB201FF>130</color>/200", eb.txtDesc.text);
        Assert.Equal(Enumerable.Repeat(eb.fullSprite, 3).Concat(Enumerable.Repeat(eb.emptySprite, 7)), Sprites());
        // Show(12, 0, 7): every item is full, and the value is 0 + 7 × 12/10 = 8.4, shown as 8 of
        // 7.
        eb.Show(12, 0, 7);
        Assert.All(Sprites(), s => Assert.Same(eb.fullSprite, s));
        Assert.Equal("<color=#FEB201FF>8</color>/7", eb.txtDesc.text);
    }
}
