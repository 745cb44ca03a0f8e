using System.IO;
using UnityEngine;
using Xunit;

public class AccountTests
{
    [Fact]
    public void SignUpChecksAndServerRefusals()
    {
        using (App app = new App())
        {
            string device = SystemInfo.deviceUniqueIdentifier;
            app.Server.AddUser("13912345678", "x", device);
            app.Server.AddUser("13912345670", "x", "other");
            app.Start().Do("click BottomTab_My", "click UIMy_Login", "click UILogin_Btn_Enroll");
            Assert.Contains("您还没有同意用户协议", app.Shows("click UIEnroll_Button"));
            Assert.Contains("请输入手机号", app.Shows("click UIEnroll_Check", "click UIEnroll_Button"));
            Assert.Contains("您输入的手机号码有误", app.Shows("type UIEnroll_Input_Phone 1391234"));
            Assert.Contains("请输入密码", app.Shows("type UIEnroll_Input_Phone 13912345678", "click UIEnroll_Button"));
            Assert.Contains("用户名重复", app.Shows("type UIEnroll_Input_Psw pw", "click UIEnroll_Button"));
            app.Server.AddUser("13912345671", "x", device);
            app.Server.AddUser("13912345672", "x", device);
            Assert.Contains("单设备注册超过3个账号", app.Shows("type UIEnroll_Input_Phone 13912345679", "click UIEnroll_Button"));
            Assert.Null(app.Server.FindUser("13912345679"));
        }
    }

    [Fact]
    public void SignUpKeepsTheUserAndOpensMy()
    {
        using (App app = new App())
        {
            app.Start().Do("send UIMain GetChannelName huawei", "click BottomTab_My", "click UIMy_Login", "click UILogin_Btn_Enroll",
                "click UIEnroll_Check", "type UIEnroll_Input_Phone 13912345678", "type UIEnroll_Input_Psw p&w+1#2", "type UIEnroll_Input_Invite 10001");
            Assert.Contains("注册成功！", app.Shows("click UIEnroll_Button"));
            GameServer.User user = app.Server.FindUser("13912345678");
            Assert.Equal("p&w+1#2", user.Password);
            Assert.False(app.Requested("Password"));
            Assert.Equal("huawei", user.AppID);
            Assert.Equal("10001", user.InviteCode);
            Assert.Equal(user.Id, PlayerPrefsManager.UserID);
            Assert.True(app.Logged("[native] currentActivity.JLRegister()"));
            Assert.Contains("UIMy_Account \"13912345678\"", app.Screen);
        }
    }

    [Fact]
    public void SignUpIsRefusedAfterAValidNumberIsReplacedByAWrongOne()
    {
        using (App app = new App())
        {
            app.Start().Do("click BottomTab_My", "click UIMy_Login", "click UILogin_Btn_Enroll", "click UIEnroll_Check",
                "type UIEnroll_Input_Phone 13912345678", "type UIEnroll_Input_Psw pw", "type UIEnroll_Input_Phone 12912345678");
            Assert.Contains("您输入的手机号码有误", app.Shows("click UIEnroll_Button"));
            Assert.Contains("请输入手机号", app.Shows("type UIEnroll_Input_Phone", "click UIEnroll_Button"));
            Assert.False(app.Requested("event=add"));
        }
    }

    [Fact]
    public void LoginChecksServerRefusalsAndSuccess()
    {
        using (App app = new App())
        {
            GameServer.User user = app.Server.AddUser("13900000002", "p&w+1#2", "a");
            GameServer.User busy = app.Server.AddUser("13900000003", "pw", "b");
            busy.Devices.Add("c");
            busy.Devices.Add("d");
            app.Start().Do("click BottomTab_My", "click UIMy_Login");
            Assert.Contains("您还没有同意用户协议", app.Shows("click UILogin_Button"));
            Assert.Contains("请输入手机号", app.Shows("click UILogin_Check", "click UILogin_Button"));
            Assert.Contains("请输入密码", app.Shows("type UILogin_Input_Account 13900000009", "click UILogin_Button"));
            Assert.Contains("查找不到用户", app.Shows("type UILogin_Input_Psw pw", "click UILogin_Button"));
            Assert.Contains("此账号登录设备超过3台", app.Shows("type UILogin_Input_Account 13900000003", "click UILogin_Button"));
            Assert.Contains("密码不正确", app.Shows("type UILogin_Input_Account 13900000002", "type UILogin_Input_Psw bad", "click UILogin_Button"));
            Assert.Contains("登录成功！", app.Shows("type UILogin_Input_Psw p&w+1#2", "click UILogin_Button"));
            Assert.False(app.Requested("Password"));
            Assert.DoesNotContain("p&w+1#2", File.ReadAllText(Path.Combine(EngineHost.PersistentDataPath, "UserRecord.json")));
            Assert.Contains("UIMy_Account \"13900000002\"", app.Screen);
            Assert.Equal(user.Id, PlayerPrefsManager.UserID);
            Assert.True(app.Requested("event=index&UserID=" + user.Id));
            Assert.True(app.Logged("[umeng] ProfileSignIn(" + user.Id + ")"));
            Assert.Contains("UILogin_Input_Account [input: 13900000002]", app.Shows("click UIMy_Btn_Quit"));
        }
    }

