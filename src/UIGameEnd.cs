/*
 * Result panel after a round. SetEndInfo writes the coin and rate texts, shows the fail marker and
 * plays the success or fail sound, with 60% as the pass line. Both continue buttons close the game
 * and reopen the start screen for the same game id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameEnd : UIBaseMgr
{
    private const string m_btnClose = "UIGameEnd_Close";
    private const string m_btnGoon = "UIGameEnd_Goon";
    private const string m_btnGo = "UIGameEnd_Go";
    private const string m_textCoin = "UIGameEnd_Coin";
    private const string m_textRate = "UIGameEnd_Rate";
    private const string m_objFail = "UIGameEnd_Fail";

    private int m_iGameID;

    // Start is called before the first frame update
    void Start()
    {
        RegisterClickEvent(m_btnClose, ClickClose);
        RegisterClickEvent(m_btnGoon, ClickGoon);
        RegisterClickEvent(m_btnGo, ClickGoon);
    }

    public void SetEndInfo(int iCoin, int gameid, double rate, int num)
    {
        m_iGameID = gameid;
        // Placeholder {1} is the rate and {0} is the coin count, so SetEndInfo(30, 5, 75, 10)
        // shows 75% and 30 coins.
        string strTempOne = string.Format("闯关成功，你的闯关率为{1}%，获得<size=\"50\"><color=\"#FF3728\">{0}个</color></size>玩币。", iCoin, rate);
        SetLabelText(m_textCoin, strTempOne);
        string strTempTwo = string.Format("本轮共计{0}关，你的闯关率低于60%，失败了哦", num);
        SetLabelText(m_textRate, strTempTwo);
        // A rate of exactly 60 counts as a pass: no fail marker and the success sound.
        GetGameObject(m_objFail).SetActive(rate < 60);

        if (rate >= 60)
        {
            SoundMgr.Instance.PlaySucceed();
        }
        else
        {
            SoundMgr.Instance.PlayFail();
        }
    }

    private void ClickClose(GameObject go)
    {
        UIManager.m_instance.HideGame();
    }

    private void ClickGoon(GameObject go)
    {
        UIManager.m_instance.HideGame();
        UIManager.m_instance.ShowGameStart(m_iGameID);
    }

}
