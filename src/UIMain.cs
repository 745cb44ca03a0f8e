/*
 * Drives the main game-list screen. At start it fills the tab name lists and requests the top and
 * other category tabs, the game list for the default category, game versions and a forced-update
 * check. Category tabs call ReceiveMsg to reload the list, and each list is shown five rows at a
 * time until ReceivePageMsg adds the rest. StartGame keeps the chosen game in m_glInfo, which
 * every later callback reads. Web games start a once-per-second timer, and the session is ended
 * through the server either by QuitGame or once Define.GameTime seconds are counted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Umeng;

public class UIMain : UIBaseMgr
{
    private const string m_strTabTopRecommend = "Main_Tab_Top_Recommend";
    private const string m_strTabTopNew = "Main_Tab_Top_New";
    private const string m_strTabTopGirl = "Main_Tab_Top_Girl";
    private const string m_strTabTopWise = "Main_Tab_Top_Wise";

    private const string m_strTabRelax = "Main_LabelBtn_Relax";
    private const string m_strTabWise = "Main_LabelBtn_Wise";
    private const string m_strTabVS = "Main_LabelBtn_VS";
    private const string m_strTabNo1 = "Main_LabelBtn_No1";
    private const string m_strTabPE = "Main_LabelBtn_PE";
    private const string m_strTabPay = "Main_LabelBtn_Pay";
    private const string m_strTabOther = "Main_LabelBtn_Other";

    private const string m_strGrid = "Main_GameList";

    /// <summary>
    /// Tab components created by SetTopTab, added in the order the tab responses are handled.
    /// </summary>
    List<UIMainTabItem> m_listTab = new List<UIMainTabItem>();
    /// <summary>
    /// Game row components now on the grid; ClearItems destroys their objects and empties this
    /// list.
    /// </summary>
    List<UIMainGameItem> m_listGame = new List<UIMainGameItem>();

    /// <summary>
    /// Scene object names for the top tabs; server categories are mapped onto them by index, in
    /// this order.
    /// </summary>
    List<string> m_listTop = new List<string>();
    List<string> m_listOther = new List<string>();

    /// <summary>
    /// Category shown first; GetTabInfo requests it at start.
    /// </summary>
    int m_iCurrentCate = 227;
    /// <summary>
    /// Page number, reset to 1 on a category change and lowered by one on a failed page response,
    /// never below 1.
    /// </summary>
    int m_iPage = 1;

    int m_iTurnCount;

    /// <summary>
    /// Unix time taken when the enter-game response arrives; it is sent with every end-game
    /// request.
    /// </summary>
    int m_iStartTime;
    /// <summary>
    /// Seconds counted by GameTimeAdd for the running web game.
    /// </summary>
    int m_iDuration;

    /// <summary>
    /// Entries of the latest list response; the first five rows are built at once and the rest on
    /// paging.
    /// </summary>
    List<GameListInfo> m_listGameInfo = new List<GameListInfo>();
    /// <summary>
    /// Entries of the first successful non-empty list response only; PlayRandomGame picks from it,
    /// and later category switches leave it unchanged.
    /// </summary>
    List<GameListInfo> m_listFull = new List<GameListInfo>();

    /// <summary>
    /// Game chosen by StartGame; the enter, end and local-game callbacks all read it, so it must be
    /// set before any of them run.
    /// </summary>
    GameListInfo m_glInfo;

    /// <summary>
    /// Set from Is_cross when a web game opens, and read when the game ends to choose which view to
    /// hide or show.
    /// </summary>
    bool m_isVertical;
    /// <summary>
    /// Marks that the next successful list response is the first one, so only that response fills
    /// m_listFull.
    /// </summary>
    bool m_isFirst;

    void Start() {
        // The name lists must be filled before the tab responses arrive, because those responses
        // index into them.
        SetTabList();

        m_listGame.Clear();
        // Set before GetTabInfo sends the first list request, so that response is the one kept in
        // m_listFull.
        m_isFirst = true;

        SetLog();

        GetTabInfo();
        GetGameVersion();
        Analytics.PageBegin("UIMain");
        GetForceUpdate();
    }

    void OnEnable()
    {
        // Start already calls PageBegin, and OnEnable runs before Start on the first activation;
        // Start fills m_listTop, so this fires on every later activation.
        if (m_listTop.Count > 0)
        {
            Analytics.PageBegin("UIMain");
        }
    }

    void OnDisable()
    {
        // Pairs with the PageBegin calls in Start and OnEnable, so each period the screen is
        // active is tracked as one page view.
        Analytics.PageEnd("UIMain");
    }

    void SetTabList() {
        m_listTop.Add(m_strTabTopRecommend);
        m_listTop.Add(m_strTabTopNew);
        m_listTop.Add(m_strTabTopGirl);
        m_listTop.Add(m_strTabTopWise);

        m_listOther.Add(m_strTabRelax);
        m_listOther.Add(m_strTabWise);
        m_listOther.Add(m_strTabVS);
        m_listOther.Add(m_strTabNo1);
        m_listOther.Add(m_strTabPE);
        m_listOther.Add(m_strTabPay);
        m_listOther.Add(m_strTabOther);
    }

    /// <summary>
    /// Adds a tab component to the named scene object and hands it the category id, its display
    /// name and this screen's object.
    /// </summary>
    void SetTopTab(string tabname, int id, string game) {
        UIMainTabItem item = GetGameObject(tabname).AddComponent<UIMainTabItem>();

        item.SetInfo(id, game, this.gameObject);
        m_listTab.Add(item);
    }

    /// <summary>
    /// Switches category: the page goes back to 1, and the response replaces the shown rows through
    /// OnGameListResult.
    /// </summary>
    public void ReceiveMsg(int id) {
        Debug.Log("ReceiveMsg:" + id.ToString());

        m_iCurrentCate = id;
        m_iPage = 1;
        HttpSession.GetSingleton().GetMainGameList(m_iCurrentCate, OnGameListResult, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// With turnto 1 and no more than five rows shown, this builds rows for entries from index 5 on
    /// and sizes the grid to 262 units per entry. For example, 12 entries add rows 5 to 11 and make
    /// the grid 3144 high. Any other turnto, or a grid that is already expanded, changes nothing.
    /// </summary>
    public void ReceivePageMsg(int turnto)
    {
        if (turnto == 1) {
            if (m_listGame.Count <= 5) {
                for (int i = 5; i < m_listGameInfo.Count; i++)
                {
                    InitializeGameItem(m_listGameInfo[i]);
                }

                float x = GetGameObject(m_strGrid).GetComponent<RectTransform>().sizeDelta.x;
                float y = 262f * m_listGameInfo.Count;
                GetGameObject(m_strGrid).GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);
            }
        }
    }

    /// <summary>
    /// Daily login is reported only when a user id is stored; without one, OnLogResult never runs
    /// and the analytics start inside it is skipped.
    /// </summary>
    void SetLog() {
        if (PlayerPrefs.HasKey("MelraVik_UserID")) {
            int userid = PlayerPrefsManager.UserID;
            HttpSession.GetSingleton().DailyLogin(userid, OnLogResult, Time.realtimeSinceStartup);
        }
    }

    /// <summary>
    /// Runs whatever the login response says. It starts Umeng analytics with the app key, logs the
    /// login event with the user id, and then calls InitJLSDK on the current Android activity,
    /// found through UnityPlayer.
    /// </summary>
    void OnLogResult(string text, object args) {
        Debug.Log(text);
        Analytics.StartWithAppKeyAndChannelId(Define.UmengAppKey, "umeng");
        //Debug.isDebugBuild 如果工程是debug模式的,日志就是打开的,想关闭就再打一个包,选择release版本;如果选择release版本apk就是关闭的
        Analytics.SetLogEnabled(Debug.isDebugBuild);

        string loginMsg = "userid:" + PlayerPrefsManager.UserID.ToString();
        //当用户点击登录接口的时候进行统计
        Analytics.Event("event_login", loginMsg);
        Debug.Log("event_login " + loginMsg);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Debug.Log("------ js " + jc);
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Debug.Log("------ jo " + jo);

        jo.Call("InitJLSDK");
    }

    /// <summary>
    /// The three requests are sent one after another, and nothing here orders their callbacks.
    /// </summary>
    void GetTabInfo() {
        HttpSession.GetSingleton().GetMainTopTab(OnTopTabResult, Time.realtimeSinceStartup);
        HttpSession.GetSingleton().GetMainOtherTab(OnOtherTabResult, Time.realtimeSinceStartup);
        // The first list is requested straight away with the default category.
        HttpSession.GetSingleton().GetMainGameList(m_iCurrentCate, OnGameListResult, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Maps the i-th returned category onto the i-th name in m_listTop, so the response must hold
    /// no more categories than there are top tab names (four). A failed result only logs.
    /// </summary>
    void OnTopTabResult(string text, object args) {
        SCCate scCate = HttpProtocl.ConvertObject<SCCate>(text);

        if (scCate.result == "suc") {
            if (scCate.CateList.Length > 0) {

                for (int i = 0; i < scCate.CateList.Length; i++)
                {
                    SetTopTab(m_listTop[i], scCate.CateList[i].ID, scCate.CateList[i].CateName);
                }
            }
        } else {
            Debug.Log("-----大标签内容返回失败");
        }
    }

    /// <summary>
    /// Same index mapping as OnTopTabResult, but onto the seven names in m_listOther.
    /// </summary>
    void OnOtherTabResult(string text, object args) {
        SCCate scCate = HttpProtocl.ConvertObject<SCCate>(text);

        if (scCate.result == "suc") {
            if (scCate.CateList.Length > 0) {

                for (int i = 0; i < scCate.CateList.Length; i++)
                {
                    SetTopTab(m_listOther[i], scCate.CateList[i].ID, scCate.CateList[i].CateName);
                }
            }
        } else {
            Debug.Log("-----小标签内容返回失败");
        }
    }

    /// <summary>
    /// Old rows and entries are cleared before parsing, so a failed or empty response leaves no
    /// rows. At most five rows are shown: 3 entries give 3 rows and a grid height of 786, while 9
    /// entries give 5 rows and a height of 1310, with the rest left for ReceivePageMsg.
    /// </summary>
    void OnGameListResult(string text, object args) {
        Debug.Log(text);

        ClearItems();

        m_listGameInfo.Clear();
        

        SCGameList scGameList = HttpProtocl.ConvertObject<SCGameList>(text);

        if (scGameList.result == "suc") {
            if (scGameList.GameList.Length > 0) {
                if (m_isFirst)
                {
                    m_isFirst = false;
                    for (int j = 0; j < scGameList.GameList.Length; j++)
                    {
                        m_listFull.Add(scGameList.GameList[j]);
                    }
                }

                for (int k = 0; k < scGameList.GameList.Length; k++)
                {
                    m_listGameInfo.Add(scGameList.GameList[k]);
                }

                int itemNum = 5;
                if (scGameList.GameList.Length < 5)
                {
                    itemNum = scGameList.GameList.Length;
                }
                for (int i = 0; i < itemNum; i++)
                {
                    InitializeGameItem(m_listGameInfo[i]);
                }
                float x = GetGameObject(m_strGrid).GetComponent<RectTransform>().sizeDelta.x;
                float y = 262f * itemNum;
                GetGameObject(m_strGrid).GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);

            }
        } else {
            Debug.Log("OnGameListResult-----游戏列表内容返回失败");
        }
    }

    /// <summary>
    /// Replaces the rows with the whole returned page, but only when it has entries; on a failed
    /// result the page number steps back by one.
    /// </summary>
    void OnGamePageResult(string text, object args) {
        Debug.Log(text);
        SCGameList scGameList = HttpProtocl.ConvertObject<SCGameList>(text);

        if (scGameList.result == "suc") {
            if (scGameList.GameList.Length > 0) {

                ClearItems();

                for (int i = 0; i < scGameList.GameList.Length; i++)
                {
                    InitializeGameItem(scGameList.GameList[i]);
                }
            }
        } else {
            Debug.Log("OnGamePageResult-----游戏列表内容返回失败");
            if(m_iPage > 1)
            {
                m_iPage--;
            }
        }
    }

    /// <summary>
    /// Clones the row prefab under the grid and attaches the row component; the grid size is not
    /// changed here, so callers set it.
    /// </summary>
    void InitializeGameItem(GameListInfo info) {
        GameObject goClone = Instantiate(Resources.Load<GameObject>("Prefabs/App/Main_GameItem"), GetGameObject(m_strGrid).transform);
        UIMainGameItem item = goClone.AddComponent<UIMainGameItem>();

        item.SetInfo(info);
        m_listGame.Add(item);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the list is emptied at once, so new rows
    /// can be added right after.
    /// </summary>
    void ClearItems() {
        if (m_listGame.Count > 0) {
            for (int i = 0; i < m_listGame.Count; i++)
            {
                Destroy(m_listGame[i].gameObject);
            }
        }
        m_listGame.Clear();
    }

    void GetGameVersion() {
        HttpSession.GetSingleton().RequestGameVersion(OnGameVersionResult, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Stores every top-level key of the JSON object in JsonMgr, with its value as text.
    /// </summary>
    void OnGameVersionResult(string text, object args) {

        foreach (var pair in Newtonsoft.Json.JsonConvert.DeserializeObject(text) as Newtonsoft.Json.Linq.JObject)
        {
            Singleton<JsonMgr>.Instance.AddGameVersionToDic(pair.Key, pair.Value.ToString());
        }
    }

    /// <summary>
    /// A game id equal to Define.ThoughtKingID goes through the local-game request; any other id is
    /// entered as a web game.
    /// </summary>
    public void StartGame(GameListInfo game) {
        m_glInfo = game;
        if (m_glInfo.Game_ID == Define.ThoughtKingID) {
            HttpSession.GetSingleton().EnterLocalGame(m_glInfo.Game_ID, PlayerPrefsManager.UserID, OnLocalGameResult, Time.realtimeSinceStartup);
        }
        else {
            EnterWebGame(m_glInfo.Game_ID);
        }
    }

    /// <summary>
    /// Codes 103 and 104 open the game start page just as success does. Code 101 returns to login,
    /// and 102 shows popup type 1 with "UIMain" as its origin.
    /// </summary>
    void OnLocalGameResult(string text, object args) {
        Debug.Log(text);

        SCThoughtKing scTK = HttpProtocl.ConvertObject<SCThoughtKing>(text);

        if (scTK.result == "suc") {
            //本地游戏直接进入
            UIManager.m_instance.ShowGameStart(m_glInfo.Game_ID);
        }
        else {
            Debug.Log("OnWebGameResult err_code:" + scTK.err_code.ToString());
            switch (scTK.err_code) {
                case 101:
                    UIManager.m_instance.HideMain();
                    UIManager.m_instance.ShowLogin(0);
                    break;
                case 102:
                    UIManager.m_instance.ShowPopup(1, "UIMain");
                    break;
                case 103:
                    UIManager.m_instance.ShowGameStart(m_glInfo.Game_ID);
                    break;
                case 104:
                    UIManager.m_instance.ShowGameStart(m_glInfo.Game_ID);
                    break;
            }
        }
    }

    public void PlayRandomGame()
    {
        // Random.Range with ints leaves out the upper bound, so any index of the list can be
        // picked. An empty m_listFull makes the range invalid.
        int index = UnityEngine.Random.Range(0, m_listFull.Count);
        GameListInfo info = m_listFull[index];

        Debug.Log(index.ToString() + "  GameID:" + info.Game_ID.ToString());
        StartGame(info);
    }

    void EnterWebGame(int game) {
        HttpSession.GetSingleton().EnterGame(game, PlayerPrefsManager.UserID, OnWebGameResult, Time.realtimeSinceStartup);
    }

    /// <summary>
    /// The start time is taken before the result is checked, so it is set on failures too. On
    /// success, backslashes are stripped from the URL, and Is_cross of 1 opens the vertical web
    /// view while any other value opens the horizontal one. GameTimeAdd then ticks at once and
    /// every second after. Here code 103 shows a hint instead.
    /// </summary>
    void OnWebGameResult(string text, object args) {
        Debug.Log(text);

        m_iStartTime = Functions.DateTimeToUnix(System.DateTime.Now);

        SCLogon scLog = HttpProtocl.ConvertObject<SCLogon>(text);

        if (scLog.result == "suc") {
            UIManager.m_instance.ShowBroadcast("已扣除200个玩币");
            string h5;
            //游戏进行中
            if (m_glInfo.Is_cross == 1) {
                m_isVertical = true;
                InvokeRepeating("GameTimeAdd", 0.0f, 1.0f);
                h5 = m_glInfo.Game_Url;
                h5 = h5.Replace("\\", "");
                UIManager.m_instance.ShowVerticalGameWeb(h5);
            }
            else {
                m_isVertical = false;
                InvokeRepeating("GameTimeAdd", 0.0f, 1.0f);
                h5 = m_glInfo.Game_Url;
                h5 = h5.Replace("\\", "");
                UIManager.m_instance.ShowHorizontalGameWeb(h5);
            }
        }
        else {
            Debug.Log("OnWebGameResult err_code:" + scLog.err_code.ToString());
            switch (scLog.err_code) {
                case 101:
                    UIManager.m_instance.HideMain();
                    UIManager.m_instance.ShowLogin(0);
                    break;
                case 102:
                    UIManager.m_instance.ShowPopup(1, "UIMain");
                    break;
                case 103:
                    //余额不足，进入充值界面
                    UIManager.m_instance.ShowHint();
                    break;
                case 104:
                    UIManager.m_instance.ShowPopup(2, "UIMain");
                    break;
            }
        }
    }

    /// <summary>
    /// Manual end: reports the given duration and, on success, closes the game view that matches
    /// m_isVertical.
    /// </summary>
    void EndWebGame(int game, int duration) {
        HttpSession.GetSingleton().EndGame(game, PlayerPrefsManager.UserID, duration, m_iStartTime, OnGameEndResult, Time.realtimeSinceStartup);
    }

    void OnGameEndResult(string text, object args) {
        Debug.Log(text);
        SCLogon scLog = HttpProtocl.ConvertObject<SCLogon>(text);
        if (scLog.result == "suc") {
            //退到游戏页面
            if (m_isVertical) {
                UIManager.m_instance.HideStartVertical();
            }
            else {
                UIManager.m_instance.HideStartHorizontal();
            }
         }
         else {
             Debug.Log("OnGameEndResult err_code:" + scLog.err_code.ToString());
        }
    }

    /// <summary>
    /// Timed end: sends the same request, but success opens the end page for m_glInfo in the
    /// matching orientation.
    /// </summary>
    void EndWebGameByTime(int game, int duration) {
        HttpSession.GetSingleton().EndGame(game, PlayerPrefsManager.UserID, duration, m_iStartTime, OnGameEndByTimeResult, Time.realtimeSinceStartup);
    }

    void OnGameEndByTimeResult(string text, object args) {
        Debug.Log(text);
        SCLogon scLog = HttpProtocl.ConvertObject<SCLogon>(text);
        if (scLog.result == "suc") {
            //退到游戏页面
            if (m_isVertical) {
                UIManager.m_instance.ShowEndVertical(true, m_glInfo);
            }
            else {
                UIManager.m_instance.ShowEndHorizontal(true, m_glInfo);
            }
        }
        else {
            Debug.Log("OnGameEndResult err_code:" + scLog.err_code.ToString());
         }
    }

    /// <summary>
    /// The first tick comes at once. With a GameTime of 3, the ticks raise the count to 1, 2 and 3,
    /// and the fourth tick ends the game with the full GameTime and stops the timer.
    /// </summary>
    void GameTimeAdd() {
        if (m_iDuration < Define.GameTime) {
            m_iDuration++;
        }
        else {
            m_iDuration = 0;
            EndWebGameByTime(m_glInfo.Game_ID, Define.GameTime);
            CancelInvoke("GameTimeAdd");
        }
    }

    /// <summary>
    /// A manual quit reports the seconds counted so far; the next game counts from zero again.
    /// </summary>
    public void QuitGame() {
        EndWebGame(m_glInfo.Game_ID, m_iDuration);
        m_iDuration = 0;
        CancelInvoke("GameTimeAdd");
    }

    public void FromAndroid(string content)
    {
        // Only logs the text passed in.
        Debug.Log("<<<< FromAndroid  " + content);
    }

    public void GetChannelName(string channel)
    {
        Debug.Log("<<<< GetChannelName：" + channel);
        // A null or empty channel keeps the current Define.Channel.
        if (channel != null && !channel.Equals(string.Empty))
        {
            Define.Channel = channel;
        }
        Debug.Log("Define.Channel：" + Define.Channel);
    }

    void GetForceUpdate()
    {
        HttpSession.GetSingleton().RequestForceUpdate(OnForceUpdateResult, Time.realtimeSinceStartup);
    }

    void OnForceUpdateResult(string text, object args)
    {
        // The server version loses its first character before being split into parts and compared
        // with Application.version. Only a newer server version opens the forced-update page.
        ForceUpdateInfo info = HttpProtocl.ConvertObject<ForceUpdateInfo>(text);

        var localVersion = Functions.GetVersionList(Application.version);

        var fromWeb = Functions.GetVersionList(info.version.Substring(1));

        bool sign = false;
        // The first part that differs decides, so 1.0.5 against a local 1.1.0 is older. Parts past
        // the shorter list are not compared, so 1.1 against 1.1.0 is not newer.
        for (int i = 0; i < localVersion.Count && i < fromWeb.Count; i++)
        {
            if (fromWeb[i] != localVersion[i])
            {
                sign = fromWeb[i] > localVersion[i];
                break;
            }
        }


        if (sign)
        {
            UIManager.m_instance.ShowForceUpdate(info);
        }
    }
}
