using UnityEngine;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void TextsComeByIdFromTheShippedTable()
    {
        Assert.Equal("TAP TO START", Language.instance.GetText(1));
        Assert.Contains("{0}", Language.instance.GetText(42));
        Assert.Equal(string.Empty, Language.instance.GetText(-1));
    }
}
