using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void StartShowsTheStartScreenThenTheMenuAndBack()
    {
        string data = Player.Start();
        string screen = Player.Do("wait 0.2; screen");
        Assert.Contains("Canvas/StartLabel/Label: TAP TO START", screen);
        Assert.NotNull(GameObject.Find("Global"));
        Assert.Contains("firstStartTime", System.IO.File.ReadAllText(data + "/prefs.txt"));
        screen = Player.Do("tap Canvas/StartLabel; wait 0.1; screen");
        Assert.Contains("Canvas/MainPanel/LevelGroup/Level1/Text_Name: 1", screen);
        Assert.DoesNotContain("TAP TO START", screen);
        screen = Player.Do("tap Canvas/MainPanel/Back; wait 0.1; screen");
        Assert.Contains("TAP TO START", screen);
        Assert.DoesNotContain("Level1", screen);
    }

    [Fact]
    public void LevelStartCountsDownThenRuns()
    {
        Player.Start();
        string output = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/LevelGroup/Level1; wait 0.5; screen");
        Assert.Contains("Global/Window/NewBie_UI/Text", output);
        output = Player.Do("tap Global/Window/NewBie_UI/Close; wait 0.1; screen; wait 1; screen; wait 1; screen; wait 1; screen");
        Assert.Contains("CountDown: [CountDown3]", output);
        Assert.Contains("CountDown: [CountDown0] green", output);
        Assert.Equal(GameState.Finished, GameStateManager.state);
        output = Player.Do("wait 1.5; press Canvas(Clone)/OperationControl/Gas; wait 3; screen");
        Assert.Equal(GameState.Running, GameStateManager.state);
        Assert.Contains("QuestTip: Ride 1 km within 60 seconds", output);
        Assert.Contains("RemainTime: 00:5", output);
        Assert.True(BikeControlEx.instance.posZ > 10);
    }
}
