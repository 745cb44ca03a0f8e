using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppTests
{
    [Fact]
    public void ExampleRunsTheFirstSecondBeforeTheFirstCommand()
    {
        using (App app = new App())
        {
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader("click BottomTab_My\nshow\n"));
                Console.SetOut(output);
                Program.Main(new[] { app.Server.Url, EngineHost.PersistentDataPath });
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            Assert.DoesNotContain("No active object", output.ToString());
            Assert.Contains("UIMy_Login", output.ToString());
        }
    }

    [Fact]
    public void ForceUpdatePromptDownloadsAndOpensTheChannelsAddress()
    {
        using (App app = new App())
        {
            app.Server.Seed.Version = "1.2.0";
            string screen = app.Start().Shows("send UIMain GetChannelName huawei");
            Assert.Contains("UIFU_Ver \"v1.2.0\"", screen);
            Assert.Contains("UIFU_Content \"1. 新增题库\n2. 修复已知问题\"", screen);
            Assert.DoesNotContain("UIFU_Slider", screen);
            EngineHost.Tap("UIFU_Button");
            Assert.Contains("UIFU_Progress \"0%\"", app.Screen);
            EngineHost.Run(1f);
            Assert.True(app.Logged("Application.OpenURL: " + app.Server.Url + "download/app-huawei.apk"));
            Assert.True(app.Requested("download/app-huawei.apk"));
            Assert.DoesNotContain("UIForceUpdate", app.Screen);
        }
    }

    [Theory]
    [InlineData("1.0.5", false)]
    [InlineData("1.1.0", false)]
    [InlineData("2.0.0", true)]
    [InlineData("1.1.1", true)]
    [InlineData("1.1", false)]
    public void ForceUpdateAsksOnlyForANewerVersion(string server, bool asked)
    {
        using (App app = new App())
        {
            app.Server.Seed.Version = server;
            string screen = app.Start().Shows("click BottomTab_My");
            Assert.Equal(asked, screen.Contains("UIFU_Ver"));
            Assert.False(app.Logged("Exception"));
            if (asked) Assert.DoesNotContain("UIForceUpdate", app.Shows("click UIFU_BG"));
        }
    }

    [Theory]
    [InlineData("click UIHint_Btn_Goto", "UIGameStart_Play")]
    [InlineData("click UIHint_Btn_Invite", "UIShare_Text_Coin")]
    public void HintPageShowsTheServersFiguresAndLeads(string command, string shown)
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser(true);
            user.Coins = 0;
            string screen = app.Start().Shows("click GameItem_Btn_Play#2");
            Assert.Contains("UIHint_TextGame \"你可以通过《思维王者》游戏，在游戏中进行闯关\"", screen);
            Assert.Contains("UIHint_Text2 \"你与你的朋友各自可获得<color=\"#FF3939\"><size=37>100个玩币</size></color>哦\"", screen);
            screen = app.Shows(command);
            Assert.DoesNotContain("UIHint", screen);
            Assert.Contains(shown, screen);
        }
    }

    [Fact]
    public void NoticesAreShownAndRemoved()
    {
        using (App app = new App())
        {
            app.Start().Do("click BottomTab_My");
            EngineHost.Tap("ItemRecordBtn");
            EngineHost.Tap("ItemShareBtn");
            EngineHost.Run(0.6f);
            string screen = app.Screen;
            Assert.Contains("UIBroadItem_Text \"您还没有登录，无法查看游记\"", screen);
            Assert.Contains("UIBroadItem_Text \"您还没有登录，无法进行分享\"", screen);
            Assert.Equal(1f, EngineHost.Find("UIBroadItem(Clone)").GetComponent<CanvasGroup>().alpha);
            EngineHost.Run(2f);
            Assert.DoesNotContain("UIBroadItem", app.Screen);
        }
    }

    [Fact]
    public void NativeMessagesReachTheAppAndTheAnalytics()
    {
        using (App app = new App())
        {
            app.Start().Do("send UIMain FromAndroid hello", "send UIMain GetChannelName xiaomi", "pause", "resume", "quit");
            Assert.True(app.Logged("<<<< FromAndroid  hello"));
            Assert.Equal("xiaomi", Define.Channel);
            Assert.True(app.Logged("[umeng] onPause()"));
            Assert.True(app.Logged("[umeng] onResume()"));
            Assert.True(app.Logged("[umeng] onKillProcess()"));
        }
    }

    [Fact]
    public void WechatTestComponentChecksPaysAndShowsTheCallback()
    {
        using (App app = new App())
        {
            string screen = app.Start().Shows("send Test Init", "send Test CheckWX", "send Test WXPay", "send Test WXCallback 0");
            Assert.True(app.Logged("[native] currentActivity.WeChatPayReq(YOUR_WECHAT_APP_ID, , , com.elrator.casualgame, , , , Test, WXCallback)"));
            Assert.True(app.Logged("WXCallback"));
            Assert.Contains("Test\n    ui \"False\"\n    ui2 \"0\"\n", screen);
        }
    }

    [Fact]
    public void BottomBarH5TabStartsARandomGame()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser(true);
            app.Server.Seed.Games.RemoveAll(g => g.Game_ID != 2);
            string screen = app.Start().Shows("click BottomTab_H5");
            Assert.True(app.Requested("do=game&GameID=2&UserID=" + user.Id));
            Assert.Contains("Checkmark_H5", screen);
            Assert.Contains("UIStartVertical", screen);
        }
    }

    [Fact]
    public void EachWebGameAndQuizRoundCountsFromZero()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser(true);
            user.Grade = 8;
            user.Vip = true;
            app.Start().Do("click GameItem_Btn_Play#2", "wait 5", "click UIStart_Back", "click GameItem_Btn_Play#2", "click UIStart_Back");
            Assert.InRange(user.Records[1].Total_Duration, 1, 3);
            app.Do("click GameItem_Btn_Play#1", "click UIGameStart_Play", "wait 5", "click UIGaming_Close", "click UIGameEnd_Goon",
                "click UIGameStart_Play", "click UIGaming_Close");
            Assert.InRange(user.Records[3].Total_Duration, 1, 3);
        }
    }
}
