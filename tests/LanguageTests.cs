/*
 * Checks text lookup by id, where -1 gives an empty string, and that switching to CN relabels UI
 * drawn afterwards.
 */
using UnityEngine;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void TextsComeByIdFromTheShippedTable()
    {
        Player.Start();
        Assert.Equal("TAP TO START", Language.instance.GetText(1));
        Assert.Contains("{0}", Language.instance.GetText(42));
        Assert.Equal(string.Empty, Language.instance.GetText(-1));
    }

    [Fact]
    public void LabelsFollowTheChosenLanguage()
    {
        Player.Start();
        Assert.Contains("Canvas/StartLabel/Label: TAP TO START", Player.Do("wait 0.2; screen"));
        Language.instance.SetLanguage(LaunguageType.CN);
        // Going to the garage and back redraws the main panel, so its Back label comes out in CN.
        string screen = Player.Do("tap Canvas/StartLabel; wait 0.1; tap Canvas/MainPanel/Garage; wait 0.5; tap Canvas/Back; wait 0.5; screen");
        Assert.Contains("Canvas/MainPanel/Back/Label: 返回", screen);
        Assert.Equal("点击开始", Language.instance.GetText(1));
    }
}
