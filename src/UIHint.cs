/*
 * Shows a sliding panel with the quiz rules. On Start it wires three buttons and requests the rule
 * values from the server, filling the labels when the reply arrives. Each enable slides it in from
 * 800 units right over 0.2 seconds. Back slides it out before hiding, while Goto and Invite hide
 * it at once and open the game start or share screen.
 */
using UnityEngine;
using DG.Tweening;

public class UIHint : UIBaseMgr
{
    const string m_btnBack= "UIHint_Btn_Back";
    const string m_btnGoto = "UIHint_Btn_Goto";
    const string m_btnInvite = "UIHint_Btn_Invite"; 

    const string m_text = "UIHint_TextGame";
    const string m_textPS = "UIHint_Text_PS";
    const string m_text2 = "UIHint_Text2";

    void Start()
    {
        RegisterClickEvent(m_btnBack, ClickBack);
        RegisterClickEvent(m_btnGoto, ClickGoto);
        RegisterClickEvent(m_btnInvite, ClickInvite);

        SetText();
    }

    void OnEnable()
    {
        WindowAppear();
    }

    public virtual void WindowAppear()
    {
        this.transform.localPosition = new Vector3(800, 0, 0);
        this.transform.DOLocalMoveX(0, 0.2f);
    }

    void SetText()
    {
        // Start runs once per object, so the rule values are requested only on the first showing.
        HttpSession.GetSingleton().RequestPage(OnPageResult, Time.realtimeSinceStartup);

        string strGame = string.Format("你可以通过《{0}》游戏，在游戏中进行闯关", Singleton < JsonMgr >.Instance.QueryGameVersion("app.name"));
        SetLabelText(m_text, strGame);
    }

    void OnPageResult(string text, object args)
    {
        Debug.Log("OnPageResult:" + text);
        SCPageInfo sc = HttpProtocl.ConvertObject<SCPageInfo>(text);

        string strPS = string.Format("每轮闯{0}关，过一关得{1}个，未过关扣{2}个玩币", sc.Questions_Num, sc.Reward_Wb, sc.Deduct_Wb);
        SetLabelText(m_textPS, strPS);

        // Rich-text tags color and enlarge the reward amount.
        string str2 = string.Format("你与你的朋友各自可获得<color=\"#FF3939\"><size=37>{0}个玩币</size></color>哦", sc.Sharing_Wb);
        SetLabelText(m_text2, str2);
    }

    void ClickBack(GameObject go)
    {
        this.transform.localPosition = Vector3.zero;
        this.transform.DOLocalMoveX(800, 0.2f).OnComplete(Hide);
    }

    void ClickGoto(GameObject go)
    {
        Hide();
        UIManager.m_instance.ShowGameStart(Define.ThoughtKingID);
    }

    void ClickInvite(GameObject go)
    {
        Hide();
        UIManager.m_instance.ShowShare();
    }
}
