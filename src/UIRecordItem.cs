/*
 * Fills one row of the play-record list from a GameRecord: the date, play time and coins spent,
 * levels cleared with pass rate, and a title built from the app name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRecordItem : MonoBehaviour
{
    const string m_strTime = "RecordItem_Time";
    const string m_strGame = "RecordItem_Game";
    const string m_strPass = "RecordItem_Pass";
    const string m_strTitle = "RecordItem_GameTitle";

    Text m_textTime;
    Text m_textGame;
    Text m_textPass;
    Text m_textTitle;

    private void Start()
    {
        
    }

    private void FindComponents()
    {
        m_textTime = transform.Find(m_strTime).GetComponent<Text>();
        m_textGame = transform.Find(m_strGame).GetComponent<Text>();
        m_textPass = transform.Find(m_strPass).GetComponent<Text>();
        m_textTitle = transform.Find(m_strTitle).GetComponent<Text>();
    }

    public void SetInfo(GameRecord record)
    {
        // Child Text components are looked up on every SetInfo rather than in Start. That way
        // SetInfo works on a freshly instantiated row whose Start has not yet run.
        FindComponents();
        m_textTime.text = record.Date;
        string strTime = Functions.TimeConversion(record.Total_Duration);
        string strGameTime = string.Format("游玩{0},消耗{1}玩币", strTime, record.Deduct_WanBi);
        m_textGame.text = strGameTime;
        m_textPass.text = string.Format("闯{0}关，过关率{1}%", record.Total_Lines, record.Accuracy);
        m_textTitle.text = string.Format("《{0}》闯关数据", JsonMgr.Instance.QueryGameVersion("app.name"));
    }
}
