/*
 * Shows the share page, with the user ID as the invite code and the coin reward fetched from the
 * server, and slides in from the right whenever it is enabled. SetInfo runs only from Start, so
 * the values are set on the first show and not refreshed on later ones.
 */
using UnityEngine;
using DG.Tweening;

public class UIShare : UIBaseMgr
{
    private const string m_strBtnBack = "UIShare_Btn_Back";
    private const string m_textInvite = "UIShare_Text_Code";
    private const string m_textCoin = "UIShare_Text_Coin";

    private int m_iFrom; // 0:主界面 1:我的玩币

    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);

        SetInfo();
    }

    void OnEnable()
    {
        WindowAppear();
    }

    public void SetFrom(int iFrom)
    {
        m_iFrom = iFrom;
    }

    public virtual void WindowAppear()
    {
        this.transform.localPosition = new Vector3(800, 0, 0);
        this.transform.DOLocalMoveX(0, 0.2f);
    }

    void SetInfo()
    {
        // The invite code shown is the stored user ID.
        SetLabelText(m_textInvite, PlayerPrefsManager.UserID.ToString());
        HttpSession.GetSingleton().RequestPage(OnPageResult, Time.realtimeSinceStartup);
    }

    void OnPageResult(string text, object args)
    {
        Debug.Log("OnPageResult:" + text);
        SCPageInfo info = HttpProtocl.ConvertObject<SCPageInfo>(text);
        // Example: a Sharing_Wb of 5 gives the label "5个玩币~".
        string strCoin = string.Format("{0}个玩币~", info.Sharing_Wb);
        SetLabelText(m_textCoin, strCoin);
    }

    void ClickBack(GameObject go)
    {
        // Only a value of 1 reopens the My screen; with 0 the page just slides out, leaving
        // whatever is behind it.
        if (m_iFrom == 1)
        {
            UIManager.m_instance.ShowMy();
        }
        this.transform.localPosition = new Vector3(0, 0, 0);
        this.transform.DOLocalMoveX(800, 0.2f).OnComplete(HidePage);
    }

    void HidePage()
    {
        this.gameObject.SetActive(false);
    }
}
