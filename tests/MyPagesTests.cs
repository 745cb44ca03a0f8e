/*
 * Drives the My tab through its subpages: game records, real-name verification, sharing, about,
 * agreements and contact. Each test stores a user on the fake server, or none, starts the app,
 * issues click or type commands and inspects the screen text, stored files or logged native calls.
 * Pages opened from My must return to My on back. Verification data must reach the server user
 * without being written to the local user record file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MyPagesTests
{
    [Fact]
    public void RecordsListTimesAndRates()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser();
            user.Records.Add(new GameRecord { Date = "2026-12-01 10:00", Deduct_WanBi = 10, Total_Duration = 330, Total_Lines = 5, Accuracy = 60 });
            user.Records.Add(new GameRecord { Date = "2026-12-02 11:00", Deduct_WanBi = 200, Total_Duration = 3725, Total_Lines = 0, Accuracy = 0 });
            // Durations go through the time text format: 330 seconds shows as 5分30秒 and 3725 as
            // 1小时2分5秒 (3600 + 120 + 5).
            string screen = app.Start().Shows("click BottomTab_My", "click ItemRecordBtn");
            Assert.Contains("RecordItem_GameTitle \"《思维王者》闯关数据\"", screen);
            Assert.Contains("RecordItem_Game \"游玩5分30秒,消耗10玩币\"", screen);
            Assert.Contains("RecordItem_Pass \"闯5关，过关率60%\"", screen);
            Assert.Contains("RecordItem_Game \"游玩1小时2分5秒,消耗200玩币\"", screen);
            Assert.Contains("RecordHint", screen);
            Assert.Equal(496f, UnityEngine.EngineHost.Find("UIRecordList").GetComponent<UnityEngine.RectTransform>().sizeDelta.y);
            screen = app.Shows("click UIRecord_Btn_Back");
            Assert.DoesNotContain("UIRecord", screen);
            Assert.Contains("UIMy_Top", screen);
        }
    }

    [Fact]
    public void RecordsNoneGivesTheNotice()
    {
        using (App app = new App())
        {
            app.StoredUser();
            // A stored user with no records gets the empty notice rather than an empty list.
            Assert.Contains("您还没有游记数据", app.Start().Shows("click BottomTab_My", "click ItemRecordBtn"));
        }
    }

    [Fact]
    public void PagesOfMyNeedALogin()
    {
        using (App app = new App())
        {
            app.Start().Do("click BottomTab_My");
            // Without a stored user, each of the three entries shows its own not-logged-in message
            // instead of opening.
            Assert.Contains("您还没有登录，无法查看游记", app.Shows("click ItemRecordBtn"));
            Assert.Contains("您还没有登录，无法进行实名认证", app.Shows("click ItemRealBtn"));
            Assert.Contains("您还没有登录，无法进行分享", app.Shows("click ItemShareBtn"));
        }
    }

    [Fact]
    public void CheckedUserSeesTheMaskedId()
    {
        using (App app = new App())
        {
            // With StoredUser(true) the real-name entry opens the verified page directly, while
            // the form test below starts from a prompt popup.
            GameServer.User user = app.StoredUser(true);
            string screen = app.Start().Shows("click BottomTab_My", "click ItemRealBtn");
            Assert.Contains("UIRealNameS_Name \"张三\"", screen);
            // The masked ID keeps the first twelve characters and replaces the last six with
            // asterisks.
            Assert.Contains("UIRealNameS_ID \"110105194912******\"", screen);
            Assert.DoesNotContain("UIMy_Top", screen);
        }
    }

    [Fact]
    public void RealNameFormChecksAnswersAndBackToMy()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser();
            // With CardFails set, the server refuses the first submit, and the second click must
            // still work once the flag is cleared.
            user.CardFails = true;
            app.Start().Do("click BottomTab_My", "click ItemRealBtn");
            Assert.Contains("Popup_Content \"您还没有完成实名认证，认证后才能进入游戏哦\"", app.Screen);
            Assert.Contains("UIRealName_Input_Name", app.Shows("click Popup_Goto"));
            // Each field is checked as it is typed: a Latin name, a ten-digit ID and an 18-digit
            // ID with a wrong check character each bring up an error.
            Assert.Contains("您输入的姓名含有非中文字符", app.Shows("type UIRealName_Input_Name Zhang"));
            Assert.Contains("您输入的身份证号码有误", app.Shows("type UIRealName_Input_ID 1101051949"));
            Assert.Contains("您输入的身份证号码有误", app.Shows("type UIRealName_Input_ID 110105194912310021"));
            // A lowercase x check character is accepted, as in the CheckIDCard18 cases.
            app.Do("type UIRealName_Input_Name 张三", "type UIRealName_Input_ID 11010519491231002x");
            Assert.Contains("系统原因失败", app.Shows("click UIRealName_Button"));
            user.CardFails = false;
            string screen = app.Shows("click UIRealName_Button");
            Assert.Equal("11010519491231002x", user.CardID);
            // The accepted ID must reach the server user but must not appear in UserRecord.json in
            // persistent data.
            Assert.DoesNotContain("11010519491231002x", File.ReadAllText(Path.Combine(EngineHost.PersistentDataPath, "UserRecord.json")));
            Assert.Contains("UIRealNameS_ID \"110105194912******\"", screen);
            screen = app.Shows("click UIRealNameS_Btn_Back");
            Assert.Contains("UIMy_Top", screen);
            // Back from the verified page must land on My, not on the main page.
            Assert.DoesNotContain("UIMain", screen);
        }
    }

    [Fact]
    public void RealNameBackReturnsToMy()
    {
        using (App app = new App())
        {
            app.StoredUser();
            // Back from the form, reached through the popup, also returns to My.
            string screen = app.Start().Shows("click BottomTab_My", "click ItemRealBtn", "click Popup_Goto", "click UIRealName_Btn_Back");
            Assert.Contains("UIMy_Top", screen);
            Assert.DoesNotContain("UIRealName", screen);
        }
    }

    [Fact]
    public void ShareShowsInviteCodeAndReward()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser();
            string screen = app.Start().Shows("click BottomTab_My", "click ItemShareBtn");
            // The invite code shown is the user's Id.
            Assert.Contains("UIShare_Text_Code \"" + user.Id + "\"", screen);
            Assert.Contains("UIShare_Text_Coin \"100个玩币~\"", screen);
            Assert.Contains("UIMy_Top", app.Shows("click UIShare_Btn_Back"));
        }
    }

    [Fact]
    public void AboutShowsVersionDeviceAndCopyrightAndOpensTheAgreements()
    {
        using (App app = new App())
        {
            string screen = app.Start().Shows("click BottomTab_My", "click ItemAboutBtn");
            Assert.Contains("UIAbout_Version \"当前版本：v1.1.0\"", screen);
            // The phone line is built from SystemInfo.deviceModel, so it matches whichever device
            // runs the test; the system line is checked only for its prefix.
            Assert.Contains("UIAbout_Phone \"手机型号：" + UnityEngine.SystemInfo.deviceModel + "\"", screen);
            Assert.Contains("UIAbout_System \"系统版本：", screen);
            Assert.Contains("UIAbout_CopyRight \"©2026 思维王者游戏平台 版权所有\"", screen);
            Assert.Contains("UIAbout_File \"ICP备案号：示例ICP备00000000号\"", screen);
            screen = app.Shows("click About_Btn_Private");
            Assert.Contains("UIAgreement_Title \"隐私政策\"", screen);
            // The privacy page loads yszc.html from the server's base URL.
            Assert.Contains("[web " + app.Server.Url + "yszc.html]", screen);
            Assert.Contains("UIMy_Top", app.Shows("click UIAgreement_Close", "click UIAbout_Btn_Back"));
        }
    }

    [Fact]
    public void AgreementPageLoadsByTypeAndCloses()
    {
        using (App app = new App())
        {
            app.Start().Do("click BottomTab_My", "click UIMy_Login");
            string screen = app.Shows("click UILogin_User");
            Assert.Contains("UIAgreement_Title \"用户协议\"", screen);
            // The login page's two links open the same agreement page with different content: the
            // user terms load yhxy.html and privacy loads yszc.html.
            Assert.Contains("UIAgreement_Webview [web " + app.Server.Url + "yhxy.html]", screen);
            screen = app.Shows("click UIAgreement_Close");
            Assert.DoesNotContain("UIAgreement", screen);
            screen = app.Shows("click UILogin_Private");
            Assert.Contains("UIAgreement_Title \"隐私政策\"", screen);
            Assert.Contains("[web " + app.Server.Url + "yszc.html]", screen);
        }
    }

    [Fact]
    public void ContactCallsTheNativeWechatContact()
    {
        using (App app = new App())
        {
            app.Start().Do("click BottomTab_My", "click ItemContactBtn");
            // The only result checked for contact is the logged native call.
            Assert.True(app.Logged("[native] currentActivity.wechatContact()"));
        }
    }
}
