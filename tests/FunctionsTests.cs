/*
 * Unit checks of the Functions helpers and of localized text lookup, each pairing an input with
 * the exact output or validity expected.
 */
using System;
using Xunit;

public class FunctionsTests
{
    [Fact]
    public void DateTimeToUnixGivesWholeSeconds()
    {
        Assert.Equal(86400, Functions.DateTimeToUnix(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc)));
        // One second past the day mark must give a different value, so the conversion counts
        // single seconds.
        Assert.NotEqual(86400, Functions.DateTimeToUnix(new DateTime(1970, 1, 2, 0, 0, 1, DateTimeKind.Utc)));
    }

    [Fact]
    public void GetVersionListSplitsTheParts()
    {
        Assert.Equal(new[] { 1, 2, 3 }, Functions.GetVersionList("1.2.3"));
        // The parts come from the dots, so "1.23" gives two parts, not three.
        Assert.NotEqual(new[] { 1, 2, 3 }, Functions.GetVersionList("1.23"));
    }

    [Theory]
    [InlineData("13912345678", true)]
    [InlineData("19912345678", true)]
    [InlineData("12912345678", false)]
    [InlineData("1391234567", false)]
    [InlineData("139123456789", false)]
    [InlineData("1391234567a", false)]
    public void IsMobilePhone(string number, bool valid) { Assert.Equal(valid, Functions.IsMobilePhone(number)); }

    [Theory]
    [InlineData("张三", true)]
    [InlineData("", false)]
    [InlineData("张3", false)]
    [InlineData("Zhang", false)]
    public void IsChineseString(string text, bool valid) { Assert.Equal(valid, Functions.IsChineseString(text)); }

    [Theory]
    [InlineData("11010519491231002X", true)]
    [InlineData("11010519491231002x", true)]
    [InlineData("110105194912310021", false)]
    [InlineData("110105194913310028", false)]
    [InlineData("1101051949123100", false)]
    public void CheckIDCard18(string id, bool valid) { Assert.Equal(valid, Functions.CheckIDCard18(id)); }

    [Fact]
    public void LabelsSplitOnCommasAndOptionsOnBars()
    {
        Assert.Equal(new[] { "答题", "益智" }, Functions.StringToStrList("答题,益智"));
        Assert.Equal(new[] { "1,2", "3" }, Functions.StringToListContent("1,2|3"));
    }

    [Theory]
    [InlineData(45, "45秒")]
    [InlineData(330, "5分30秒")]
    [InlineData(3605, "1小时0分5秒")]
    public void TimeConversionLeavesOutLeadingZeroUnits(int seconds, string text) { Assert.Equal(text, Functions.TimeConversion(seconds)); }

    [Fact]
    public void HtmlDecodeAndOrderResult()
    {
        Assert.Equal("a&b=\"c\"", Functions.GetHtmlDecode("a&amp;b=&quot;c&quot;"));
        Assert.Equal("{\"a\":{\"b\":1}}", Functions.GetOrderResult("resultStatus={9000};memo={};result={{\"a\":{\"b\":1}}}"));
        // A status other than 9000 with no result section yields an empty string.
        Assert.Equal("", Functions.GetOrderResult("resultStatus={6001};memo={cancelled}"));
    }

    [Fact]
    public void LocalTextFollowsTheLanguage()
    {
        using (new App())
        {
            Assert.Equal("登录成功！", Internationalization.QueryLocalText(2));
            PlayerPrefsManager.Language = 1;
            Assert.Equal("Signed in!", Internationalization.QueryLocalText(2));
            // An unknown text id gives an empty string instead of failing.
            Assert.Equal("", Internationalization.QueryLocalText(99));
        }
    }
}
