/*
 * One shared observable store for stage, grade, story ending and config count, plus two
 * parameterless notifications for language and story end. Each setter stores the value and then
 * calls its delegate with it. This happens on every assignment, even when the value is unchanged;
 * with no subscribers the value is simply stored.
 */
using UnityEngine;


public class PlayerDataModel : Singleton<PlayerDataModel>
{

    #region 配置数量更新

    /// <summary>
    /// Public field, so any caller can overwrite or clear all handlers with =, not only add one
    /// with +=.
    /// </summary>
    public OnValueChange OnConfigChange;
    private int m_iCount;
    public int ConfigCount
    {
        get
        {
            return m_iCount;
        }
        set
        {
            m_iCount = value;
            if (OnConfigChange != null)
            {
                // Handlers run synchronously inside the setter, in subscription order, before the
                // assignment returns; an exception in one handler stops the rest.
                OnConfigChange(m_iCount);
            }
        }
    }

    #endregion

    #region 多语言更新

    public SubEventHandler OnLanguageChange;
    public void LanguageNotify()
    {
        if (OnLanguageChange != null)
        {
            OnLanguageChange();
        }
    }

    #endregion

    #region 段数更新

    public OnValueChange OnStageChange;
    private int m_iStage;
    public int Stage
    {
        get { return m_iStage;}
        set
        {
            m_iStage = value;
            if (OnStageChange != null)
            {
                OnStageChange(m_iStage);
            }
        }
    }
    #endregion

    #region 级数更新

    public OnValueChange OnGradeChange;
    private int m_iGrade;
    public int Grade
    {
        get { return m_iGrade; }
        set
        {
            m_iGrade = value;
            if (OnGradeChange != null)
            {
                OnGradeChange(m_iGrade);
            }
        }
    }

    #endregion
    #region 剧情结束后发送更新

    public SubEventHandler OnEndEventChange;
    public void EndEventNotify()
    { 
        if (OnEndEventChange != null)
        {
            OnEndEventChange();
        }
    }

    #endregion

    #region 玩家剧情结局更新

    public OnValueChange OnResultChange;
    private int m_iResult;

    public int EventResultId
    {
        get{ return m_iResult;}
        set
        {
            m_iResult = value;
            if (OnResultChange != null)
            {
                OnResultChange(m_iResult);
            }
        }
    }

    #endregion

    #region 玩家总积分更新

    public OnValueChange OnPointChange;
    private int m_iPoint;



    #endregion

    #region delegate

    /// <summary>
    /// Nested delegate types, so outside code names them as PlayerDataModel.OnValueChange and so
    /// on.
    /// </summary>
    public delegate void SubEventHandler();
    public delegate void OnContextChange(string context);
    public delegate void OnValueChange(int value);

    #endregion
}
