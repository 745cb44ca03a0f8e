/*
 * Runs one round of a multiple-choice quiz. SetGameInfo finds the controls, resets the counters,
 * loads the question list from JsonMgr, starts a one-second timer and shows the first question.
 * Each question rebuilds the answer grid from a prefab; when the question has an image, a
 * coroutine downloads it, resizes it and moves the title. A tap arrives through ReceiveMsg and
 * JudgeRightAnswer scores it half a second later. SetNext then moves on three seconds after that,
 * until EndGame stops the timer and posts the totals, and OnGameEndResult opens the end screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIGaming : UIBaseMgr
{
    const string m_textProcess = "UIGaming_Process";
    const string m_textQuestion = "UIGaming_Question";
    const string m_textHint = "UIGaming_Hint";
    const string m_imgQuestion = "UIGaming_QImg";
    const string m_imgDec = "UIGaming_Img1";
    const string m_imgLoading = "UIGaming_Anim";
    const string m_grid = "UIGamingAnswerList";
    const string m_btnClose = "UIGaming_Close";

    /// <summary>
    /// Questions for the round, indexed by m_iCurrent.
    /// </summary>
    private List<QuestionShow> m_listQuestion = new List<QuestionShow>();
    private List<UIGamingAnswerItem> m_listAnswerItems = new List<UIGamingAnswerItem>();

    private Image m_imgIcon;
    private Text m_textTitle;
    /// <summary>
    /// m_iNum is the round size given to SetGameInfo, used both as the end condition and as the
    /// progress denominator.
    /// </summary>
    private int m_iGameID = 0;
    private int m_iNum = 0;
    private int m_iCurrent = 0;
    private int m_iStartTime = 0;
    private int m_iDuration = 0;
    private int m_iTotal = 0;
    private int m_iRight = 0;
    private int m_iWrong = 0;
    private bool m_isAnswered = false;

    private GridLayoutGroup m_glgGrid;
    private QuestionShow m_qsQuestion;
    /// <summary>
    /// Base position of the question text, chosen by SetScreenMatch; the font and image layouts
    /// offset from it.
    /// </summary>
    private Vector3 m_vecQPos;

    void Start()
    {
        RegisterClickEvent(m_btnClose, ClickClose);
    }

    /// <summary>
    /// Must run before any question is laid out, since SetQuestionInfo and LoadFromWeb use the
    /// cached image, text and grid.
    /// </summary>
    void FindComponent()
    {
        m_imgIcon = GetGameObject(m_imgQuestion).GetComponent<Image>();
        GetGameObject(m_imgLoading).SetActive(false);
        m_textTitle = GetGameObject(m_textQuestion).GetComponent<Text>();
        m_glgGrid = GetGameObject(m_grid).GetComponent<GridLayoutGroup>();
        SetScreenMatch();
    }

    /// <summary>
    /// Sets the grid, decoration and title sizes from the aspect ratio in three bands: above 0.625,
    /// 0.6 to 0.625, and below 0.5. A ratio from 0.5 up to below 0.6 keeps the prefab layout and
    /// the title's current position.
    /// </summary>
    void SetScreenMatch()
    {
        m_vecQPos = m_textTitle.transform.localPosition;

        if (Define.ScreenAspectRatio > 0.625f)
        {
            m_glgGrid.cellSize = new Vector2(350, 70);
            m_glgGrid.spacing = new Vector2(0, 46);
            GetGameObject(m_imgDec).GetComponent<RectTransform>().sizeDelta = new Vector2(266, 460);
            m_textTitle.rectTransform.sizeDelta = new Vector2(680, 250);
            m_vecQPos = new Vector3(16, -150, 0);
            m_glgGrid.padding.left = 80;
        }
        else if(Define.ScreenAspectRatio <= 0.625f && Define.ScreenAspectRatio >= 0.6f)
        {
            m_glgGrid.cellSize = new Vector2(360, 70);
            m_glgGrid.spacing = new Vector2(40, 46);
            GetGameObject(m_imgDec).GetComponent<RectTransform>().sizeDelta = new Vector2(330, 570);
            m_textTitle.rectTransform.sizeDelta = new Vector2(785, 250);
            m_vecQPos = new Vector3(16, -155, 0);
            m_glgGrid.padding.left = 90;
        }
        else if (Define.ScreenAspectRatio < 0.5f)
        {
            m_glgGrid.cellSize = new Vector2(400, 70);
            m_glgGrid.spacing = new Vector2(140, 46);
            m_textTitle.rectTransform.sizeDelta = new Vector2(1060, 250);
            m_vecQPos = new Vector3(16, -215, 0);
            m_glgGrid.padding.left = 0;
        }

        m_textTitle.transform.localPosition = m_vecQPos;
    }

    /// <summary>
    /// Order matters: components are found before the first layout, and counters are reset before
    /// timing starts. Any question list entries beyond num are never shown.
    /// </summary>
    public void SetGameInfo(int game, int num)
    {
        FindComponent();
        this.m_iGameID = game;
        this.m_iNum = num;

        m_listQuestion = Singleton<JsonMgr>.Instance.QueryQuestion();

        SetDefaultQuestionNum();

        m_iStartTime = Functions.DateTimeToUnix(System.DateTime.Now);
        // With no initial delay the first tick counts at once, so m_iDuration runs about one ahead
        // of whole elapsed seconds until EndGame cancels it.
        InvokeRepeating("GameTimeAdd", 0, 1);

        SetQuestionInfo(m_iCurrent);
    }

    void SetDefaultQuestionNum()
    {
        m_iCurrent = 0;
        this.m_iDuration = 0;
        this.m_iTotal = 0;
        this.m_iRight = 0;
        this.m_iWrong = 0;
    }

    /// <summary>
    /// Shows the one-based position over the round size, e.g. m_iCurrent 0 with m_iNum 10 gives
    /// 1/10.
    /// </summary>
    void SetProcess()
    {
        int iCurrent = this.m_iCurrent + 1;
        string strContent = string.Format("当前闯关进度 {0}/{1}", iCurrent, this.m_iNum);
        SetLabelText(m_textProcess, strContent);
    }

    /// <summary>
    /// Re-arms tapping, then lays out question iCurrent. Text-only titles size their font by length
    /// and raise the grid 30 units, and image questions load the picture asynchronously. The
    /// answers are rebuilt at once, and the hint label shows the previous and current question IDs.
    /// </summary>
    void SetQuestionInfo(int iCurrent)
    {
        m_isAnswered = false;
        // The round ends after the requested count, or sooner when the server sent fewer questions.
        if(iCurrent == this.m_iNum || iCurrent == m_listQuestion.Count)
        {
            EndGame(m_iGameID, m_iDuration);
            return;
        }

        if(iCurrent >= 0 && iCurrent < m_listQuestion.Count)
        {
            SetProcess();

            this.m_qsQuestion = m_listQuestion[iCurrent];
            
            if(m_qsQuestion != null)
            {
                int fontSize;
                string strHint;
                if(m_qsQuestion.m_strImg.Equals(string.Empty))
                {
                    SetTextByContent(m_qsQuestion.m_strTitle);
                    GetGameObject(m_imgQuestion).SetActive(false);
                    m_glgGrid.padding.top = -30;
                }
                else
                {
                    GetGameObject(m_imgQuestion).SetActive(true);
                    // Reuses the font size left by the last layout; a title beside an image turns
                    // size 30 into 25, and larger sizes stay.
                    fontSize = m_textTitle.fontSize;
                    bool bTitle = m_qsQuestion.m_strTitle.Equals(string.Empty);

                    if (bTitle)
                    {
                        m_glgGrid.padding.top = -30;
                    }
                    else
                    {
                        m_glgGrid.padding.top = 0;
                        if (fontSize == 30)
                        {
                            fontSize = 25;
                        }
                    }

                    string url = m_qsQuestion.m_strImg.Replace("\\","");
                    m_textTitle.fontSize = fontSize;
                    m_textTitle.transform.localPosition = m_vecQPos;

                    m_imgIcon.enabled = false;
                    GetGameObject(m_imgLoading).SetActive(true);
                    // bTitle is true when the title is empty, which moves the image further right
                    // once loaded.
                    StartCoroutine(LoadFromWeb(url, bTitle));
                }

                m_textTitle.text = m_qsQuestion.m_strTitle;

                ClearItems();

                for(int i =0 ;i < m_qsQuestion.m_listContent.Count;i++)
                {
                    InitializeAnswerItem(i, m_qsQuestion.m_listContent[i]);
                }

                if(iCurrent == 0)
                {
                    strHint = string.Format ("当前关ID:{0}", m_qsQuestion.m_id);
                } 
                else
                {
                    QuestionShow qsOld = m_listQuestion[iCurrent -1];
                    strHint = string.Format ("上一关ID:{0}，当前关ID:{1}", qsOld.m_id, m_qsQuestion.m_id);
                }
                
                SetLabelText(m_textHint, strHint);
            }
        }
    }

    /// <summary>
    /// Estimates the title at 30 units per character against the text box width. With a 680-wide
    /// box, 20 characters (600) get size 42 shifted 15 left. 30 characters (900) get 36 shifted 5
    /// left, and 50 characters (1500) get 30 at the base position.
    /// </summary>
    public void SetTextByContent(string content)
    {
        int num = content.Length;
        float sizewidth = m_textTitle.rectTransform.sizeDelta.x;

        int sizeAll = num * 30;

        if (sizeAll < sizewidth)
        {
            m_textTitle.fontSize = 42;
            m_textTitle.transform.localPosition = new Vector3(m_vecQPos.x - 15, m_vecQPos.y, m_vecQPos.z);
            return;
        }

        if (sizeAll < sizewidth * 2 && sizeAll >= sizewidth)
        {
            m_textTitle.fontSize = 36;
            m_textTitle.transform.localPosition = new Vector3(m_vecQPos.x - 5, m_vecQPos.y, m_vecQPos.z);
            return;
        }

        m_textTitle.fontSize = 30;
        m_textTitle.transform.localPosition = m_vecQPos;
    }

    /// <summary>
    /// Loads the image as a sprite at native size, then rescales it to a fixed height, keeping its
    /// ratio. Under ratio 1.5 the height is 200 and the grid gets top padding 30; otherwise the
    /// height is 132, and width is capped at 1000. E.g. 300x200 becomes 198x132, 100x100 becomes
    /// 200x200, and 2000x100 becomes 1000x132. If the request fails, the icon stays disabled and
    /// the loading animation stays on.
    /// </summary>
    IEnumerator LoadFromWeb(string url, bool bMove)
    {
        UnityWebRequest wr = new UnityWebRequest(url);
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        wr.downloadHandler = texDl;
        yield return wr.SendWebRequest();

        if (wr.result == UnityWebRequest.Result.Success)
        {
            Texture2D t = texDl.texture;
            Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero, 1f);
            m_imgIcon.sprite = s;
            m_imgIcon.SetNativeSize();
            m_imgIcon.enabled = true;
            GetGameObject(m_imgLoading).SetActive(false);

            RectTransform rtTransform = m_imgIcon.rectTransform;
            float fWidth = rtTransform.sizeDelta.x;
            float fHeight = rtTransform.sizeDelta.y;
            float fRate = fWidth / fHeight;

            float fCurrentHeight = 132;

            if (fRate < 1.5f)
            {
                fCurrentHeight = 200;
                m_glgGrid.padding.top = 30;
            }

            float fCurrentWidth = fRate * fCurrentHeight;

            if (fCurrentWidth > 1000)
            {
                fCurrentWidth = 1000;
            }

            m_imgIcon.rectTransform.sizeDelta = new Vector2(fCurrentWidth, fCurrentHeight);

            // With no title the text keeps its base position and the image sits at x 78; with a
            // title the text moves 10 right and the image sits at x 22.
            if (bMove)
            {
                m_textTitle.transform.localPosition = m_vecQPos;
                m_imgIcon.transform.localPosition = new Vector3(78, -143, 0);
            }
            else
            {
                m_textTitle.transform.localPosition = new Vector3(m_vecQPos.x + 10, m_vecQPos.y, m_vecQPos.z);
                m_imgIcon.transform.localPosition = new Vector3(22, -143, 0);
            }
        }
        wr.Dispose();
    }

    /// <summary>
    /// Each clone is parented to the grid so the layout places it, and its index is its zero-based
    /// position among the answers.
    /// </summary>
    void InitializeAnswerItem(int index, string content)
    {
        UIGamingAnswerItem item = Instantiate(Resources.Load<GameObject>("Prefabs/Game/UIGamingAnswerItem"), GetGameObject(m_grid).transform).AddComponent<UIGamingAnswerItem>();
        item.SetInfo(index, content, this.gameObject);
        item.HideCheckMark();
        m_listAnswerItems.Add(item);
    }

    void ClearItems()
    {
        if(m_listAnswerItems.Count > 0)
        {
            for(int i = 0; i < m_listAnswerItems.Count; i++)
            {
                Destroy(m_listAnswerItems[i].gameObject);
            }
        }

        m_listAnswerItems.Clear();
    }

    public void ReceiveMsg(int index)
    {
        // One answer a question: taps before the next question shows are ignored.
        if (m_isAnswered)
        {
            return;
        }
        m_isAnswered = true;

        for(int i = 0;i < m_listAnswerItems.Count;i++)
        {
            if(i == index)
            {
                m_listAnswerItems[i].ShowCheckMark();
            }
            else
            {
                m_listAnswerItems[i].HideCheckMark();
            }
        }

        StartCoroutine(JudgeRightAnswer(index));
    }

    /// <summary>
    /// Compares the one-based answer: tapping the third item (index 2) is right when m_iAnswer is
    /// 3.
    /// </summary>
    IEnumerator JudgeRightAnswer(int index)
    {
        yield return new WaitForSeconds(0.5f);

        int iAnswer = index + 1;
        
        if(m_qsQuestion.m_iAnswer == iAnswer)
        {
            m_iTotal++;
            m_iRight++;

            SoundMgr.Instance.PlayAnswerCorrect();
        }
        else
        {
            m_iTotal++;
            m_iWrong++;

            SoundMgr.Instance.PlayAnswerWrong();
        }

        // m_iCurrent advances before the three-second wait, so SetNext shows the next index or
        // ends the round.
        m_iCurrent++;

        Invoke("SetNext", 3);
    }

    void SetNext()
    {
        SetQuestionInfo(m_iCurrent);
    }

    /// <summary>
    /// Sends the game, stored user ID, start time, counted seconds and answer totals, with the
    /// reply going to OnGameEndResult.
    /// </summary>
    void EndGame(int game, int duration)
    {
        CancelInvoke("GameTimeAdd");
        HttpSession.GetSingleton().EndLocalGame(game, PlayerPrefsManager.UserID, m_iStartTime, duration, m_iTotal, m_iRight, m_iWrong, OnGameEndResult, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// On result "suc" opens the end screen with coins, pass rate, game and round size; otherwise
    /// only the error code is logged.
    /// </summary>
    void OnGameEndResult(string text, object args)
    {
        Debug.Log(text);
        SCThoughtKingEnd sc = HttpProtocl.ConvertObject<SCThoughtKingEnd>(text);
        if (sc.result == "suc")
        {
            Debug.Log("获得玩币：" + sc.WanBi.ToString() + " 过关率：" + sc.Pass_rate.ToString());
            UIManager.m_instance.ShowGameEnd(sc.WanBi, m_iGameID, sc.Pass_rate, m_iNum);
        }
        else
        {
            Debug.Log("OnGameEndResult err_code:" + sc.err_code.ToString());
        }
    }

    void GameTimeAdd()
    {
        this.m_iDuration++;
    }

    void ClickClose(GameObject go)
    {
        EndGame(m_iGameID, m_iDuration);
    }
}
