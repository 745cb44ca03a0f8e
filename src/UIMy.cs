/*
 * Shows the player's profile page. It adjusts the layout to the screen ratio, wires the buttons,
 * and requests the player info, whose response fills in name, grade, coins and power. OnEnable
 * reads the login state from the stored user id before Start runs; on later activations it
 * requests the info again and refreshes which parts are visible. The record, real-name and share
 * buttons need a login, and quitting clears saved data and returns to login. It also runs the same
 * forced-update check as the main screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMy : UIBaseMgr
{
    private const string m_strTop = "UIMy_Top";
    private const string m_strList = "UIMy_List";
    private const string m_strInfo = "UIMy_Info";
    private const string m_strBtnQuit = "UIMy_Btn_Quit";

    private const string m_strBtnRecord = "ItemRecordBtn";
    private const string m_strBtnReal = "ItemRealBtn";
    private const string m_strBtnShare = "ItemShareBtn";
    private const string m_strBtnContact = "ItemContactBtn";
    private const string m_strBtnAbout = "ItemAboutBtn";

    private const string m_strLogin = "UIMy_Login";

    private const string m_strAccount = "UIMy_Account";
    private const string m_strGrade = "UIMy_Grade";
    private const string m_strTextCoin = "MyInfo_Coin";
    private const string m_strTextLv = "MyInfo_Lv";

    private const string m_strImgHead = "UIMy_Head";

    /// <summary>
    /// Set at the end of Start, so the first OnEnable, which runs before Start, does not send a
    /// second info request.
    /// </summary>
    private bool m_isInited;
    /// <summary>
    /// Read from PlayerPrefs on each OnEnable; ShowUIByStatus and the click handlers rely on it.
    /// </summary>
    private bool m_isLogin;
    void Start()
    {
        ScreenMatch();

        RegisterClickEvent(m_strBtnQuit, ClickQuit);
        RegisterClickEvent(m_strBtnRecord, ClickRecord);
        RegisterClickEvent(m_strBtnReal, ClickReal);
        RegisterClickEvent(m_strBtnShare, ClickShare);
        RegisterClickEvent(m_strBtnContact, ClickContact);
        RegisterClickEvent(m_strBtnAbout, ClickAbout);
        RegisterClickEvent(m_strLogin, ClickLogin);

        HttpSession.GetSingleton().GetMyInfo(PlayerPrefsManager.UserID, OnMyResult, Time.realtimeSinceStartup);

        m_isInited = true;

        ShowUIByStatus();
        GetForceUpdate();
    }

    /// <summary>
    /// The login button is shown only when logged out; the info block, quit button, account and
    /// grade are shown only when logged in.
    /// </summary>
    void ShowUIByStatus()
    {
        GetGameObject(m_strLogin).SetActive(!m_isLogin);
        GetGameObject(m_strInfo).SetActive(m_isLogin);
        GetGameObject(m_strBtnQuit).SetActive(m_isLogin);

        GetGameObject(m_strAccount).SetActive(m_isLogin);
        GetGameObject(m_strGrade).SetActive(m_isLogin);
    }

    void OnEnable()
    {
        m_isLogin = PlayerPrefs.HasKey("MelraVik_UserID");

        if (m_isInited)
        {
            HttpSession.GetSingleton().GetMyInfo(PlayerPrefsManager.UserID, OnMyResult, Time.realtimeSinceStartup);

            ShowUIByStatus();
        }
    }

    void OnMyResult(string text, object args)
    {
        Debug.Log(text);

        SCMy scMy = HttpProtocl.ConvertObject<SCMy>(text);

        if (scMy.result == "suc")
        {
            SetInfo(scMy.UserName, scMy.GradeID, scMy.SemesterName, scMy.WanBi, scMy.Fighting);
        }
        else
        {
            Debug.Log("OnMyResult error");
        }

    }

    /// <summary>
    /// Also stores the width/height ratio in Define.ScreenAspectRatio. Above 0.625, the top block
    /// moves up 25 and the list moves up 30: 1080x1920 gives 0.5625 and no move, while 1536x2048
    /// gives 0.75 and the move.
    /// </summary>
    void ScreenMatch()
    {
        Define.ScreenAspectRatio = (float)Screen.width / Screen.height;

        Vector3 vecTop = GetGameObject(m_strTop).transform.localPosition;
        Vector3 vecList = GetGameObject(m_strList).transform.localPosition;

        if (Define.ScreenAspectRatio > 0.625)
        {
            vecTop = new Vector3(vecTop.x, vecTop.y + 25.0f, vecTop.z);
            vecList = new Vector3(vecList.x, vecList.y + 30.0f, vecList.z);
            GetGameObject(m_strTop).transform.localPosition = vecTop;
            GetGameObject(m_strList).transform.localPosition = vecList;
        }
    }

    /// <summary>
    /// A null or empty grade gives an empty grade label; otherwise it reads "grade/term". Coins and
    /// power get their unit suffix.
    /// </summary>
    void SetInfo(string name, string grade, string term, int coin, int power)
    {
        SetLabelText(m_strAccount, name);
        if (grade != null)
        {
            string strGrade = string.Format("{0}/{1}", grade, term);
            if (grade.Equals(string.Empty))
            {
                strGrade = string.Empty;
            }
            SetLabelText(m_strGrade, strGrade);
        }
        else
        {
            SetLabelText(m_strGrade, string.Empty);
        }
        

        SetLabelText(m_strTextCoin, string.Format("{0}个", coin));
        SetLabelText(m_strTextLv, string.Format("{0}战力", power));
    }

    /// <summary>
    /// Does nothing without a stored user id. Otherwise it clears the saved data, sets the bottom
    /// bar to state 2, hides this page and opens login.
    /// </summary>
    void ClickQuit(GameObject go)
    {
        if (PlayerPrefs.HasKey("MelraVik_UserID"))
        {
            Singleton<JsonMgr>.Instance.ResetAllData();

            GameObject goBottom = GetGameObject("UIBottom");
            goBottom.GetComponent<UIBottom>().SetButtonStatus(2);

            UIManager.m_instance.HideMy();
            UIManager.m_instance.ShowLogin(1);
        }
    }

    void ClickRecord(GameObject go)
    {
        if (m_isLogin)
        {
            UIManager.m_instance.ShowPageFromMy("UIRecord");

        }
        else
        {
            UIManager.m_instance.ShowBroadcast("您还没有登录，无法查看游记");
        }
    }

    void ClickReal(GameObject go)
    {
        if (m_isLogin)
        {
            HttpSession.GetSingleton().VerifyRealName(PlayerPrefsManager.UserID, OnRealResult, Time.realtimeSinceStartup);
        }
        else
        {
            UIManager.m_instance.ShowBroadcast("您还没有登录，无法进行实名认证");
        }
    }

    /// <summary>
    /// Locally stored name and id take priority; the server's card values are used and saved only
    /// when either is empty. The success page gets "UIMy" as its origin, and a failure opens popup
    /// type 1 from here.
    /// </summary>
    void OnRealResult(string text, object args)
    {
        Debug.Log(text);
        SCRealName scReal = HttpProtocl.ConvertObject<SCRealName>(text);

        if (scReal.result == "suc")
        {
            string strName = Singleton<JsonMgr>.Instance.QueryRealName();
            string strID = Singleton<JsonMgr>.Instance.QueryRealID();
            if (strName.Equals(string.Empty) || strID.Equals(string.Empty))
            {
                strName = scReal.CardName;
                strID = scReal.CardID;
                Singleton<JsonMgr>.Instance.SetRealInfo(strName, strID);
            }

            UIManager.m_instance.ShowPageFromMy("UIRealNameSucceed");

            GameObject goSucceed = GetGameObject("UIRealNameSucceed");
            goSucceed.GetComponent<UIRealNameSucceed>().SetSucceedInfo(strName, strID, "UIMy");
        }
        else
        {
            UIManager.m_instance.ShowPopup(1, "UIMy");
        }
    }

    /// <summary>
    /// The share page is told it was opened from here (1) before it is shown.
    /// </summary>
    void ClickShare(GameObject go)
    {
        if (m_isLogin)
        {
            GetGameObject("UIShare").GetComponent<UIShare>().SetFrom(1);
            UIManager.m_instance.ShowPageFromMy("UIShare");
        }
        else
        {
            UIManager.m_instance.ShowBroadcast("您还没有登录，无法进行分享");
        }
    }

    void ClickContact(GameObject go)
    {
        ShowWechatContact();
    }

    /// <summary>
    /// Calls wechatContact on the current Android activity, found through UnityPlayer.
    /// </summary>
    void ShowWechatContact()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Debug.Log("------ js " + jc);
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Debug.Log("------ jo " + jo);

        jo.Call("wechatContact");   
    }

    public void FromAndroid(string content)
    {
        Debug.Log("<<<< FromAndroid  " + content);
    }

    void ClickAbout(GameObject go)
    {
        UIManager.m_instance.ShowPageFromMy("UIAbout");
    }

    /// <summary>
    /// Opens login only when no user id is stored.
    /// </summary>
    void ClickLogin(GameObject go)
    {
        if (!PlayerPrefs.HasKey("MelraVik_UserID"))
        {
            UIManager.m_instance.HideMy();
            UIManager.m_instance.ShowLogin(1);
        }
    }

    void GetForceUpdate()
    {
        HttpSession.GetSingleton().RequestForceUpdate(OnForceUpdateResult, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Same comparison as in UIMain: the first differing part decides, so a server 1.2.0 against a
    /// local 1.1.9 opens the forced-update page.
    /// </summary>
    void OnForceUpdateResult(string text, object args)
    {
        ForceUpdateInfo info = HttpProtocl.ConvertObject<ForceUpdateInfo>(text);

        var localVersion = Functions.GetVersionList(Application.version);

        var fromWeb = Functions.GetVersionList(info.version.Substring(1));

        bool sign = false;
        for (int i = 0; i < localVersion.Count && i < fromWeb.Count; i++)
        {
            if (fromWeb[i] != localVersion[i])
            {
                sign = fromWeb[i] > localVersion[i];
                break;
            }
        }


        if (sign)
        {
            UIManager.m_instance.ShowForceUpdate(info);
        }
    }
}
