/*
 * A grade-selection window. Submit sends the stage and grade held in PlayerDataModel to the
 * server, and only a successful reply saves them in JsonMgr and closes the window, while the mask
 * and close buttons hide it without sending anything.
 */
using UnityEngine;

public class UIPopupGrade : UIWindowBase
{
    private const string m_strMask = "PopupG_Mask";
    private const string m_strClose = "PopupG_Close";
    private const string m_strSubmit = "PopupG_Submit";
    private void Start()
    {
        RegisterClickEvent(m_strMask, ClickClose);
        RegisterClickEvent(m_strClose, ClickClose);
        RegisterClickEvent(m_strSubmit, ClickSubmit);
    }

    void ClickClose(GameObject go)
    {
        HideWindow();
    }

    /// <summary>
    /// A grade left at _middle_2 is changed to _primary_3 for a primary stage or _high_2 for a high
    /// stage before sending; for other stages it is sent unchanged.
    /// </summary>
    void ClickSubmit(GameObject go)
    {
        Debug.Log(Singleton<PlayerDataModel>.Instance.Stage.ToString() + " Grade:" + Singleton<PlayerDataModel>.Instance.Grade.ToString());

        int iStage = Singleton<PlayerDataModel>.Instance.Stage;

        if (Singleton<PlayerDataModel>.Instance.Grade == (int)GradeType._middle_2) {
            if (iStage == (int)GradeType._primary)
            {
                Singleton<PlayerDataModel>.Instance.Grade = (int)GradeType._primary_3;
            }
            else if (iStage == (int)GradeType._high)
            {
                Singleton<PlayerDataModel>.Instance.Grade = (int)GradeType._high_2;
            }
        }

        HttpSession.GetSingleton().SelectGrade(PlayerPrefsManager.UserID, Singleton<PlayerDataModel>.Instance.Stage, Singleton<PlayerDataModel>.Instance.Grade, OnGradeResult, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// On failure the window stays open, and error 100 also shows a broadcast message.
    /// </summary>
    void OnGradeResult(string text, object args)
    {
        Debug.Log(text);

        SCLogon scLogon = HttpProtocl.ConvertObject<SCLogon>(text);

        if (scLogon.result == "suc")
        {
            Debug.Log("-----suc code:" + scLogon.suc_code.ToString());

            Singleton<JsonMgr>.Instance.SetGradeInfo(Singleton<PlayerDataModel>.Instance.Stage, Singleton<PlayerDataModel>.Instance.Grade);
            HideWindow();
        }
        else
        {
            if (scLogon.err_code == 100) {
                UIManager.m_instance.ShowBroadcast("没有这个用户");
            }

            Debug.Log("-----error code:" + scLogon.err_code.ToString());
        }
    }
}
