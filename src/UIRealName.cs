/*
 * Collects a name and an ID number for real-name verification, checks each field when editing
 * ends, and sends them to the server. The end-edit handlers set m_isChinese and m_isCorrectID, and
 * ClickSubmit does nothing unless both are true. On success, the success page is shown with the
 * name, ID and m_strFrom, and the info is saved in JsonMgr. SetFrom should be called first so that
 * both back paths return to the right screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRealName : UIBaseMgr
{
    private const string m_strBtnBack = "UIRealName_Btn_Back";
    private const string m_strBtnSubmit = "UIRealName_Button";
    private const string m_strInputName = "UIRealName_Input_Name";
    private const string m_strInputID = "UIRealName_Input_ID";

    /// <summary>
    /// Passed unchanged to RealBackToMain and ShowRealSucceed to pick the screen to return to.
    /// </summary>
    private string m_strFrom;
    private string m_strName = string.Empty;
    private string m_strID = string.Empty;
    private bool m_isChinese;
    private bool m_isCorrectID;

    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);
        RegisterClickEvent(GetGameObject(m_strBtnSubmit), ClickSubmit);

        SetInputEvent(m_strInputName, m_strInputID);
    }

    void SetInputEvent(string inputName, string inputID)
    {
        InputField input = GetGameObject(inputName).GetComponent<InputField>();
        // Each listener reads the field's text itself instead of using the callback argument.
        input.onEndEdit.AddListener((a) => { InputEndEdit(input.text); });

        InputField inputCard = GetGameObject(inputID).GetComponent<InputField>();
        inputCard.onEndEdit.AddListener((a) => { IDEndEdit(inputCard.text); });
    }

    void InputEndEdit(string strContent)
    {
        // After an invalid entry, m_strName keeps the last valid name, but the cleared flag blocks
        // submission.
        if (Functions.IsChineseString(strContent))
        {
            m_strName = strContent;
            m_isChinese = true;
        }
        else
        {
            UIManager.m_instance.ShowBroadcast("您输入的姓名含有非中文字符");
            m_isChinese = false;
        }
    }

    void IDEndEdit(string strContent)
    {
        // Input shorter than 15 characters is rejected without calling CheckIDCard18; a
        // 14-character entry sets m_isCorrectID to false straight away.
        if (strContent.Length < 15)
        {
            UIManager.m_instance.ShowBroadcast("您输入的身份证号码有误");
            m_isCorrectID = false;
        }
        else
        {
            if (Functions.CheckIDCard18(strContent))
            {
                m_strID = strContent;
                m_isCorrectID = true;
            }
            else
            {
                UIManager.m_instance.ShowBroadcast("您输入的身份证号码有误");
                m_isCorrectID = false;
            }
        }
    }

    void ClickBack(GameObject go)
    {
        UIManager.m_instance.RealBackToMain(m_strFrom);
    }

    void ClickSubmit(GameObject go)
    {
        // Shows no message when a flag is false, since the end-edit handlers already broadcast the
        // error.
        if (m_isChinese && m_isCorrectID)
        {
            HttpSession.GetSingleton().RealName(PlayerPrefsManager.UserID, m_strName, m_strID, OnRealNameResult, Time.realtimeSinceStartup);
        }
    }

    void OnRealNameResult(string text, object args)
    {
        Debug.Log(text);
        SCLogon info = HttpProtocl.ConvertObject<SCLogon>(text);
        if (info.result == "suc")
        {
            Debug.Log("-----suc code:" + info.suc_code);
            UIManager.m_instance.ShowRealSucceed(m_strName, m_strID, m_strFrom);
            // The verified name and ID are stored only after the server reports success.
            Singleton<JsonMgr>.Instance.SetRealInfo(m_strName, m_strID);
        }
        else
        {
            switch(info.err_code)
            {
                // Only error codes 100 and 101 get a broadcast; any other code is only logged.
                case 100:
                    UIManager.m_instance.ShowBroadcast("用户名不存在");
                    break;
                case 101:
                    UIManager.m_instance.ShowBroadcast("系统原因失败");
                    break;
            }
            Debug.Log("-----error code:" + info.err_code);
        }
    }

    public void SetFrom(string from)
    {
        m_strFrom = from;
    }
}
