/*
 * Drives the game through scripted Player commands and xUnit assertions to check traffic rules.
 * The rules covered are coin pickup and overtake counting on level 4, overtakes judged per vehicle
 * by side distance, and collision outcomes on levels 1 and 5. Every test starts with Player.Start
 * and rides a level. Tests then teleport the bike by writing its position and speed, and let time
 * pass with wait commands before reading state.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TrafficTests
{
    /// <summary>
    /// Reads the private instance field _overTake of LevelManager.instance by reflection, since the
    /// count has no public accessor.
    /// </summary>
    static int overtakes { get { return (int)typeof(LevelManager).GetField("_overTake", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelManager.instance); } }

    /// <summary>
    /// Searched afresh on each access, so it reflects vehicles spawned or removed since the last
    /// read.
    /// </summary>
    static VehicleObject[] vehicles { get { return Object.FindObjectsOfType<VehicleObject>(); } }

    static void PlaceBike(float x, float z, float speed)
    {
        // Keeps the bike's current height and moves it only in x and z.
        BikeControlEx.instance.transform.position = new Vector3(x, BikeControlEx.instance.position.y, z);
        BikeControlEx.instance.moveSpeed = speed;
    }

    [Fact]
    public void CoinsAndOvertakesAreCountedOnTheWay()
    {
        Player.Start();
        PlayerData.instance.UnlockLevel(4);
        Player.Ride("Canvas/MainPanel/LevelGroup/Level4");
        Player.Do("wait 0.1");
        Assert.NotEmpty(vehicles);
        CoinObject coin = Object.FindObjectsOfType<CoinObject>().OrderBy(c => c.transform.position.z).First();
        // Starts 2 units short of the lowest-z coin at speed 5, so the half-second wait covers
        // about 2.5 units, just past the coin.
        PlaceBike(coin.transform.position.x, coin.transform.position.z - 2, 5);
        Player.Do("wait 0.5");
        Assert.Equal(1, LevelManager.instance.goldCollection);
        Assert.False(coin.gameObject.activeSelf);

        // Recentres the bike at x 0 with speed 20, then holds gas for 20 seconds, long enough to
        // pass several vehicles and reach settlement.
        PlaceBike(0, BikeControlEx.instance.posZ, 20);
        string screen = Player.Do("press Canvas(Clone)/OperationControl/Gas; wait 20; screen");
        Assert.True(overtakes >= 3);
        Assert.Contains("Settlement/Prize: +" + LevelManager.instance.curLevel.prize + " gold", screen);
        Assert.False(BikeControlEx.instance.crash);
    }

    [Fact]
    public void OvertakeCountsOncePerCloseVehicle()
    {
        Player.Start();
        PlayerData.instance.UnlockLevel(4);
        Player.Ride("Canvas/MainPanel/LevelGroup/Level4");
        Player.Do("wait 0.1");
        VehicleObject[] cars = vehicles.OrderBy(v => v.posZ).ToArray();
        // Passes 5 units to the side away from the car, too far to count.
        Pass(cars[0], cars[0].posX > 0 ? -5 : 5);
        Assert.Equal(0, overtakes);
        // Later passes of an already passed car, even close ones, leave the count unchanged.
        Pass(cars[0], cars[0].posX + cars[0].halfWidth + 0.8f);
        Assert.Equal(0, overtakes);
        Pass(cars[1], cars[1].posX + cars[1].halfWidth + 0.8f);
        Assert.Equal(1, overtakes);
        Pass(cars[1], cars[1].posX - cars[1].halfWidth - 0.8f);
        Assert.Equal(1, overtakes);
    }

    static void Pass(VehicleObject v, float x)
    {
        // Speed 0 keeps the bike still, so each wait shows the game one position behind the
        // vehicle and one OVERTAKE_VEC_DIST + 1 beyond it.
        PlaceBike(x, v.posZ - 1, 0);
        Player.Do("wait 0.1");
        PlaceBike(x, v.posZ + GlobalConfig.OVERTAKE_VEC_DIST + 1, 0);
        Player.Do("wait 0.1");
    }

    [Fact]
    public void SlowTouchesBumpFastOrOncomingOnesCrash()
    {
        Player.Start();
        Player.Ride("Canvas/MainPanel/LevelGroup/Level1");
        Player.Do("wait 0.1");
        Assert.All(vehicles, v => Assert.True(v.speed > 0));

        Player.Start();
        PlayerData.instance.UnlockLevel(5);
        Player.Ride("Canvas/MainPanel/LevelGroup/Level5");
        Player.Do("wait 0.1");
        Assert.Contains(vehicles, v => v.speed < 0);
        // On level 5, forward traffic has positive x and oncoming traffic has negative x.
        Assert.All(vehicles, v => Assert.True(v.speed > 0 == v.posX > 0));
        BikeControlEx bike = BikeControlEx.instance;
        VehicleObject ahead = vehicles.Where(v => v.speed > 0).OrderBy(v => v.posZ).First();
        PlaceBike(ahead.posX, ahead.posZ - ahead.length / 2 - 1.5f, 25);
        Player.Do("wait 0.3");
        Assert.False(bike.crash);
        // At speed 25 a touch only bumps the bike behind the car's rear, and the game keeps
        // running.
        Assert.True(bike.posZ < ahead.posZ - ahead.length / 2);
        Assert.Equal(GameState.Running, GameStateManager.state);

        VehicleObject oncoming = vehicles.Where(v => v.speed < 0).OrderBy(v => v.posZ).First();
        PlaceBike(oncoming.posX, oncoming.posZ - oncoming.length / 2 - 1.5f, 5);
        Player.Do("wait 0.3");
        Assert.True(bike.crash);
        Player.Do("tap Canvas(Clone)/HUD/Revive/Revive; wait 0.1");
        Assert.False(bike.crash);

        // Picks a forward car more than 20 units ahead of the revived bike, where speed 31 is fast
        // enough to crash.
        ahead = vehicles.Where(v => v.speed > 0 && v.posZ > bike.posZ + 20).OrderBy(v => v.posZ).First();
        PlaceBike(ahead.posX, ahead.posZ - ahead.length / 2 - 1.5f, 31);
        Player.Do("wait 0.3");
        Assert.True(bike.crash);
    }
}
