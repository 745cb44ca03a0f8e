/*
 * A popup whose text and action depend on the type set by SetFrom, so SetFrom must come before
 * SetContent. The close button and the mask just hide it. The action button hides it and then
 * opens the real-name page with the stored origin name for type 1, requests a VIP payment for type
 * 3, and does nothing more for type 2.
 */
using UnityEngine;
using DG.Tweening;

public class UIPopup : UIBaseMgr
{
    private const string m_strBtnClose = "Popup_CloseH";
    private const string m_strBtnGoto = "Popup_GotoH";
    private const string m_strBtnCancel = "Popup_MaskH";
    private const string m_strContent = "Popup_ContentH";
    private const string m_strBtnText = "Popup_BtnTextH";

    private int m_iFrom;

    private string m_strFrom;

    void Start()
    {
        PointEnterEvent(GetGameObject(m_strBtnClose), OnButtonEffect);
        PointEnterEvent(GetGameObject(m_strBtnGoto), OnButtonEffect);
        PointEnterEvent(GetGameObject(m_strBtnCancel), OnButtonEffect);

        RegisterClickEvent(GetGameObject(m_strBtnClose), ClickClose);
        RegisterClickEvent(GetGameObject(m_strBtnCancel), ClickClose);
        RegisterClickEvent(GetGameObject(m_strBtnGoto), ClickGoto);
    }

    void ClickClose(GameObject go)
    {
        Hide();
    }

    void ClickGoto(GameObject go)
    {
        Hide();

        switch (m_iFrom)
        {
            case 1:
                UIManager.m_instance.ShowRealName(m_strFrom);
                break;
            case 2:

                break;
            case 3:
                int id = 1;
                HttpSession.GetSingleton().PayVIP(PlayerPrefsManager.UserID, id, OnPayResult, Time.realtimeSinceStartup);
                break;
        }
    }

    /// <summary>
    /// A successful payment opens the payment popup with the returned log list; a failure only
    /// logs.
    /// </summary>
    void OnPayResult(string text, object args)
    {
        Debug.Log(text);
        SCPayVIP scPay = HttpProtocl.ConvertObject<SCPayVIP>(text);

        if (scPay.result == "suc")
        {
            UIManager.m_instance.ShowPopupPay(scPay.GameLogList);
        }
        else
        {
            Debug.Log("OnPayResult error");
        }

    }

    public void SetFrom(int from, string fromName)
    {
        m_iFrom = from;

        m_strFrom = fromName;
    }

    /// <summary>
    /// The text is looked up by m_iFrom; where it contains Define.AppGameName, that text is
    /// replaced with the stored "app.name" value.
    /// </summary>
    public void SetContent()
    {
        ShowText info = Singleton<JsonMgr>.Instance.RequirePopupText(m_iFrom);

        string strInfo = info.m_text;
        if (strInfo.Contains(Define.AppGameName))
        {
            strInfo = strInfo.Replace(Define.AppGameName, Singleton<JsonMgr>.Instance.QueryGameVersion("app.name"));
        }
        SetLabelText(m_strContent, strInfo);
        SetLabelText(m_strBtnText, info.m_button);
    }

    /// <summary>
    /// Grows to 1.1 over 0.4 s, then after a 0.4 s delay shrinks back over 0.1 s, so the effect
    /// lasts half a second.
    /// </summary>
    void OnButtonEffect(GameObject go)
    {
        go.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f);
        go.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.1f).SetDelay(0.4f);
    }
}
