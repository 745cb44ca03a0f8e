/*
 * Start screen for a game. Start fills the version and document texts from JsonMgr and loads a
 * logo from a URL. Play sends an enter-game request with the id set by EnterGame and the stored
 * user id. A successful reply gives grade, term and question count, which are used to request
 * questions. Once the question list arrives it replaces JsonMgr's list, hides this screen and
 * opens the game view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIGameStart : UIBaseMgr
{
    private const string m_imgLogo = "UIGameStart_Logo";
    private const string m_btnPlay = "UIGameStart_Play";
    private const string m_btnClose = "UIGameStart_Close";
    private const string m_textVersion = "UIGameStart_VersionText";
    private const string m_textDoc = "UIGameStart_DocText";

    private int m_iGameID;
    private int m_iGameNum;

    private Image m_imgIcon;

    // Start is called before the first frame update
    void Start()
    {
        m_imgIcon = GetGameObject(m_imgLogo).GetComponent<Image>();
        RegisterClickEvent(m_btnPlay, ClickPlay);
        RegisterClickEvent(m_btnClose, ClickClose);

        SetLogo();
    }

    private void SetLogo()
    {
        SetLabelText(m_textVersion, Singleton<JsonMgr>.Instance.QueryGameVersion("app.banhao"));
        SetLabelText(m_textDoc, Singleton<JsonMgr>.Instance.QueryGameVersion("app.document"));
        
        string logoUrl = Singleton<JsonMgr>.Instance.QueryGameVersion("app.logo");
        StartCoroutine(LoadFromWeb(logoUrl));
    }

    /// <summary>
    /// Downloads the logo into a readable texture. On failure the image keeps its current sprite,
    /// and the request is disposed in both cases.
    /// </summary>
    IEnumerator LoadFromWeb(string url)
    {
        UnityWebRequest wr = new UnityWebRequest(url);
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        wr.downloadHandler = texDl;

        yield return wr.SendWebRequest();
        if (wr.result == UnityWebRequest.Result.Success)
        {
            var tex = texDl.texture;
            // The sprite covers the whole texture, with its pivot at the bottom-left corner and
            // one pixel per unit.
            m_imgIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1f);
        }
        wr.Dispose();
    }

    /// <summary>
    /// Sets the id that the next Play click enters, so call it before the player presses Play.
    /// </summary>
    public void EnterGame(int game)
    {
        m_iGameID = game;
    }

    private void EnterLocalGame()
    {
        HttpSession.GetSingleton().EnterLocalGame(m_iGameID, PlayerPrefsManager.UserID, OnLocalGameResult, Time.realtimeSinceStartup);
    }

    private void OnLocalGameResult(string text, object args)
    {
        Debug.Log(text);

        var scThoughtKing = HttpProtocl.ConvertObject<SCThoughtKing>(text);
        if(scThoughtKing.result == "suc")
        {
            int iGradeID = scThoughtKing.GradeID;
            int iTermID = scThoughtKing.Term_ID;
            // The question count from this reply is kept and later passed to ShowGaming, rather
            // than the number of questions that actually arrive.
            m_iGameNum = scThoughtKing.Question_Num;
            HttpSession.GetSingleton().RequireQuestions(iGradeID, iTermID, m_iGameNum, OnQuestionResult, Time.realtimeSinceStartup);
        }
        else
        {
            Debug.Log("OnWebGameResult err_code:" + scThoughtKing.err_code);
            // Codes 103 and 104 open other windows; any other error is only logged.
            switch (scThoughtKing.err_code)
            {
                case 103:
                    UIManager.m_instance.ShowWindow("UIPopupGrade");
                    break;
                case 104:
                    UIManager.m_instance.ShowPopupHorizontal(3, "UIMain");
                    break;
            }
        }
    }

    private void OnQuestionResult(string text, object args)
    {
        Debug.Log(text);

        var scQuestionList = HttpProtocl.ConvertObject<SCQuestionList>(text);
        if(scQuestionList.result == "suc")
        {
            // An empty list leaves this screen open and the old question list in JsonMgr
            // untouched.
            if(scQuestionList.SubjectList.Length > 0)
            {
                Singleton<JsonMgr>.Instance.ClearQuestionList();
                for (int i=0; i < scQuestionList.SubjectList.Length; i++)
                {
                    Singleton<JsonMgr>.Instance.AddQuestionToList(scQuestionList.SubjectList[i]);
                }

                Hide();
                UIManager.m_instance.ShowGaming(m_iGameID, m_iGameNum);
            }
        }
        else
        {
            Debug.Log("OnQuestionResult error");
        }
    }

    private void ClickPlay(GameObject go)
    {
        EnterLocalGame();
    }

    private void ClickClose(GameObject go)
    {
        Hide();
    }
}
