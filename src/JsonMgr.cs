/*
 * Keeps the player record, popup texts, version strings and question list in one shared instance.
 * LoadJson reads the player record from a JSON file under the persistent data path, blanking it
 * when no file exists, and then loads popup texts from a bundled resource. Each setter updates the
 * record and rewrites the whole file. Version and question data live only in memory.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// 读取json
public class JsonMgr : Singleton<JsonMgr>
{
    // 载入json
    public void LoadJson()
    {
        // 载入玩家存档
        UserRecordLoad();

        // 载入弹窗文字
        LoadPopupText();
    }
    

    // 弹窗文字
    private PopupText m_ptText = new PopupText();

    // 载入小弹窗文字
    public void LoadPopupText()
    {
        // Replaces the whole PopupText object; keys absent from the JSON leave those fields null.
        string strText = Resources.Load<TextAsset>("popuptext").text;
        m_ptText = JsonConvert.DeserializeObject<PopupText>(strText);
    }

    // 关键字获取弹窗文字
    public ShowText RequirePopupText(int iFrom)
    {
        ShowText st = new ShowText();
        // 1 picks the real_ pair, 2 the pass_ pair and 3 the vip_ pair; any other value returns a
        // ShowText with both fields null.
        switch (iFrom)
        {
            case 1:
                st.m_text = m_ptText.real_content;
                st.m_button = m_ptText.real_button;
                break;
            case 2:
                st.m_text = m_ptText.pass_content;
                st.m_button = m_ptText.pass_button;
                break;
            case 3:
                st.m_text = m_ptText.vip_content;
                st.m_button = m_ptText.vip_button;
                break;
        }
        return st;
    }


    // 玩家存档
    private readonly string m_strUserPath = string.Format("{0}/{1}.json", Application.persistentDataPath, "UserRecord");
    private UserInfoRecord m_urInfo = new UserInfoRecord();

    // 本地是否保存玩家存档
    public bool UserHasData()
    {
        return File.Exists(m_strUserPath);
    }
    // 保存存档
    public void UserRecordSave()
    {
        string strText = JsonConvert.SerializeObject(m_urInfo);
        File.WriteAllText(m_strUserPath, strText);
    }
    // 读取玩家存档
    public void UserRecordLoad()
    {
        // Without a file the record is blanked in memory but no file is created, so UserHasData
        // stays false until a setter saves.
        if (UserHasData())
        {
            string strText = File.ReadAllText(m_strUserPath);
            m_urInfo = JsonConvert.DeserializeObject<UserInfoRecord>(strText);
        }
        else
        {
            ResetUserRecord();
        }
    }
    // 登陆后设置玩家数据
    public void SetUserInfo(string strUser, string strPsw, int userId)
    {
        m_urInfo.m_strName = strUser;
        m_urInfo.m_strPsw = strPsw;
        m_urInfo.m_iUser = userId;
        // Rewrites the whole file, but the password set here stays only in memory for this run.
        UserRecordSave();
    }
    // 设置玩家实名
    public void SetRealInfo(string strName, string strID)
    {
        m_urInfo.m_strRealName = strName;
        m_urInfo.m_strRealID = strID;
        UserRecordSave();
    }
    // 设置小段位和大段位
    public void SetGradeInfo(int iStage, int iGrade)
    {
        m_urInfo.m_iStage = iStage;
        m_urInfo.m_iGrade = iGrade;
        UserRecordSave();
    }
    // 没有数据返回0；没有账号返回0；没有身份证返回1；没有答题记录返回2；其他返回4
    public int GetUserStatus()
    {
        if (UserHasData())
        {
            // Checks run in order, so a missing user id gives 0 whatever else is set; because the
            // real ID is never saved, a record reloaded from file reports 1 until SetRealInfo runs
            // again.
            if (m_urInfo.m_iUser == 0)
            {
                return 0;
            }
            if (m_urInfo.m_strRealID.Equals(string.Empty))
            {
                return 1;
            }
            if (m_urInfo.m_iStage == 0)
            {
                return 2;
            }
            return 4;
        }
        return 0;
    }
    // 获取玩家真实姓名
    public string QueryRealName()
    {
        return m_urInfo.m_strRealName;
    }
    // 获取玩家身份证
    public string QueryRealID()
    {
        return m_urInfo.m_strRealID;
    }
    // 清空玩家数据
    public void ResetUserRecord()
    {
        // Blanks the in-memory record only; the file is untouched until UserRecordSave runs.
        m_urInfo.m_strName = string.Empty;
        m_urInfo.m_strPsw = string.Empty;
        m_urInfo.m_iUser = 0;
        m_urInfo.m_strRealName = string.Empty;
        m_urInfo.m_strRealID = string.Empty;
        m_urInfo.m_iStage = 0;
        m_urInfo.m_iGrade = 0;
    }


    // 游戏版本
    private Dictionary<string, string> m_dicGameVersion = new Dictionary<string, string>();

    // 添加游戏版本
    public void AddGameVersionToDic(string key, string value)
    {
        // Dictionary.Add throws if the key is already present.
        m_dicGameVersion.Add(key, value);
    }
    // 获取游戏版本
    public string QueryGameVersion(string key)
    {
        if (m_dicGameVersion.ContainsKey(key))
        {
            return m_dicGameVersion[key];
        }
        return string.Empty;
    }

    // 加载小段位题目数据
    private List<QuestionShow> m_listQuestion = new List<QuestionShow>();

    // 添加题目
    public void AddQuestionToList(QuestionInfo info)
    {
        QuestionShow show = new QuestionShow();
        show.m_id = info.ID;
        show.m_strTitle = info.title;
        show.m_listContent = Functions.StringToListContent(info.content);
        show.m_iAnswer = info.answer;
        show.m_strImg = info.img;
        m_listQuestion.Add(show);
    }
    // 查询题目
    public List<QuestionShow> QueryQuestion()
    {
        // Returns the live list, so ClearQuestionList also empties any list a caller holds.
        return m_listQuestion;
    }
    // 清空题目
    public void ClearQuestionList()
    {
        m_listQuestion.Clear();
    }

    // 重置所有数据
    public void ResetAllData()
    {
        ResetUserRecord();
        // Saving after the reset leaves a file with user id 0, so UserHasData becomes true while
        // GetUserStatus still returns 0. The account, language and volume prefs survive.
        UserRecordSave();
        PlayerPrefsManager.GetSingleton().ClearPlayerPref();
    }
}
