/*
 * Plain data holders with no behaviour of their own. JsonMgr fills the player and popup types from
 * JSON, hands out one text and button pair from the popup type per request, and turns incoming
 * question info into the question type. The story-progress record keys both of its maps by event
 * id.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventRecord
{
    // 当前主线剧情
    public int m_iMainline;
    // 当前支线剧情天数
    public int m_iDay;

    // 通关剧情
    public List<int> m_listPassedEvent = new List<int>();
    // 达成的结局
    public List<int> m_listAchieveEvent = new List<int>();

    // 剧情对应触发的卡牌，剧情记录：<event_id, id_card>
    public Dictionary<int, int> m_dicCardRecord = new Dictionary<int, int>();
    // 剧情对应选择的回答,剧情记录:<event_id, answer_id>
    public Dictionary<int, int> m_dicAnswerRecord = new Dictionary<int, int>();
}

// 玩家数据存储
public class UserInfoRecord
{
    // 游戏账号；密码、真实姓名和身份证只留在内存，不写入存档文件
    public string m_strName;
    /// <summary>
    /// Fields marked JsonIgnore are neither written to nor read from the save file, so after a load
    /// they start as the empty string from their initializers.
    /// </summary>
    [JsonIgnore]
    public string m_strPsw = string.Empty;
    public int m_iUser;
    // 玩家信息
    [JsonIgnore]
    public string m_strRealName = string.Empty;
    [JsonIgnore]
    public string m_strRealID = string.Empty;
    // 玩家能力值
    public int m_iStage;
    public int m_iGrade;
    public int m_iPower;
}

// 弹窗文字
public class PopupText
{
    public string real_content;
    public string real_button;
    public string pass_content;
    public string pass_button;
    public string vip_content;
    public string vip_button;
}
public class ShowText
{
    public string m_text;
    public string m_button;
}


public class QuestionShow
{
    public int m_id;
    public string m_strTitle;
    public List<string> m_listContent;
    public int m_iAnswer;
    public string m_strImg;
}
