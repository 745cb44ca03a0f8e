/*
 * Same end-of-game flow as the vertical panel, under different object names. Continue starts the
 * game from the info set by SetGameInfo, and Invite hides the panel and then opens sharing. Close
 * and Relax hide through HideWindow, which only calls Hide.
 */
using UnityEngine;

public class UIEndHorizontal : UIBaseMgr
{
    private const string m_strBtnClose = "UIEndH_Close";
    private const string m_strBtnContinue = "UIEndH_Continue";
    private const string m_strBtnInvite = "UIEndH_Invite";
    private const string m_strBtnRelax = "UIEndH_Relax";
    private const string m_strHint = "UIEndH_Hint";

    private GameListInfo m_glInfo;

    // Start is called before the first frame update
    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnClose), ClickClose);
        RegisterClickEvent(GetGameObject(m_strBtnContinue), ClickContinue);
        RegisterClickEvent(GetGameObject(m_strBtnInvite), ClickInvite);
        RegisterClickEvent(GetGameObject(m_strBtnRelax), ClickRelax);
    }

    public void SetGameInfo(GameListInfo game)
    {
        m_glInfo = game;
    }

    public void ShowHint(bool show)
    {
        GetGameObject(m_strHint).SetActive(show);
    }

    private void HideWindow()
    {
        Hide();
    }

    private void HideAll()
    {
        Hide();
    }

    private void ClickClose(GameObject go)
    {
        HideWindow();
    }

    private void ClickContinue(GameObject go)
    {
        // StartGame is called before the panel hides, using whatever SetGameInfo last stored.
        UIManager.m_instance.StartGame(m_glInfo);
        HideWindow();
    }

    private void ClickInvite(GameObject go)
    {
        HideAndInvite();
    }

    /// <summary>
    /// The panel is hidden first so the share view is shown after it has gone.
    /// </summary>
    private void HideAndInvite()
    {
        Hide();
        UIManager.m_instance.ShowShare();
    }

    private void ClickRelax(GameObject go)
    {
        HideWindow();
    }
}
