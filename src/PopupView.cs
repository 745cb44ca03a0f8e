/*
 * Drives a popup whose text and go-to action both depend on an origin code stored by SetFrom.
 * UIManager activates it and then calls SetFrom before SetContent, because the text is looked up
 * by that code. The close and mask buttons only hide it, while the go-to button hides it and then
 * routes by the code.
 */
using UnityEngine;
using DG.Tweening;

public class PopupView : UIBaseMgr
{
    const string m_strBtnClose = "Popup_Close";
    const string m_strBtnGoto = "Popup_Goto";
    const string m_strBtnCancel = "Popup_Mask";

    const string m_strTitle = "Popup_Title";
    const string m_strContent = "Popup_Content";
    const string m_strBtnText = "Popup_BtnText";

    private int m_iFrom;
    private string m_strFrom;

	void Start () 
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
        // Code 1 opens the real-name screen and passes the stored screen name so it can return
        // there. Code 2 starts the game Define.ThoughtKingID, and any other code only hides.
        switch (m_iFrom)
        {
            case 1:
                UIManager.m_instance.ShowRealName(m_strFrom);
                break;
            case 2:
                UIManager.m_instance.ShowGameStart(Define.ThoughtKingID);
                break;
        }
    }

    public void SetFrom(int from, string fromName)
    {
        m_iFrom = from;
        m_strFrom = fromName;
    }

    public void SetContent()
    {
        ShowText st = JsonMgr.Instance.RequirePopupText(m_iFrom);
        string content = st.m_text;
        // A placeholder equal to Define.AppGameName is swapped for the app name from the version
        // data.
        if(content.Contains(Define.AppGameName))
        {
            content = content.Replace(Define.AppGameName, JsonMgr.Instance.QueryGameVersion("app.name"));
        }
        SetLabelText(m_strContent, content);
        SetLabelText(m_strBtnText, st.m_button);
    }

    void OnButtonEffect(GameObject go)
    {
        // Grows to 1.1 over 0.4 s, then a second tween delayed by 0.4 s shrinks it back to 1 in
        // 0.1 s, so the pulse lasts 0.5 s.
        go.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f);
        go.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetDelay(0.4f);
    }
}
