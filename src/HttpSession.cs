/*
 * Sends the game's server requests as coroutines on one component that survives scene loads, and
 * hands the raw reply text to a callback from the caller. Each public method builds a URL from an
 * HttpServerURL base plus &-joined query pairs, with a form body only for the three account calls,
 * then starts OnGet or OnPost and returns at once. The reply arrives on a later frame through
 * DelegateResult, together with the caller's arg. A failed request only logs its error and never
 * calls the callback, so in that case the caller hears nothing at all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class HttpSession : MonoBehaviour
{
    /// <summary>
    /// Callback for text replies: text is the whole response body, and args is the object the
    /// caller passed to the request method, returned unchanged so one handler can tell requests
    /// apart.
    /// </summary>
    public delegate void DelegateResult(string text, object args);
    public delegate void DelegateBinaryResult(byte[] bytes, object arg);

    private static HttpSession component;
    /// <summary>
    /// Built once by the static initializer; GetSingleton attaches the component to it later, on
    /// the first request.
    /// </summary>
    private static readonly GameObject instance = new GameObject("HttpSession");
    public static HttpSession GetSingleton()
    {
        // Unity's bool test on a component is false for null and also for a destroyed component,
        // so a component removed with Destroy is added again instead of handing back a dead
        // reference.
        if (!component)
        {
            component = instance.AddComponent<HttpSession>();
            if (!component) throw new System.NullReferenceException();
            // Keeps the object, and with it every request coroutine still running, alive when the
            // scene changes.
            DontDestroyOnLoad(instance);
        }
        return component;
    }
    //登录
    public void Login(string UserName, string Password, DelegateResult execute, object arg)
    {
        Debug.Log(SystemInfo.deviceUniqueIdentifier);
        // User name and password go in the POST body, escaped by the form, and never in the URL.
        WWWForm form = new WWWForm();
        form.AddField("UserName", UserName);
        form.AddField("Password", Password);
        // Device_ID goes into the query string while the credentials travel in the form, so the
        // server reads this request from both places.
        string dev = "&Device_ID=" + SystemInfo.deviceUniqueIdentifier;
        string url = HttpServerURL.HttpURL + "api.php?do=user&event=login" + dev;
        StartCoroutine(OnPost(url, execute, form, arg));    
    }
    //注册
    public void Enroll(string UserName, string Password, string inviteCode,string appid,DelegateResult execute, object arg)
    {
        WWWForm form = new WWWForm();
        form.AddField("UserName", UserName);
        form.AddField("Password", Password);
        form.AddField("InviteCode", inviteCode);
        string dev = "&Device_ID=" + SystemInfo.deviceUniqueIdentifier;
        string app = "&AppID=" + appid;
        string url = HttpServerURL.HttpURL + "api.php?do=user&event=add" + dev+app;
        Debug.Log(url);
        StartCoroutine(OnPost(url, execute, form, arg));
    }
    //修改密码
    public void ResetPassword(string UserName, string Password, string NewPsw, DelegateResult execute, object arg)
    {

        WWWForm form = new WWWForm();
        form.AddField("UserName", UserName);
        form.AddField("Password", Password);
        form.AddField("NewPassword", NewPsw);
        // Sends the current password alongside NewPassword in the body; unlike Login and Enroll,
        // no Device_ID is added to the query.
        string url = HttpServerURL.HttpURL + "api.php?do=user&event=modify";
        StartCoroutine(OnPost(url, execute, form, arg));
    }
    //选择用户身份
    public void SelectGrade(int userid,int stage,int grade, DelegateResult execute, object arg)
    {
        string id = "&UserID="+ userid.ToString();
        string stageid = "&StageID=" + stage.ToString();
        string gradeid = "&GradeID=" + grade.ToString();
        // Every builder appends pairs after a path that already holds the ?, so each pair starts
        // with &. Example: userid 5, stage 1, grade 3 give
        // ...api.php?do=userinfo&event=grade&UserID=5&StageID=1&GradeID=3.
        string url = HttpServerURL.HttpURL + "api.php?do=userinfo&event=grade" + id+ stageid+ gradeid;
        StartCoroutine(OnGet(url, execute, arg));
    }

    //实名认证
    public void RealName(int userid, string name , string id,DelegateResult execute,object arg)
    {
        string uid = "&UserID=" + userid.ToString();
        string cardid= "&CardID=" + id;
        string cardname = "&CardName=" + name;
        string url = HttpServerURL.HttpURL + "api.php?do=userinfo&event=card" + uid + cardid + cardname;
        StartCoroutine(OnGet(url, execute, arg));
    }

    //每日首次登录
    public void DailyLogin(int userid, DelegateResult execute, object arg)
    {
        string id = "&UserID=" + userid.ToString();
        string url = HttpServerURL.HttpURL + "api.php?do=user&event=index" + id;
        StartCoroutine(OnGet(url, execute, arg));
    }

    //主页顶部游戏列别标签
    public void GetMainTopTab(DelegateResult execute, object arg)
    {
        // The two tab requests differ only in the ids value: 1 here, 2 in GetMainOtherTab.
        string url = HttpServerURL.HttpURL + "api.php?do=index&event=cate&ids=1";
        StartCoroutine(OnGet(url, execute, arg));
    }
    //主页底部栏游戏列别标签
    public void GetMainOtherTab(DelegateResult execute, object arg)
    {
        string url = HttpServerURL.HttpURL + "api.php?do=index&event=cate&ids=2";
        StartCoroutine(OnGet(url, execute, arg));
    }
    //主页游戏列表
    public void GetMainGameList(int cateid, DelegateResult execute, object arg)
    {
        string id = "&CateID=" + cateid.ToString();
        string url = HttpServerURL.HttpURL + "api.php?do=index&event=game" + id;
        Debug.Log(url);
        StartCoroutine(OnGet(url, execute, arg));
    }
    //个人信息页
    public void GetMyInfo(int id, DelegateResult execute, object arg)
    {
        string uid = "&UserID=" + id.ToString();
        // This path has no event pair; UserID follows do=my directly.
        string url= HttpServerURL.HttpURL + "api.php?do=my" + uid;
        Debug.Log(url);
        StartCoroutine(OnGet(url, execute, arg));
    }
    //开始游戏
    public void EnterGame(int game, int userid, DelegateResult execute, object arg)
    {
        string id = "&GameID=" + game.ToString();
        string uid = "&UserID=" + userid.ToString();
        string url = HttpServerURL.HttpURL + "api.php?do=game" + id + uid;
        StartCoroutine(OnGet(url, execute, arg));
    }
    //结束游戏
    public void EndGame(int game,int userid,int duration,int start, DelegateResult execute, object arg)
    {
        string id = "&GameID=" + game.ToString();
        string uid = "&UserID=" + userid.ToString();
        // Parameter order here is duration then start, but start then duration in EndLocalGame;
        // both are plain ints, so a swapped positional call still compiles and sends the values
        // under the wrong keys.
        string dur= "&Duration=" + duration.ToString();
        string starttime = "&StartTime=" + start.ToString();
        string url = HttpServerURL.HttpURL + "api.php?do=game&event=endgame" + id + uid+dur+starttime;
        StartCoroutine(OnGet(url, execute, arg));
    }
    //开始本地游戏
    public void EnterLocalGame(int game, int userid, DelegateResult execute, object arg)
    {
        string id = "&GameID=" + game.ToString();
        string uid = "&UserID=" + userid.ToString();
        // Same GameID and UserID pair as EnterGame, sent to the event=swwz action instead of the
        // plain game action.
        string url = HttpServerURL.HttpURL + "api.php?do=game&event=swwz" + id + uid;
        Debug.Log(url);
        StartCoroutine(OnGet(url, execute, arg));
    } 
    //结束本地游戏
    public void EndLocalGame(int game, int userid, int start,int duration,int all,int right,int wrong, DelegateResult execute, object arg)
    {
        string id = "&GameID=" + game.ToString();
        string uid = "&UserID=" + userid.ToString();
        string starttime = "&StartTime=" + start.ToString();
        string dur = "&Duration=" + duration.ToString();
        string total = "&QuestionTotal=" + all.ToString();
        string righttotal = "&RightNum=" + right.ToString();
        string wrongtotal = "&ErrorNum=" + wrong.ToString();
        // The three counts go out exactly as given; nothing here checks that RightNum plus
        // ErrorNum equals QuestionTotal.
        string url = HttpServerURL.HttpURL + "api.php?do=game&event=end_swwz" + id + uid+starttime+dur+total+righttotal+wrongtotal;
        Debug.Log(url);
        StartCoroutine(OnGet(url, execute, arg));
    }
    //获取题库模式题目
    public void RequireQuestions(int iGrade, int iTerm,int iQuestion,DelegateResult execute, object arg)
    {
        string grade = "&GradeID=" + iGrade.ToString();
        string term=  "&Term_ID=" + iTerm.ToString();
        string num = "&Question_Num=" + iQuestion.ToString();
        // The only request built on QuestionUrl, and it uses index.php rather than api.php, so
        // moving the question service means changing only that base.
        string url = HttpServerURL.QuestionUrl+ "index.php?do=subject"+grade+term+num;
        Debug.Log(url);
        StartCoroutine(OnGet(url, execute, arg));
    }
    //游戏记录
    public void GameRecord(int userid,DelegateResult execute, object arg)
    {
        string id =  "&UserID="+ userid.ToString();
        string url = HttpServerURL.HttpURL+ "api.php?do=gamelog"+id;
        StartCoroutine(OnGet(url, execute, arg));
    }
    //购买VIP
    public void PayVIP(int userid, int systemid, DelegateResult execute, object arg)
    {
        string id = "&UserID=" + userid.ToString();
        string sys = "&SystemsID=" + systemid.ToString();
        string url = HttpServerURL.HttpURL+"api.php?do=product"+id;
        StartCoroutine(OnGet(url, execute, arg));
    }
    //IOS续费提示
    public void IOSRenewal(int userid,DelegateResult execute,object arg)
    {
        string id = "&UserID=" + userid.ToString();
        string url = HttpServerURL.HttpURL + "api.php?do=ios"+id;
        StartCoroutine(OnGet(url, execute, arg));
    }

    //阿里支付
    public void SendAliPay(int productid,int systemid,double pricenum,int userid, DelegateResult execute, object arg)
    {
        string product = "&Product_ID=" + productid.ToString();
        string sys = "&SystemsID=" + systemid.ToString();
        string pri = "&Price=" + pricenum.ToString();
        string user = "&UserID=" + userid.ToString();
        // Payment requests go to index.php instead of api.php; the reply text is passed back
        // unparsed for the caller to convert.
        string url = HttpServerURL.HttpURL + "index.php?do=ali_pay" + product + sys + pri + user;
        Debug.Log("SendAliPay: " + url);
        StartCoroutine(OnGet(url, execute, arg));
    }
    //微信支付
    public void SendWechatPay(int productid, int systemid, double pricenum, int userid, DelegateResult execute, object arg)
    {
        string product = "&Product_ID=" + productid.ToString();
        string sys = "&SystemsID=" + systemid.ToString();
        string pri = "&Price=" + pricenum.ToString();
        string user = "&UserID=" + userid.ToString();
        // Carries the same four pairs as SendAliPay; only the do value differs.
        string url = HttpServerURL.HttpURL + "index.php?do=wxpay_pay" + product + sys + pri + user;
        Debug.Log(url);
        StartCoroutine(OnGet(url, execute, arg));
    }
    //查询订单
    public void QueryTrade(string tradeid, DelegateResult execute, object arg)
    {
        // The trade number is a string, matching the out_trade_no field that AliPayOrderInfo
        // reads, and is appended unchanged.
        string id = "&Out_Trade_No="+ tradeid;
        string url = HttpServerURL.HttpURL + "index.php?do=pay_query"+ id;
        Debug.Log(url);
        StartCoroutine(OnGet(url, execute, arg));
    }
    public void RequestCopyRight(DelegateResult execute, object arg)
    {
        // This and the next two requests use a complete address from HttpServerURL with no query
        // added.
        string url = HttpServerURL.CopyRightUrl;
        StartCoroutine(OnGet(url, execute, arg));
    }
    public void RequestGameVersion(DelegateResult execute, object arg)
    {
        string url = HttpServerURL.GameVersionUrl;
        StartCoroutine(OnGet(url, execute, arg));
    }
    public void RequestForceUpdate(DelegateResult execute, object arg)
    {
        string url = HttpServerURL.ForceUpdateUrl;
        StartCoroutine(OnGet(url, execute, arg));
    }

    //主页获取参数
    public void RequestPage(DelegateResult execute, object arg)
    {
        string url = HttpServerURL.HttpURL + "api.php?do=page" ;
        StartCoroutine(OnGet(url, execute, arg));
    }
    //主页获取当前用户性质
    public void VerifyRealName(int userid, DelegateResult execute, object arg)
    {
        string uid = "&UserID=" + userid.ToString();
        string url = HttpServerURL.HttpURL + "api.php?do=realname"+ uid;
        StartCoroutine(OnGet(url, execute, arg));
    }

    /// <summary>
    /// Posts the form, then yields until the request finishes on a later frame. A connection error
    /// or an HTTP error status is only logged and the callback is skipped; any other result,
    /// including DataProcessingError, hands the body text to execute.
    /// </summary>
    IEnumerator OnPost(string url, DelegateResult execute, WWWForm form, object arg = null)
    {
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(www.error);
        }
        else
        {
            // If execute throws, the exception ends this coroutine here and the Dispose call below
            // never runs for that request.
            execute(www.downloadHandler.text, arg);
        }        
        // Frees the request's native resources after the callback has used the body text.
        www.Dispose();
    }

    /// <summary>
    /// Same flow as OnPost for a plain GET with no body: wait across frames, log on connection or
    /// protocol failure, otherwise pass the body text and arg to execute.
    /// </summary>
    IEnumerator OnGet(string url, DelegateResult execute, object arg = null)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);

        yield return request.SendWebRequest();
        if (request.isDone)
        {
            if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.Log(request.error);
            }
            else
            {
                execute(request.downloadHandler.text, arg);
            }
        }
        request.Dispose();
    }

}
