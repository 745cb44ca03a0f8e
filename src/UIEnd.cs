/*
 * End-of-game panel with four buttons. Continue restarts through UIManager with the game info
 * stored by SetGameInfo, Invite hides the panel and then opens sharing, and Close and Relax only
 * hide it.
 */
using UnityEngine;

public class UIEnd : UIBaseMgr
{
    private const string m_strBtnClose = "UIEnd_Close";
    private const string m_strBtnContinue = "UIEnd_Continue";
    private const string m_strBtnInvite = "UIEnd_Invite";
    private const string m_strBtnRelax = "UIEnd_Relax";
    private const string m_strHint = "UIEnd_Hint";

    private GameListInfo m_glInfo;

    // Start is called before the first frame update
    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnClose), ClickClose);
        RegisterClickEvent(GetGameObject(m_strBtnContinue), ClickContinue);
        RegisterClickEvent(GetGameObject(m_strBtnInvite), ClickInvite);
        RegisterClickEvent(GetGameObject(m_strBtnRelax), ClickRelax);
    }

    /// <summary>
    /// Must be called before Continue is clicked, since ClickContinue passes this stored value
    /// straight to StartGame.
    /// </summary>
    public void SetGameInfo(GameListInfo game)
    {
        m_glInfo = game;
    }

    public void ShowHint(bool show)
    {
        GetGameObject(m_strHint).SetActive(show);
    }

    private void ClickClose(GameObject go)
    {
        Hide();
    }

    private void ClickContinue(GameObject go)
    {
        UIManager.m_instance.StartGame(m_glInfo);
        Hide();
    }

    private void ClickInvite(GameObject go)
    {
        // Hide runs before ShowShare, so the share view opens with this panel already hidden.
        Hide();
        UIManager.m_instance.ShowShare();
    }

    private void ClickRelax(GameObject go)
    {
        Hide();
    }
}
