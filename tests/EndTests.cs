/*
 * Plays web game 2 or 3 past its time limit, then checks which end page each orientation shows and
 * where each of that page's three buttons leads.
 */
using Xunit;

public class EndTests
{
    static App Played(int item)
    {
        // Waiting 602 runs past the 600-second duration that the endgame request must report. Item
        // 2 expects GameID 2 and any other item expects GameID 3, so Played(3) checks for
        // GameID=3.
        App app = new App();
        GameServer.User user = app.StoredUser(true);
        app.Start().Do("click GameItem_Btn_Play#" + item, "wait 602");
        Assert.True(app.Requested("event=endgame&GameID=" + (item == 2 ? 2 : 3) + "&UserID=" + user.Id + "&Duration=600"));
        return app;
    }

    [Theory]
    [InlineData("click UIEnd_Continue", "UIStartVertical")]
    [InlineData("click UIEnd_Invite", "UIShare_Text_Coin \"100个玩币~\"")]
    [InlineData("click UIEnd_Relax", "UIMain")]
    public void PortraitGameEndsByTimeWithTheEndPage(string command, string shown)
    {
        using (App app = Played(2))
        {
            Assert.Contains("UIEnd_Hint", app.Screen);
            Assert.DoesNotContain("UIStartVertical", app.Screen);
            app.Do(command, "wait 1");
            Assert.DoesNotContain("UIEndVertical", app.Screen);
            Assert.Contains(shown, app.Screen);
        }
    }

    [Theory]
    [InlineData("click UIEndH_Continue", "UILoading")]
    [InlineData("click UIEndH_Invite", "UIShare_Text_Coin \"100个玩币~\"")]
    [InlineData("click UIEndH_Relax", "UIMain")]
    public void LandscapeGameEndsByTimeUprightWithTheEndPage(string command, string shown)
    {
        using (App app = Played(3))
        {
            Assert.Contains("UIEndH_Hint", app.Screen);
            // The landscape game's end page is checked after the screen has turned back upright,
            // with width below height.
            Assert.True(UnityEngine.Screen.width < UnityEngine.Screen.height);
            app.Do(command);
            Assert.DoesNotContain("UIEndHorizontal", app.Screen);
            Assert.Contains(shown, app.Screen);
        }
    }
}
