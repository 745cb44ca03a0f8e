/*
 * Runs a sign-up form. The three input fields store their text when editing ends, the phone field
 * is also checked as a mobile number then, and a tick box toggles consent. ClickEnroll checks
 * consent, then that account and password are present, then the phone check, and only then sends
 * the request through HttpSession. On success the credentials and returned user id go to
 * PlayerPrefsManager and the form is cleared. A daily-login request follows, whose reply starts
 * Umeng analytics and calls into the current Android activity.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnroll : UIBaseMgr
{
    private const string m_strBtnBack = "UIEnroll_Btn_Back";
    private const string m_strBtnEnroll = "UIEnroll_Button";
    private const string m_strBtnShow = "UIEnroll_Psw_Btn";
    private const string m_strBtnUser = "UIEnroll_User";
    private const string m_strBtnPrivate= "UIEnroll_Private";
    private const string m_strCheck = "UIEnroll_Check";

    private const string m_strInputAccount = "UIEnroll_Input_Phone";
    private const string m_strInputPsw = "UIEnroll_Input_Psw";
    private const string m_strInputInvite = "UIEnroll_Input_Invite";

    private const string m_strImgShow = "UIEnroll_Psw_Show";
    private const string m_strImgHide = "UIEnroll_Psw_Hide";
    private const string m_strImgCheck = "UIEnroll_CheckMark";

    private string m_strAccount = string.Empty;
    private string m_strPassword = string.Empty;
    private string m_strInvite = string.Empty;
    private bool isConsented = false;
    private bool isCorrectNumber = false;
    private bool isShow = false;
    /// <summary>
    /// Counts every tick-box click. Its parity decides consent, so odd-numbered clicks consent.
    /// </summary>
    private int m_iCheckCount = 0;

    private InputField m_inputPsw;

    // Start is called before the first frame update
    void Start()
    {
        m_inputPsw = GetGameObject(m_strInputPsw).GetComponent<InputField>();

        GetGameObject(m_strImgCheck).SetActive(false);

        RegisterClickEvent(GetGameObject(m_strCheck), ClickCheck);
        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);
        RegisterClickEvent(GetGameObject(m_strBtnEnroll), ClickEnroll);
        RegisterClickEvent(GetGameObject(m_strBtnShow), ClickSwitchStatus);

        RegisterClickEvent(GetGameObject(m_strBtnUser), ClickUser);
        RegisterClickEvent(GetGameObject(m_strBtnPrivate), ClickPrivate);

        // The listeners read each field's text when editing ends, so the stored strings change
        // only when a field is submitted or loses focus, not on each keystroke.
        SetInputEvent(m_strInputAccount, m_strInputPsw, m_strInputInvite);

        SetStatus();
    }

    private void SetStatus()
    {
        GetGameObject(m_strImgShow).SetActive(isShow);
        GetGameObject(m_strImgHide).SetActive(!isShow);
    }

    private void SetInputEvent(string inputName, string strPsw, string strInvite)
    {
        InputField input = GetGameObject(inputName).GetComponent<InputField>();
        input.onEndEdit.AddListener(_ => InputEndEdit(input.text));

        InputField inputPsw = GetGameObject(strPsw).GetComponent<InputField>();
        inputPsw.onEndEdit.AddListener(_ => PasswordEndEdit(inputPsw.text));

        InputField inputInvite = GetGameObject(strInvite).GetComponent<InputField>();
        inputInvite.onEndEdit.AddListener(_ => InviteEndEdit(inputInvite.text));
    }

    private void InputEndEdit(string strContent)
    {
        isCorrectNumber = false;
        m_strAccount = strContent;

        // Under 11 characters is rejected early; each edit replaces the number and clears the
        // earlier check.
        if (strContent.Length < 11)
        {
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
            return;
        }

        // Only input of 11 or more characters reaches this test. Only a pass sets the flag that
        // ClickEnroll needs, and a fail shows the same message as the length check.
        if (Functions.IsMobilePhone(strContent))
        {
            isCorrectNumber = true;
        }
        else
        {
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
        }
    }

    private void PasswordEndEdit(string strContent)
    {
        m_strPassword = strContent;
    }

    private void InviteEndEdit(string strContent)
    {
        m_strInvite = strContent;
    }

    private void ClickCheck(GameObject go)
    {
        // The first click makes the count 1, which consents and shows the mark. A second click
        // makes it 2 and clears both.
        m_iCheckCount++;
        if (m_iCheckCount % 2 == 1)
        {
            isConsented = true;
            GetGameObject(m_strImgCheck).SetActive(true);
        }
        else
        {
            isConsented = false;
            GetGameObject(m_strImgCheck).SetActive(false);
        }
    }

    private void ClickBack(GameObject go)
    {
        // A saved user id decides the way back. Without the key the enroll view is just hidden;
        // with it the flow returns to the personal view. The form is cleared in both cases.
        if (!PlayerPrefs.HasKey("MelraVik_UserID"))
        {
            UIManager.m_instance.HideEnroll();
        }
        else
        {
            UIManager.m_instance.EnrollBackToMy();
        }

        SetDefaultInput();
    }

    private void ClickSwitchStatus(GameObject go)
    {
        isShow = !isShow;
        SetStatus();

        // ForceLabelUpdate follows so the text already typed is redrawn in the new mode straight
        // away.
        m_inputPsw.contentType = isShow ? InputField.ContentType.Standard : InputField.ContentType.Password;

        m_inputPsw.ForceLabelUpdate();
    }

    private void ClickEnroll(GameObject go)
    {
        // Checks stop at the first failure, so with no consent and empty fields only the agreement
        // message appears. The length tests catch only empty strings. Phone validity comes from
        // the flag set when the account field was last edited.
        if (!isConsented)
        {
            UIManager.m_instance.ShowBroadcast("您还没有同意用户协议");
            return;
        }

        if (m_strAccount.Length < 1)
        {
            UIManager.m_instance.ShowBroadcast("请输入手机号");
            return;
        }

        if (m_strPassword.Length < 1)
        {
            UIManager.m_instance.ShowBroadcast("请输入密码");
            return;
        }

        if (!isCorrectNumber)
        {
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
            return;
        }

        HttpSession.GetSingleton().Enroll(m_strAccount, m_strPassword, m_strInvite, Define.Channel, OnEnrollResult, Time.realtimeSinceStartup);
    }

    private void OnEnrollResult(string text, object args)
    {
        Debug.Log(text);
        var scLogon = HttpProtocl.ConvertObject<SCLogon>(text);
        if (scLogon.result == "suc")
        {
            Debug.Log("-----suc code:" + scLogon.suc_code);
            UIManager.m_instance.ShowBroadcast("注册成功！");
            PlayerPrefsManager.Account = m_strAccount;
            PlayerPrefsManager.Password = m_strPassword;
            PlayerPrefsManager.UserID = scLogon.suc_code;
            SetDefaultInput();
            // SetLog reads the user id back from PlayerPrefsManager, so it must run after UserID
            // is set above.
            SetLog();

            UIManager.m_instance.EnrollBackToMy();
        }
        else
        {
            Debug.Log("-----error code:" + scLogon.err_code);
            // Only codes 100 and 101 show a message; any other code is logged and nothing is
            // shown.
            switch (scLogon.err_code)
            {
                case 100:
                    UIManager.m_instance.ShowBroadcast("用户名重复");
                    break;
                case 101:
                    UIManager.m_instance.ShowBroadcast("单设备注册超过3个账号");
                    break;
            }
        }
    }

    private void SetLog()
    {
        int userID = PlayerPrefsManager.UserID;
        HttpSession.GetSingleton().DailyLogin(userID, OnLogResult, Time.realtimeSinceStartup);
    }

    private void OnLogResult(string text, object args)
    {
        Debug.Log("OnLogResult:" + text);


        // Analytics start only after the daily-login reply arrives, with log output enabled only
        // in debug builds. The profile sign-in and the login event both carry the stored user id.
        Umeng.Analytics.StartWithAppKeyAndChannelId(Define.UmengAppKey, "umeng");
        Umeng.Analytics.SetLogEnabled(Debug.isDebugBuild);

        Debug.Log("Umeng GetTestDeviceInfo:" + Umeng.Analytics.GetTestDeviceInfo());

        Umeng.GA.ProfileSignIn(PlayerPrefsManager.UserID.ToString());

        var eventAttributes = "userid:" + PlayerPrefsManager.UserID.ToString();
        Umeng.Analytics.Event("event_login", eventAttributes);

        // Reaches the current Android activity through UnityPlayer's static currentActivity field
        // and calls its JLRegister method with no arguments. This relies on running on Android.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Debug.Log("UIEnroll------ js " + jc);
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Debug.Log("UIEnroll------ jo " + jo);
        jo.Call("JLRegister");
    }

    public void FromAndroid(string content)
    {
        Debug.Log("<<<< FromAndroid  " + content);
    }

    /// <summary>
    /// Clears the stored strings, the phone check and the visible field text, but leaves consent
    /// and its mark as they were.
    /// </summary>
    private void SetDefaultInput()
    {
        m_strAccount = string.Empty;
        m_strPassword = string.Empty;
        m_strInvite = string.Empty;
        isCorrectNumber = false;
        GetGameObject(m_strInputAccount).GetComponent<InputField>().text = string.Empty;
        GetGameObject(m_strInputPsw).GetComponent<InputField>().text = string.Empty;
        GetGameObject(m_strInputInvite).GetComponent<InputField>().text = string.Empty;
    }

    private void ClickUser(GameObject go)
    {
        // The second argument picks the agreement window's title: 1 for this link, 2 for the
        // privacy link below.
        UIManager.m_instance.ShowAgreement(HttpServerURL.UserUrl, 1);
    }

    private void ClickPrivate(GameObject go)
    {
        UIManager.m_instance.ShowAgreement(HttpServerURL.PrivateUrl, 2);
    }

}