    [Fact]
    public void LogoutOpensTheLoginAndBackReturnsToTheList()
    {
        using (App app = new App())
        {
            app.StoredUser();
            app.Start().Do("click BottomTab_My", "click UIMy_Btn_Quit");
            Assert.False(PlayerPrefs.HasKey("MelraVik_UserID"));
            Assert.Contains("UILogin_Button", app.Screen);
            Assert.DoesNotContain("UIMy_Top", app.Screen);
            string screen = app.Shows("click UILogin_Btn_Back");
            Assert.Contains("UIMain", screen);
            Assert.Contains("Checkmark_Game", screen);
            Assert.DoesNotContain("UILogin", screen);
        }
    }

    [Fact]
    public void PasswordChangeChecksServerRefusalsAndSuccess()
    {
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser();
            app.Start().Do("click BottomTab_My", "click UIMy_Btn_Quit", "click UILogin_Btn_Psw");
            Assert.Contains("请输入手机号", app.Shows("click UIResetPsw_Button"));
            Assert.Contains("请输入密码", app.Shows("type UIResetPsw_Input_Phone 13800000009", "click UIResetPsw_Button"));
            Assert.Contains("请输入新密码", app.Shows("type UIResetPsw_Input_Psw pw123", "click UIResetPsw_Button"));
            Assert.Contains("旧密码和新密码不能相同", app.Shows("type UIResetPsw_Input_Again pw123", "click UIResetPsw_Button"));
            Assert.Contains("查找不到用户", app.Shows("type UIResetPsw_Input_Again new#456", "click UIResetPsw_Button"));
            Assert.Contains("您输入的手机号码有误", app.Shows("type UIResetPsw_Input_Phone 1380000000x", "click UIResetPsw_Button"));
            Assert.Contains("旧密码不正确", app.Shows("type UIResetPsw_Input_Phone " + user.Name, "type UIResetPsw_Input_Psw bad", "click UIResetPsw_Button"));
            PlayerPrefsManager.Password = "pw123";
            Assert.Contains("密码修改成功！", app.Shows("type UIResetPsw_Input_Psw pw123", "click UIResetPsw_Button"));
            Assert.Equal("new#456", user.Password);
            Assert.Equal("new#456", PlayerPrefsManager.Password);
            Assert.Contains("UILogin_Button", app.Screen);
            Assert.DoesNotContain("UIResetPsw", app.Screen);
        }
    }

    [Fact]
    public void MyScreenForAUserAndForNone()
    {
        using (App app = new App())
        {
            string screen = app.Start().Shows("click BottomTab_My");
            Assert.Contains("UIMy_Login", screen);
            Assert.DoesNotContain("UIMy_Info", screen);
            Assert.DoesNotContain("UIMy_Btn_Quit", screen);
        }
        using (App app = new App())
        {
            GameServer.User user = app.StoredUser();
            user.Grade = 8;
            user.Fighting = 12;
            string screen = app.Start().Shows("click BottomTab_My");
            Assert.DoesNotContain("UIMy_Login", screen);
            Assert.Contains("UIMy_Grade \"初二/上学期\"", screen);
            Assert.Contains("MyInfo_Coin \"1000个\"", screen);
            Assert.Contains("MyInfo_Lv \"12战力\"", screen);
            Assert.Contains("Checkmark_My", screen);
            Assert.DoesNotContain("UIMain", screen);
            Assert.Contains("UIMain", app.Shows("click BottomTab_Game"));
        }
    }
}
