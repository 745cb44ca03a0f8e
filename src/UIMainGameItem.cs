/*
 * One entry in the main game list. SetInfo fills the name, description and score from a
 * GameListInfo, adds a JobItem tag for each label and starts downloading the icon. Start then
 * binds the play button using m_btnPlay, which only SetInfo finds, so SetInfo must run before
 * Start. Clicking play, or calling RandomPlay, passes the stored info to UIManager to start the
 * game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIMainGameItem : UIBaseMgr {
    const string m_strName = "GameItem_Name";
    const string m_strDesc = "GameItem_Desc";
    const string m_strScore = "GameItem_Score";
    const string m_strGrid = "GameItem_JobGrid";
    const string m_strIcon = "GameItem_Icon";
    const string m_strBtnPlay = "GameItem_Btn_Play";

    private Text m_textName;
    private Text m_textDesc;
    private Text m_textScore;
    private Image m_imgIcon;
    private Transform m_transGrid;
    private Button m_btnPlay;
    private GameListInfo m_glInfo;
    private string m_strUrl;

    void Start() {
        RegisterClickEvent(m_btnPlay.gameObject,ClickPlay);
    }

    void FindComponents() {
        m_textName = transform.Find(m_strName).GetComponent<Text>();
        m_textDesc = transform.Find(m_strDesc).GetComponent<Text>();
        m_textScore = transform.Find(m_strScore).GetComponent<Text>();
        m_imgIcon = transform.Find(m_strIcon).GetComponent<Image>();
        m_transGrid = transform.Find(m_strGrid);
        m_btnPlay = transform.Find(m_strBtnPlay).GetComponent<Button>();
    }

    public void SetInfo(GameListInfo info) {
        m_glInfo = info;
        FindComponents();
        m_textName.text = m_glInfo.Game_Name;
        m_textDesc.text = m_glInfo.Introduce;
        m_textScore.text = m_glInfo.Score;
        // Every backslash is removed from the URL; for example, a\/b becomes a/b.
        m_strUrl = m_glInfo.Game_Url.Replace("\\","");
        List<string> list = Functions.StringToStrList(m_glInfo.labels);
        for (int i = 0; i < list.Count; i++) {
            InitializeJobItem(list[i]);
        }
        string strUrl = m_glInfo.Game_Pic.Replace("\\","");
        StartCoroutine(LoadFromWeb(strUrl));
    }

    public void InitializeJobItem(string label) {
        GameObject prefabJob = Resources.Load<GameObject>("Prefabs/App/JobItem");
        GameObject goJob = Instantiate(prefabJob, m_transGrid);
        goJob.GetComponentInChildren<Text>().text = label;
        // Tag width is 20 per character plus 20, so a 4-character label gets 100 × 30.
        int widSize = label.Length * 20 + 20;
        goJob.GetComponent<RectTransform>().sizeDelta = new Vector2(widSize, 30);
    }
    
    public void ClickPlay(GameObject go) {
        UIManager.m_instance.StartGame(m_glInfo);
    }
    public int GetGameID() {
        return m_glInfo.Game_ID;
    }
    public void RandomPlay() {
        UIManager.m_instance.StartGame(m_glInfo);
    }
    private IEnumerator LoadFromWeb(string url){
        
        UnityWebRequest wr = new UnityWebRequest(url);
        // Passing true keeps the downloaded texture readable.
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        wr.downloadHandler = texDl;
        yield return wr.SendWebRequest();

        if (wr.result == UnityWebRequest.Result.Success)
        {
            Texture2D tex = texDl.texture;
            // The sprite covers the whole texture with its pivot at the bottom-left. If the
            // request fails, the icon keeps its earlier sprite, and the request is disposed either
            // way.
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0,0));
            m_imgIcon.sprite = sprite;
        }
        wr.Dispose();
    }
}
