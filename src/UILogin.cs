/*
 * Handles phone-number login. Start hides the tick images, wires the buttons and listens for the
 * end of editing on both inputs. The number is validated when editing ends and the password is
 * kept as typed. ClickLogin sends both only after the consent, non-empty and validity checks pass.
 * A successful reply saves the credentials, posts a daily login whose callback starts analytics,
 * returns to the calling page and resets the inputs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILogin : UIBaseMgr
{
    private string m_strAccount = string.Empty;
    private string m_strPassword = string.Empty;

    private const string m_strBtnBack = "UILogin_Btn_Back";
    private const string m_strBtnLogin = "UILogin_Button";
    private const string m_strBtnPsw = "UILogin_Btn_Psw";
    private const string m_strBtnEnroll = "UILogin_Btn_Enroll";
    private const string m_strBtnUser = "UILogin_User";
    private const string m_strBtnPrivate = "UILogin_Private";
    private const string m_strCheck = "UILogin_Check"; 

    private const string m_strInputAccount = "UILogin_Input_Account";
    private const string m_strInputPsw = "UILogin_Input_Psw";
    private const string m_strImgOK = "UILogin_Account_OK";
    private const string m_strImgCheck = "UILogin_CheckMark";

    private bool isConsented = false;
    private bool isCorrectNumber = false;

    /// <summary>
    /// Clicks on the consent box; its parity gives the consent state.
    /// </summary>
    private int m_iCheckCount = 0;

    /// <summary>
    /// Page LoginBack returns to, set through SetFrom.
    /// </summary>
    private int m_iFrom = 0;

    void Start()
    {
        GetGameObject(m_strImgOK).SetActive(false);
        GetGameObject(m_strImgCheck).SetActive(false);

        RegisterClickEvent(GetGameObject(m_strCheck), ClickCheck);

        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);
        RegisterClickEvent(GetGameObject(m_strBtnLogin), ClickLogin);
        RegisterClickEvent(GetGameObject(m_strBtnPsw), ClickModifyPassword);
        RegisterClickEvent(GetGameObject(m_strBtnEnroll), ClickEnroll);
        RegisterClickEvent(GetGameObject(m_strBtnUser), ClickUser);
        RegisterClickEvent(GetGameObject(m_strBtnPrivate), ClickPrivate);

        SetInputEvent(m_strInputAccount, m_strInputPsw);
    }

    public void SetFrom(int iFrom)
    {
        this.m_iFrom = iFrom;
    }

    void SetInputEvent(string inputName, string strPsw)
    {
        InputField input = GetGameObject(inputName).GetComponent<InputField>();
        input.onEndEdit.AddListener(a =>
        {
            InputEndEdit(input.text);
        });

        InputField inputPsw = GetGameObject(strPsw).GetComponent<InputField>();
        inputPsw.onEndEdit.AddListener(a =>
        {
            PasswordEndEdit(inputPsw.text);
        });
    }

    /// <summary>
    /// Clears the flag and tick first, so a later bad edit blocks login even though m_strAccount
    /// keeps the last good number. Fewer than 11 characters fail before the phone check, and only a
    /// passing number is stored.
    /// </summary>
    void InputEndEdit(string strContent)
    {
        GetGameObject(m_strImgOK).SetActive(false);
        isCorrectNumber = false;

        if (strContent.Length < 11)
        {
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
            return;
        }

        if (Functions.IsMobilePhone(strContent))
        {
            isCorrectNumber = true;
            GetGameObject(m_strImgOK).SetActive(true);
            m_strAccount = strContent;
        }
        else
        {
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
        }
    }

    void PasswordEndEdit(string strContent)
    {
        m_strPassword = strContent;
    }

    /// <summary>
    /// Empties both fields, then refills the account from storage when the saved-account key
    /// exists.
    /// </summary>
    void SetDefaultInput()
    {
        GetGameObject(m_strInputAccount).GetComponent<InputField>().text = string.Empty;

        if (PlayerPrefs.HasKey("MelraVik_Account"))
        {
            GetGameObject(m_strInputAccount).GetComponent<InputField>().text = PlayerPrefsManager.Account;
        }
        
        GetGameObject(m_strInputPsw).GetComponent<InputField>().text = string.Empty;
    }

    /// <summary>
    /// Odd counts mean consented: the first click ticks, the second unticks, the third ticks again.
    /// </summary>
    void ClickCheck(GameObject go)
    {
        this.m_iCheckCount++;

        if(m_iCheckCount % 2 == 1)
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

    /// <summary>
    /// Without a stored user ID key the panel returns to the main page; otherwise it returns to the
    /// page given by SetFrom.
    /// </summary>
    void ClickBack(GameObject go)
    {
        if (!PlayerPrefs.HasKey("MelraVik_UserID"))
        {
            UIManager.m_instance.LoginBackToMain();
            return;
        }

        UIManager.m_instance.LoginBack(this.m_iFrom);
    }

    /// <summary>
    /// Checks run in the order consent, account, password, number validity, and only the first
    /// failure is shown.
    /// </summary>
    void ClickLogin(GameObject go)
    {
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

        if(!isCorrectNumber)
        {
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
            return;
        }

        HttpSession.GetSingleton().Login(m_strAccount, m_strPassword, OnLoginResult, Time.realtimeSinceStartup);
    }

   void OnLoginResult(string text, object args)
    {
        Debug.Log(text);
        SCLogon sc = HttpProtocl.ConvertObject<SCLogon>(text);
        if (sc.result == "suc")
        {
            Debug.Log("-----suc code:" + sc.suc_code.ToString());
            UIManager.m_instance.ShowBroadcast("登录成功！");

            //保存用户名、密码、账号
            PlayerPrefsManager.Account = m_strAccount;
            PlayerPrefsManager.Password = m_strPassword;
            PlayerPrefsManager.UserID = sc.suc_code;

            // Writes the saved values to disk at once.
            PlayerPrefs.Save();

            Singleton< JsonMgr >.Instance.SetUserInfo(m_strAccount, m_strPassword, sc.suc_code);

            // Runs after the values above are saved, because SetLog reads the user ID back from
            // storage.
            SetLog();

            UIManager.m_instance.LoginBack(this.m_iFrom);

            // Runs after LoginBack, clearing the password field and restoring the saved number.
            SetDefaultInput();
        }
        else
        {
            // Codes 100, 101 and 102 show a message; any other code is only logged.
            switch (sc.err_code)
            {
                case 100:
                    UIManager.m_instance.ShowBroadcast(">_<查找不到用户，请先完成注册");
                    break;
                case 101:
                    UIManager.m_instance.ShowBroadcast("密码不正确");
                    break;
                case 102:
                    UIManager.m_instance.ShowBroadcast("此账号登录设备超过3台");
                    break;
                default:
                    break;
            }

            Debug.Log("-----error code:" + sc.err_code.ToString());
        }
    }

    void SetLog()
    {
        if (PlayerPrefs.HasKey("MelraVik_UserID"))
        {
            int iUserID = PlayerPrefsManager.UserID;
            HttpSession.GetSingleton().DailyLogin(iUserID, OnLogResult, Time.realtimeSinceStartup);
        }
    }

    /// <summary>
    /// Runs whatever the daily-login reply says. It starts the analytics library with the app key
    /// and enables its logging only in debug builds. Then it signs in the user ID and records a
    /// login event carrying it.
    /// </summary>
    void OnLogResult(string text, object args)
    {
        Debug.Log("OnLogResult:" + text);

        Umeng.Analytics.StartWithAppKeyAndChannelId(Define.UmengAppKey, "umeng");
        Umeng.Analytics.SetLogEnabled(Debug.isDebugBuild);

        Debug.Log("Umeng GetTestDeviceInfo:" + Umeng.Analytics.GetTestDeviceInfo());

        Umeng.GA.ProfileSignIn(PlayerPrefsManager.UserID.ToString());

        string str = "userid:" + PlayerPrefsManager.UserID.ToString();
        Umeng.Analytics.Event("event_login", str);
    }

    void ClickModifyPassword(GameObject go)
    {
        UIManager.m_instance.ShowResetPsw();
    }

    void ClickEnroll(GameObject go)
    {
        UIManager.m_instance.ShowEnroll();
    }

    /// <summary>
    /// The user and private agreement URLs are opened with 1 and 2 respectively.
    /// </summary>
    void ClickUser(GameObject go)
    {
        UIManager.m_instance.ShowAgreement(HttpServerURL.UserUrl, 1);
    }

    void ClickPrivate(GameObject go)
    {
        UIManager.m_instance.ShowAgreement(HttpServerURL.PrivateUrl, 2);
    }
}
