/*
 * Covers the main game list and the launch of web games: category tabs, paging the list by
 * dragging, and the checks and coin charge before a portrait or landscape game page loads. The
 * tests read the screen text, server requests, user fields and screen dimensions.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WebGameTests
{
    [Fact]
    public void CategoryTabLoadsItsGamesAndTakesTheHighlight()
    {
        using (App app = new App())
        {
            app.Start().Do("click Main_Tab_Top_New");
            Assert.True(app.Requested("event=game&CateID=228"));
            Assert.Contains("GameItem_Name \"数独\"", app.Screen);
            Assert.DoesNotContain("GameItem_Name \"消消乐\"", app.Screen);
            Color on = EngineHost.Find("Main_Tab_Top_New_Label_n").GetComponent<Text>().color;
            Color off = EngineHost.Find("Main_Tab_Top_Recommend_Label_n").GetComponent<Text>().color;
            // Colors are compared to three decimal places: the selected tab's label has red 0.98
            // and the other label 0.368.
            Assert.Equal(0.98f, on.r, 3);
            Assert.Equal(0.368f, off.r, 3);
        }
    }

    [Fact]
    public void DraggingToTheEndShowsTheRestOfTheList()
    {
        using (App app = new App())
        {
            app.Start().Do("drag Main_GameScroll 0.5");
            Assert.Equal(5, app.Screen.Split("GameItem_Name").Length - 1);
            app.Do("drag Main_GameScroll 0");
            // Dragging to 0 loads the rest of the list, taking it from 5 items to 13.
            Assert.Equal(13, app.Screen.Split("GameItem_Name").Length - 1);
            Assert.Contains("GameItem_Name \"篮球投篮\"", app.Screen);
        }
    }

    [Fact]
    public void PortraitGameTakesCoinsLoadsThePageAndBackEndsIt()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser(true);
            app.Start().Do("click GameItem_Btn_Play#2");
            Assert.Contains("已扣除200个玩币", app.Screen);
            // Starting game 2 charges 200 coins at once, taking the stored user from 1000 to 800,
            // before the page loads after the wait.
            Assert.Equal(800, user.Coins);
            app.Do("wait 3");
            Assert.True(app.Requested("games/2.html"));
            Assert.Contains("[web " + app.Server.Url + "games/2.html]", app.Screen);
            Assert.Contains("UIStart_Show", app.Screen);
            app.Do("click UIStart_Back");
            Assert.True(app.Requested("event=endgame&GameID=2&UserID=" + user.Id));
            Assert.DoesNotContain("UIStartVertical", app.Screen);
            // Back ends the game and stores exactly one record, whose duration is checked within a
            // range rather than exactly.
            Assert.InRange(Assert.Single(user.Records).Total_Duration, 4, 6);
        }
    }

    [Theory]
    [InlineData(101, "UILogin")]
    [InlineData(102, "Popup_Content \"您还没有完成实名认证，认证后才能进入游戏哦\"")]
    [InlineData(103, "UIHint_Text_PS \"每轮闯5关，过一关得10个，未过关扣5个玩币\"")]
    [InlineData(104, "Popup_Content \"今天的游戏次数已用完，去《思维王者》闯关可以赢取更多玩币哦\"")]
    public void PortraitGameRefusals(int code, string shown)
    {
        using (App app = new App())
        {
            // Each code sets up one refusal: 101 stores no user and leads to login, and 102 clears
            // the card. 103 leaves 150 coins, below the 200 the game charges. 104 blocks play for
            // the day.
            if (code != 101)
            {
                GameServer.User user = app.StoredUser(true);
                if (code == 102) user.CardID = null;
                if (code == 103) user.Coins = 150;
                if (code == 104) user.GameBlocked = true;
            }
            app.Start().Do("click GameItem_Btn_Play#2");
            Assert.Contains(shown, app.Screen);
            Assert.DoesNotContain("UIStartVertical", app.Screen);
        }
    }

    [Fact]
    public void LandscapeGameTurnsTheScreenAndBackTurnsItUpright()
    {
        using (App app = new App())
        {
            app.StoredUser(true);
            app.Start().Do("click GameItem_Btn_Play#3");
            // The screen turns landscape as soon as the game is chosen, before the wait brings up
            // its page.
            Assert.True(UnityEngine.Screen.width > UnityEngine.Screen.height);
            app.Do("wait 2");
            Assert.Contains("UIStartHorizontal", app.Screen);
            Assert.Contains("[web " + app.Server.Url + "games/3.html]", app.Screen);
            app.Do("click UIStartH_Back", "wait 1");
            Assert.True(UnityEngine.Screen.width < UnityEngine.Screen.height);
            Assert.DoesNotContain("UIStartHorizontal", app.Screen);
            // After back and a short wait, the screen is upright again and no loading screen
            // remains.
            Assert.DoesNotContain("UILoading", app.Screen);
        }
    }
}
