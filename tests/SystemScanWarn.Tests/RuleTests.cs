/*
 * Tests two rules the add-on uses: the date-time pattern chosen for a language, and the mapping of
 * scan results to warn keys.
 */
using Xunit;

// The add-on's agents are process-wide, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    /// <summary>
    /// Case is ignored ("EN", "zh-TW"), but the whole text must match: "en-us" does not get the
    /// "en" pattern and falls back to "g".
    /// </summary>
    [Theory]
    [InlineData("de", "d.M.yyyy HH:mm")]
    [InlineData("EN", "M/d/yyyy h:mm tt")]
    [InlineData("es", "d/M/yyyy H:mm")]
    [InlineData("ja", "yyyy/MM/dd HH:mm")]
    [InlineData("nl", "d-M-yyyy HH:mm")]
    [InlineData("fr", "d/M/yyyy HH:mm")]
    [InlineData("it", "d/M/yyyy HH:mm")]
    [InlineData("pt", "d/M/yyyy HH:mm")]
    [InlineData("zh-cn", "yyyy/M/d HH:mm")]
    [InlineData("zh-TW", "yyyy/M/d HH:mm")]
    [InlineData("en-us", "g")]
    public void DateTimeFormat_FollowsTheLanguage(string language, string format)
    {
        Assert.Equal(format, TestInterfaces.getDateTimeFormat(language));
    }

    [Fact]
    public void DefaultHelper_MapsEveryWarnKeyAndNothingElse()
    {
        TestInterfaces.IHelper helper = new TestInterfaces.DefaultHelper();
        // Pins the count of warn keys at 29.
        Assert.Equal(29, SystemScanWarn.warnKeys.Length);
        foreach (string key in SystemScanWarn.warnKeys)
            Assert.Equal(key.Replace(" ", ""), helper.MapKeyToConstant("  " + key.ToLowerInvariant() + " ").Value);
        // Results that are not warn keys give null, which is None.
        Assert.Null(helper.MapKeyToConstant("passed"));
        Assert.Null(helper.MapKeyToConstant("no dialtone"));
    }
}
