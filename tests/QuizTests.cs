/*
 * Plays the five-question quiz (game 1) from its start page through the answers to the end page,
 * then covers the grade picker and VIP purchase by Alipay and WeChat. Player stores a checked user
 * with a given grade and VIP flag. Answer reads the question on screen, finds its answer in the
 * server seed and taps a right or wrong option. The tests check server requests, logged sounds and
 * native calls, and the user fields changed on the server.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuizTests
{
    /// <summary>
    /// A grade of 0 makes the round open the grade popup before any question, as
    /// GradePopupSendsStageAndGrade relies on.
    /// </summary>
    static GameServer.User Player(App app, int grade, bool vip)
    {
        GameServer.User user = app.StoredUser(true);
        user.Stage = 2;
        user.Grade = grade;
        user.Vip = vip;
        return user;
    }

    static string Text(string name) { return EngineHost.Find(name).GetComponent<Text>().text; }

    /// <summary>Taps the right option or a wrong one of the question shown.</summary>
    static void Answer(App app, bool right)
    {
        string title = Text("UIGaming_Question");
        int answer = app.Server.Seed.Questions.First(q => q.title == title).answer;
        // A wrong pick is 2 when the answer is 1 and 1 otherwise, so it never equals the answer;
        // for an answer of 3 it taps option 1.
        int pick = right ? answer : (answer == 1 ? 2 : 1);
        // Waiting 3 lets the next question, or the end page after the last one, appear before the
        // caller reads the screen.
        app.Do("click UIGamingAnswerItem(Clone)#" + pick, "wait 3");
    }

    [Fact]
    public void QuizRoundFromStartPageToEndPage()
    {
        using (App app = new App())
        {
            GameServer.User user = Player(app, 8, true);
            app.Start().Do("click GameItem_Btn_Play#1");
            Assert.Equal("版号：ISBN 000-0-0000-0000-0", Text("UIGameStart_VersionText"));
            Assert.Equal("审批文号：示例〔2026〕0001号", Text("UIGameStart_DocText"));
            Assert.Contains("UIGameStart_Logo <logo.png>", app.Screen);

            app.Do("click UIGameStart_Play");
            Assert.True(app.Requested("do=subject&GradeID=8&Term_ID="));
            Assert.Equal("当前闯关进度 1/5", Text("UIGaming_Process"));
            // The first question has two options; the second adds an image and has four.
            Assert.Equal(2, app.Screen.Split("AnswerItem_Text").Length - 1);
            Answer(app, true);
            Assert.True(app.Logged("AudioSource.Play: au_right"));
            Assert.Equal("当前闯关进度 2/5", Text("UIGaming_Process"));
            Answer(app, false);
            Assert.True(app.Logged("AudioSource.Play: au_wrong"));
            Assert.Contains("UIGaming_QImg <question.png>", app.Screen);
            Assert.Equal(4, app.Screen.Split("AnswerItem_Text").Length - 1);
            Answer(app, true);
            Answer(app, true);
            Answer(app, false);

            // Three right out of five is reported as 60%, which passes and pays 20 coins, taking
            // the user from 1000 to 1020.
            Assert.True(app.Requested("QuestionTotal=5&RightNum=3&ErrorNum=2"));
            Assert.Contains("闯关率为60%，获得<size=\"50\"><color=\"#FF3728\">20个", Text("UIGameEnd_Coin"));
            Assert.DoesNotContain("UIGameEnd_Fail", app.Screen);
            Assert.True(app.Logged("AudioSource.Play: au_succeed"));
            Assert.Equal(1020, user.Coins);

            app.Do("click UIGameEnd_Goon");
            Assert.DoesNotContain("UIGaming", app.Screen);
            Assert.Contains("UIGameStart_Play", app.Screen);
        }
    }

    [Fact]
    public void ClosingDuringARoundEndsItAndCloseLeavesTheEndPage()
    {
        using (App app = new App())
        {
            Player(app, 8, true);
            app.Start().Do("click GameItem_Btn_Play#1", "click UIGameStart_Play");
            Answer(app, false);
            // Closing mid-round ends it at once: only the one answered question is reported, and
            // being under 60% it counts as a failure.
            app.Do("click UIGaming_Close");
            Assert.True(app.Requested("QuestionTotal=1&RightNum=0&ErrorNum=1"));
            Assert.Contains("UIGameEnd_Rate \"本轮共计5关，你的闯关率低于60%，失败了哦\"", app.Screen);
            Assert.True(app.Logged("AudioSource.Play: au_fail"));
            app.Do("click UIGameEnd_Close");
            Assert.DoesNotContain("UIGameEnd", app.Screen);
        }
    }

    [Fact]
    public void ASecondTapBeforeTheNextQuestionIsNotCounted()
    {
        using (App app = new App())
        {
            Player(app, 8, true);
            // Both taps come before the wait, and only the first counts: progress reaches 2/5 and
            // the report shows one question.
            app.Start().Do("click GameItem_Btn_Play#1", "click UIGameStart_Play", "click UIGamingAnswerItem(Clone)#1",
                "click UIGamingAnswerItem(Clone)#2", "wait 3");
            Assert.Equal("当前闯关进度 2/5", Text("UIGaming_Process"));
            app.Do("click UIGaming_Close");
            Assert.True(app.Requested("QuestionTotal=1&"));
        }
    }

    [Theory]
    [InlineData(new[] { "drag PopupG_Stage 0.9" }, "StageID=1&GradeID=3", 3)]
    [InlineData(new[] { "drag PopupG_Stage 0.5" }, "StageID=2&GradeID=8", 8)]
    [InlineData(new[] { "drag PopupG_Stage 0.1", "drag PopupG_High 0.9" }, "StageID=3&GradeID=10", 10)]
    [InlineData(new[] { "drag PopupG_Middle 0.1", "drag PopupG_Stage 0.9" }, "StageID=1&GradeID=3", 3)]
    public void GradePopupSendsStageAndGrade(string[] drags, string sent, int kept)
    {
        using (App app = new App())
        {
            GameServer.User user = Player(app, 0, true);
            app.Start().Do("click GameItem_Btn_Play#1", "click UIGameStart_Play");
            Assert.Contains("PopupG_Stage", app.Screen);
            // The drags set stage and grade together: stage at 0.9 gives stage 1 grade 3, and 0.5
            // gives stage 2 grade 8. Stage at 0.1 with the high slider at 0.9 gives stage 3 grade
            // 10. In the last row a later stage drag overrides an earlier middle drag.
            app.Do(drags);
            app.Do("click PopupG_Submit");
            Assert.True(app.Requested(sent));
            // The chosen grade is saved on the server user and the popup closes.
            Assert.Equal(kept, user.Grade);
            Assert.DoesNotContain("UIPopupGrade", app.Screen);
        }
    }

    [Fact]
    public void VipAlipayOrderIsQueriedOnceMarkedPaid()
    {
        using (App app = new App())
        {
            GameServer.User user = Player(app, 8, false);
            app.Start().Do("click GameItem_Btn_Play#1", "click UIGameStart_Play");
            Assert.Contains("Popup_ContentH \"开通VIP会员，畅玩《思维王者》全部关卡\"", app.Screen);
            app.Do("click Popup_GotoH");
            Assert.Contains("Pay_TextFirstTime \"首充特惠7天\"", app.Screen);
            Assert.Contains("Pay_TextFirstPrice \"￥1\"", app.Screen);
            // A user who has never paid sees only the first-purchase offer at ￥1, without the
            // month option.
            Assert.DoesNotContain("PopupPay_Btn_Month", app.Screen);

            app.Do("click PopupPay_Goto");
            GameServer.Order order = app.Server.Orders.Single();
            Assert.True(app.Logged("[native] currentActivity.aliPay(app_id=2021000000000000&biz_content={\"out_trade_no\":\"" + order.No + "\""));
            // The order is marked paid before the Alipay callback, so the pay_query that the
            // callback triggers finds it paid and VIP is granted.
            app.Server.MarkPaid(order.No);
            app.Do("send UIPopupPay AliPayCallback resultStatus={9000};memo={};result={{\"alipay_trade_app_pay_response\":{\"code\":10000,\"msg\":\"Success\",\"out_trade_no\":\"" + order.No + "\"}}}");
            Assert.True(app.Requested("do=pay_query&Out_Trade_No=" + order.No));
            Assert.True(user.Vip);
            Assert.True(app.Logged("[native] currentActivity.JLPurchase(首充特惠7天, 1, alipay, 1)"));
            Assert.DoesNotContain("UIPopupPay", app.Screen);
        }
    }

    [Fact]
    public void VipWechatOrderStaysUnpaid()
    {
        using (App app = new App())
        {
            GameServer.User user = Player(app, 8, false);
            user.Paid = true;
            app.Start().Do("click GameItem_Btn_Play#1", "click UIGameStart_Play", "click Popup_GotoH");
            Assert.Contains("Pay_TextMonthTime \"月卡30天\"", app.Screen);
            Assert.Contains("Pay_TextYearPrice \"￥148\"", app.Screen);
            app.Do("click PopupPay_Btn_Year", "click PopupPay_Toggle2", "click PopupPay_Goto");
            // Year plus the second toggle creates an order for product 3 paid through WeChat.
            Assert.Contains("PopupPay_Toggle2 [on]", app.Screen);
            GameServer.Order order = app.Server.Orders.Single();
            Assert.Equal(3, order.ProductId);
            Assert.True(app.Logged("[native] currentActivity.wechatPay(wx0000000000000000, 1900000000, " + order.No));
            // Without MarkPaid, the query after the WeChat callback finds the order unpaid: an
            // error is logged, VIP stays off and the pay popup stays open.
            app.Do("send UIPopupPay WechatCallBack 0");
            Assert.True(app.Requested("Out_Trade_No=" + order.No));
            Assert.True(app.Logged("OnOrderResult error"));
            Assert.False(user.Vip);
            Assert.Contains("UIPopupPay", app.Screen);
        }
    }
}
