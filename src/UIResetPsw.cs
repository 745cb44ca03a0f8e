/*
 * Changes the password for a phone number. The phone is checked when editing ends, and the old and
 * new passwords are stored as typed. ClickSubmit checks the fields in order before calling
 * ResetPassword. On success, the saved password is updated only if one already exists, the inputs
 * are cleared and UIManager hides the panel; back also clears the inputs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResetPsw : UIBaseMgr
{
    private const string m_strBtnBack = "UIResetPsw_Btn_Back";
    private const string m_strBtnSubmit = "UIResetPsw_Button";
    private const string m_strBtnContact = "UIResetPsw_Btn_Contact";
    private const string m_strInputAccount = "UIResetPsw_Input_Phone";
    private const string m_strInputPsw = "UIResetPsw_Input_Psw";
    private const string m_strInputAgain = "UIResetPsw_Input_Again";

    private string m_strAccount = string.Empty;
    /// <summary>
    /// Old password, taken from the Psw field.
    /// </summary>
    private string m_strPassword = string.Empty;
    /// <summary>
    /// New password, taken from the field named Again.
    /// </summary>
    private string m_strNewPass = string.Empty;

    private bool isCorrectNumber;

    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);
        RegisterClickEvent(GetGameObject(m_strBtnSubmit), ClickSubmit);
        RegisterClickEvent(GetGameObject(m_strBtnContact), ClickContact);

        SetInputEvent(m_strInputAccount, m_strInputPsw, m_strInputAgain);
    }

    void SetInputEvent(string inputName, string strPsw, string strAgain)
    {
        InputField input = GetGameObject(inputName).GetComponent<InputField>();
        input.onEndEdit.AddListener((a) => { InputEndEdit(input.text); });

        InputField inputPsw = GetGameObject(strPsw).GetComponent<InputField>();
        inputPsw.onEndEdit.AddListener((a) => { PasswordEndEdit(inputPsw.text); });

        InputField inputAgain = GetGameObject(strAgain).GetComponent<InputField>();
        inputAgain.onEndEdit.AddListener((a) => { NewPswEndEdit(inputAgain.text); });
    }

    void InputEndEdit(string strContent)
    {
        Debug.Log(strContent);
        // Input shorter than 11 characters is rejected before IsMobilePhone is tried. m_strAccount
        // changes only on a valid entry, so after an invalid one it keeps the old number but
        // isCorrectNumber blocks submission.
        if (strContent.Length < 11)
        {
            isCorrectNumber = false;
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
        }
        else
        {
            if (Functions.IsMobilePhone(strContent))
            {
                isCorrectNumber = true;
                m_strAccount = strContent;
            }
            else
            {
                isCorrectNumber = false;
                UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
            }
        }
    }

    void PasswordEndEdit(string strContent)
    {
        m_strPassword = strContent;
    }

    void NewPswEndEdit(string strContent)
    {
        m_strNewPass = strContent;
    }

    void ClickBack(GameObject go)
    {
        SetDefaultInput();
        UIManager.m_instance.HideResetPsw();
    }

    void ClickContact(GameObject go)
    {
    }

    /// <summary>
    /// Checks run in this order and stop at the first failure with its message: empty phone, empty
    /// old password, empty new password, new password equal to the old one, then an invalid phone.
    /// </summary>
    void ClickSubmit(GameObject go)
    {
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
        if (m_strNewPass.Length < 1)
        {
            UIManager.m_instance.ShowBroadcast("请输入新密码");
            return;
        }
        if (m_strPassword == m_strNewPass)
        {
            UIManager.m_instance.ShowBroadcast("旧密码和新密码不能相同");
            return;
        }
        if (!isCorrectNumber)
        {
            UIManager.m_instance.ShowBroadcast("您输入的手机号码有误");
            return;
        }
        HttpSession.GetSingleton().ResetPassword(m_strAccount, m_strPassword, m_strNewPass, OnResetResult, Time.realtimeSinceStartup);
    }

    void OnResetResult(string text, object args)
    {
        Debug.Log(text);
        SCLogon info = HttpProtocl.ConvertObject<SCLogon>(text);
        if (info.result == "suc")
        {
            Debug.Log("-----suc code:" + info.suc_code);
            UIManager.m_instance.ShowBroadcast("密码修改成功！");
            // The new password is written to PlayerPrefsManager only when a saved password already
            // exists under that key, so nothing is stored for a user who never saved one.
            if (PlayerPrefs.HasKey("MelraVik_Password"))
            {
                PlayerPrefsManager.Password = m_strNewPass;
            }
            SetDefaultInput();
            UIManager.m_instance.HideResetPsw();
        }
        else
        {
            Debug.Log("-----error code:" + info.err_code);
            // Only error codes 100 and 101 get a broadcast; other codes are only logged.
            switch (info.err_code)
            {
                case 100:
                    UIManager.m_instance.ShowBroadcast(">_<查找不到用户，请先完成注册");
                    break;
                case 101:
                    UIManager.m_instance.ShowBroadcast("旧密码不正确，请重新输入");
                    break;
            }
        }
    }

    void SetDefaultInput()
    {
        // Only the visible text is cleared; m_strAccount, both password strings and
        // isCorrectNumber keep their values until the next end-edit.
        GetGameObject(m_strInputAccount).GetComponent<InputField>().text = string.Empty;
        GetGameObject(m_strInputPsw).GetComponent<InputField>().text = string.Empty;
        GetGameObject(m_strInputAgain).GetComponent<InputField>().text = string.Empty;
    }
}
