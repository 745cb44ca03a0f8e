/*
 * Owns every app screen. In Awake it instantiates each screen prefab under the vertical canvas,
 * registers the active descendant objects by name and hooks ShowGameObject to OnShowWindow. In
 * Start it publishes itself as m_instance and attaches each screen's script, hiding every screen
 * except the main, bottom and broadcast ones. The remaining methods are navigation calls that
 * other screens make through m_instance. They toggle screens by their registered names, pass data
 * in and flip the device between portrait and landscape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : UIBaseMgr
{
	/// <summary>
	/// Set in Start, not Awake, so other scripts can use it only after this component's Start has
	/// run.
	/// </summary>
	public static  UIManager 				m_instance;
	public delegate void 					WindowHandle(string name);
	/// <summary>
	/// Raised by ShowWindow. Awake subscribes ShowGameObject, so by default it just activates the
	/// named object.
	/// </summary>
	public 		   WindowHandle 			OnShowWindow;

	private Transform                       m_transVertical;
	private Transform                       m_transHorizontal;

	void Awake () 
	{
	    Resources.UnloadUnusedAssets();
        // Both canvases are found by child name. All prefabs go under the vertical one, and the
        // orientation methods rescale only its CanvasScaler.
        m_transVertical = transform.Find("UICanvasVertical");
		m_transHorizontal = transform.Find("UICanvasHorizontal");	
		// Order matters: prefabs must be instantiated before AddToDictionary walks the hierarchy,
		// or their objects would not be registered.
		LoadPrefab();
		AddToDictionary();
		OnShowWindow += ShowGameObject;
	}

	void Start ()
	{
	    m_instance = this;
	    // Needs the registry built in Awake, since each screen object is fetched by name.
	    AddScripts();
	}

	/// <summary>
	/// Turns to landscape-left and switches the reference resolution to 1334x750 with match 1, so
	/// the UI scales by screen height after the turn.
	/// </summary>
	public void SetOrientationLandscape()
	{
	    //竖屏切横屏
	    Screen.orientation = ScreenOrientation.LandscapeLeft;
	    Screen.autorotateToLandscapeLeft = true;
	    Screen.autorotateToPortrait = false;
        
        CanvasScaler scaler = m_transVertical.GetComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(1334f, 750f);
        scaler.matchWidthOrHeight = 1f;
   }

	/// <summary>
	/// The reverse of the landscape switch: a 750x1334 reference, match 0 so the UI scales by
	/// width, and autorotation limited to portrait.
	/// </summary>
	public void SetOrientationPortrait()
    {
        //横切竖
        Screen.orientation = ScreenOrientation.Portrait;
	    Screen.autorotateToLandscapeLeft = false;
	    Screen.autorotateToPortrait = true;
        
        CanvasScaler scaler = m_transVertical.GetComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(750f, 1334f);
        scaler.matchWidthOrHeight = 0f;
    }
    
	/// <summary>
	/// Every screen, including the game and horizontal ones, goes through InitResource and so sits
	/// under the vertical canvas. Each gets the fixed name that AddScripts and the show/hide
	/// methods look up.
	/// </summary>
	void LoadPrefab()
	{
		InitResource("Prefabs/App/UIMain","UIMain");
        InitResource("Prefabs/App/UIMy", "UIMy");
        InitResource("Prefabs/App/UIBottom", "UIBottom");
        
		InitResource("Prefabs/App/UILogin", "UILogin");
		InitResource("Prefabs/App/UIEnroll", "UIEnroll");
		InitResource("Prefabs/App/UIResetPsw", "UIResetPsw");

        InitResource("Prefabs/App/UIRealName", "UIRealName");
        InitResource("Prefabs/App/UIRealNameSucceed", "UIRealNameSucceed");

        InitResource("Prefabs/App/UIRecord","UIRecord");
        InitResource("Prefabs/App/UIShare","UIShare");
        InitResource("Prefabs/App/UIAbout","UIAbout");
        InitResource("Prefabs/App/UIAgreement","UIAgreement");
        
        InitResource("Prefabs/App/UIStartVertical", "UIStartVertical");
        InitResource("Prefabs/App/UIStartHorizontal","UIStartHorizontal");
		InitResource("Prefabs/App/UIEndVertical", "UIEndVertical");
        InitResource("Prefabs/App/UIEndHorizontal", "UIEndHorizontal");

        InitResource("Prefabs/Game/UIGameStart", "UIGameStart");
        InitResource("Prefabs/Game/UIGaming", "UIGaming");
        InitResource("Prefabs/Game/UIGameEnd", "UIGameEnd");
        
		InitResource("Prefabs/App/UIHint", "UIHint");
		InitResource("Prefabs/App/UIForceUpdate","UIForceUpdate");
        InitResource("Prefabs/App/UIPopup", "UIPopup");
        InitResource("Prefabs/Game/UIPopupHorizontal", "UIPopupHorizontal");    
        InitResource("Prefabs/Game/UIPopupPay", "UIPopupPay");

        InitResource("Prefabs/App/UIPopupGrade", "UIPopupGrade");

        InitResource("Prefabs/App/UILoading", "UILoading");

		InitResource("Prefabs/App/UIBroadcast", "UIBroadcast");

		// Releases assets left unreferenced after all the loads and forces a collection of the
		// garbage they produced.
		Resources.UnloadUnusedAssets();
        System.GC.Collect();
	} 

	void InitResource(string path, string name)
	{
		// Resources.Load returns null for a bad path, and Instantiate then throws, so each path
		// must exist under a Resources folder.
		GameObject prefab = Instantiate(Resources.Load<GameObject>(path), m_transVertical);
		// The rename drops Unity's "(Clone)" suffix, so the object is registered under the given
		// name.
		prefab.name = name;
	    prefab.transform.localPosition = Vector3.zero;
	    prefab.transform.localScale = Vector3.one;
	}

    void InitHorizontalResource(string path, string name)
    {
        GameObject prefab = Instantiate(Resources.Load<GameObject>(path), m_transHorizontal);
        prefab.name = name;
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;
    }

	void AddToDictionary()
	{	
		// GetComponentsInChildren returns this object's own Transform first, and the loop starts
		// at 1 to skip it. Inactive descendants are left out by default.
		Transform[] akTransforms = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 1; i < akTransforms.Length; i++)
        {
             RegisterTransform(akTransforms[i]);
        }				
	}

    void RegisterTransform(Transform trans)
    {
        string name = trans.name;
        // Objects whose names end in "_n" are not registered.
        if(!name.EndsWith("_n", StringComparison.Ordinal))
        {
            RegisterGameObject(name, trans.gameObject);
        }
    }

	void AddScripts()
	{
		// UIMain, UIBottom and UIBroadcast stay as their prefabs left them, and every other screen
		// is hidden right after its script is attached. The horizontal popup gets UIPopup, and the
		// vertical end screen gets UIEnd.
		GetGameObject("UIMain").AddComponent<UIMain>();
        GetGameObject("UIMy").AddComponent<UIMy>().Hide();
        GetGameObject("UIBottom").AddComponent<UIBottom>();

        GetGameObject("UILogin").AddComponent<UILogin>().Hide();
		GetGameObject("UIEnroll").AddComponent<UIEnroll>().Hide();
        GetGameObject("UIResetPsw").AddComponent<UIResetPsw>().Hide();

        GetGameObject("UIRealName").AddComponent<UIRealName>().Hide();
        GetGameObject("UIRealNameSucceed").AddComponent<UIRealNameSucceed>().Hide();

        GetGameObject("UIRecord").AddComponent<UIRecord>().Hide();
        GetGameObject("UIShare").AddComponent<UIShare>().Hide();
        GetGameObject("UIAbout").AddComponent<UIAbout>().Hide();
        GetGameObject("UIAgreement").AddComponent<UIAgreement>().Hide();
        
        GetGameObject("UIPopupGrade").AddComponent<UIPopupGrade>().Hide();   
        GetGameObject("UIPopup").AddComponent<PopupView>().Hide();        
		GetGameObject("UIPopupHorizontal").AddComponent<UIPopup>().Hide();        
		GetGameObject("UIHint").AddComponent<UIHint>().Hide();
        
		GetGameObject("UIStartVertical").AddComponent<UIStartVertical>().Hide();
		GetGameObject("UIStartHorizontal").AddComponent<UIStartHorizontal>().Hide();
		GetGameObject("UIEndVertical").AddComponent<UIEnd>().Hide();
		GetGameObject("UIEndHorizontal").AddComponent<UIEndHorizontal>().Hide();

		GetGameObject("UIGameStart").AddComponent<UIGameStart>().Hide();
        GetGameObject("UIGaming").AddComponent<UIGaming>().Hide();
        GetGameObject("UIGameEnd").AddComponent<UIGameEnd>().Hide();	
        GetGameObject("UIPopupPay").AddComponent<UIPopupPay>().Hide();
        
        GetGameObject("UILoading").AddComponent<UILoading>().Hide(); 
        GetGameObject("UIForceUpdate").AddComponent<UIForceUpdate>().Hide();

		GetGameObject("UIBroadcast").AddComponent<UIBroadcast>();
    }

	public void AddWindowToList(string strName)
	{
        // Dictionary.Add throws if the same window name is added twice.
        m_dicGoWindows.Add(strName, GetGameObject(strName));
	}

    public void SwitchToMain()
    {
        GetGameObject("UIMain").SetActive(true);
        GetGameObject("UIMy").SetActive(false);
    }
    
    public void SwitchToMy()
    {
        GetGameObject("UIMain").SetActive(false);
        GetGameObject("UIMy").SetActive(true);
    }

    public void HideMain()
    {
        GetGameObject("UIMain").SetActive(false);
        GetGameObject("UIBottom").SetActive(false);
    }

	public void ShowLogin(int iFrom)
	{
        // The origin is stored before activation, so it is already set when the login screen
        // becomes enabled.
        GetGameObject("UILogin").GetComponent<UILogin>().SetFrom(iFrom);
		GetGameObject("UILogin").SetActive(true);
	}

    public void LoginBackToMain()
    {
        GetGameObject("UIMain").SetActive(true);
        GetGameObject("UIBottom").SetActive(true);     
        GetGameObject("UIBottom").GetComponent<UIBottom>().SetButtonStatus(0);
        GetGameObject("UILogin").SetActive(false);
    }

    public void LoginBack(int iFrom)
    {
        // Origin 0 returns to the main screen and any other value to the My screen. The bottom bar
        // comes back either way.
        if (iFrom == 0)
        {
            GetGameObject("UIMain").SetActive(true);
            GetGameObject("UIBottom").SetActive(true);
        }
        else
        {
            GetGameObject("UIMy").SetActive(true);
            GetGameObject("UIBottom").SetActive(true);
        }

        GetGameObject("UILogin").SetActive(false);
    }

	public void ShowEnroll()
	{
		GetGameObject("UILogin").SetActive(false);
		GetGameObject("UIEnroll").SetActive(true);
	}

	public void HideEnroll()
	{
		GetGameObject("UILogin").SetActive(true);
		GetGameObject("UIEnroll").SetActive(false);
	}

	public void EnrollBackToMy()
	{
        GetGameObject("UIMy").SetActive(true);
        GetGameObject("UIBottom").SetActive(true);
		GetGameObject("UIEnroll").SetActive(false);
	}

	public void ShowResetPsw()
	{
		GetGameObject("UILogin").SetActive(false);
		GetGameObject("UIResetPsw").SetActive(true);
	}

	public void HideResetPsw()
	{
		GetGameObject("UILogin").SetActive(true);
		GetGameObject("UIResetPsw").SetActive(false);
	}

    public void ShowPopup(int iFrom, string strFrom)
    {
        GetGameObject("UIPopup").SetActive(true);
		// Here the origin code picks both the text and the go-to action, and strFrom must be a
		// registered screen name for ShowRealName to hide and later restore.
		GetGameObject("UIPopup").GetComponent<PopupView>().SetFrom(iFrom, strFrom);
        GetGameObject("UIPopup").GetComponent<PopupView>().SetContent();
    }

	public void ShowPopupHorizontal(int iFrom, string strFrom)
	{
		GetGameObject("UIPopupHorizontal").SetActive(true);
		GetGameObject("UIPopupHorizontal").GetComponent<UIPopup>().SetFrom(iFrom, strFrom);
		GetGameObject("UIPopupHorizontal").GetComponent<UIPopup>().SetContent();
	}

	public void ShowRealName(string from)
	{
		// from is a registered screen name. That screen is hidden now and brought back by
		// RealBackToMain or RealSucceedBackToMain.
		GetGameObject(from).SetActive(false);
        GetGameObject("UIBottom").SetActive(false);
        GetGameObject("UIRealName").GetComponent<UIRealName>().SetFrom(from);
        GetGameObject("UIRealName").SetActive(true);
    }

    public void RealBackToMain(string from)
    {
        GetGameObject(from).SetActive(true);
        GetGameObject("UIBottom").SetActive(true);
        GetGameObject("UIRealName").SetActive(false);
    }

    public void ShowRealSucceed(string name, string id, string from)
    {
        GetGameObject("UIRealName").SetActive(false);
        GetGameObject("UIRealNameSucceed").SetActive(true);
        // The success screen returns to the screen that opened the real-name check.
        GetGameObject("UIRealNameSucceed").GetComponent<UIRealNameSucceed>().SetSucceedInfo(name, id, from);
    }
    
    public void RealSucceedBackToMain(string from)
    {
        // Unlike RealBackToMain, this does not deactivate the success screen itself.
        GetGameObject(from).SetActive(true);        
        GetGameObject("UIBottom").SetActive(true);
    }

    public void ShowMy()
    {
        GetGameObject("UIMy").SetActive(true);
        GetGameObject("UIBottom").SetActive(true);
    }
    
    public void HideMy()
    {
        GetGameObject("UIMy").SetActive(false);
        GetGameObject("UIBottom").SetActive(false);
    }

    public void ShowPageFromMy(string strTo)
    {
        // HideMy is delayed 0.2 s to match the pages' slide-in tweens, so My stays visible beneath
        // the incoming page until it arrives. UIAbout, for example, slides in over 0.2 s.
        Invoke("HideMy",0.2f);
        GetGameObject(strTo).SetActive(true);
    }

    public void ShowVerticalGameWeb(string url)
    {
        GetGameObject("UIStartVertical").GetComponent<UIStartVertical>().ShowWebView(url);
        GetGameObject("UIStartVertical").SetActive(true);
    }
    
    /// <summary>
    /// The orientation flips first, and the loading screen is shown with origin 0 while the web
    /// view loads. UIStartHorizontal itself is activated later through ActiveStartHorizontal.
    /// </summary>
    public void ShowHorizontalGameWeb(string url)
    {
        SetOrientationLandscape();
        GetGameObject("UILoading").GetComponent<UILoading>().SetFrom(0);
        GetGameObject("UILoading").SetActive(true);
        GetGameObject("UIStartHorizontal").GetComponent<UIStartHorizontal>().ShowWebView(url);
    }

    public void ActiveStartHorizontal()
    {
        GetGameObject("UIStartHorizontal").SetActive(true);
    }

    public void StartGame(GameListInfo game)
    {
        GetGameObject("UIMain").GetComponent<UIMain>().StartGame(game);
    }

    public void PlayRandomGame()
    {
        GetGameObject("UIMain").GetComponent<UIMain>().PlayRandomGame();
    }

    public void EndGame()
    {
        GetGameObject("UIMain").GetComponent<UIMain>().QuitGame();
    }

    public void HideStartVertical()
    {
        GetGameObject("UIStartVertical").GetComponent<UIStartVertical>().CloseUI();
        GetGameObject("UIStartVertical").SetActive(false);
    }

    /// <summary>
    /// The web view is closed before the end screen is filled and shown, and ShowHint runs only
    /// after activation.
    /// </summary>
    public void ShowEndVertical(bool show, GameListInfo game)
    {
        HideStartVertical();
        GetGameObject("UIEndVertical").GetComponent<UIEnd>().SetGameInfo(game);
        GetGameObject("UIEndVertical").SetActive(true);
        GetGameObject("UIEndVertical").GetComponent<UIEnd>().ShowHint(show);
        
    }

    public void HideStartHorizontal()
    {
        GetGameObject("UIStartHorizontal").GetComponent<UIStartHorizontal>().CloseUI();
        GetGameObject("UIStartHorizontal").SetActive(false);
        SetOrientationPortrait();
        // Loading origin codes used here are 0 for entering the horizontal game, 1 for going to
        // the horizontal end screen and 2 for leaving the horizontal game without it.
        GetGameObject("UILoading").GetComponent<UILoading>().SetFrom(2);
        GetGameObject("UILoading").SetActive(true);
    }

    public void ShowEndHorizontal(bool show, GameListInfo game)
    {
        GetGameObject("UIStartHorizontal").GetComponent<UIStartHorizontal>().CloseUI();
        GetGameObject("UIStartHorizontal").SetActive(false);
        SetOrientationPortrait();
        GetGameObject("UILoading").GetComponent<UILoading>().SetFrom(1);
        GetGameObject("UILoading").SetActive(true);
        // The end screen is filled now but activated later through ActiveEndHorizontal, once the
        // loading screen with origin 1 has run.
        GetGameObject("UIEndHorizontal").GetComponent<UIEndHorizontal>().SetGameInfo(game);
        GetGameObject("UIEndHorizontal").GetComponent<UIEndHorizontal>().ShowHint(show);
    }

    public void ActiveEndHorizontal()
    {
        GetGameObject("UIEndHorizontal").SetActive(true);
    }

    public void ShowPopupPay(PayRecord[] list)
    {
        GetGameObject("UIPopupPay").SetActive(true);
        GetGameObject("UIPopupPay").GetComponent<UIPopupPay>().SetInfo(list);
    }

    public void ShowHint()
    {
        GetGameObject("UIHint").SetActive(true);
    }

    public void ShowShare()
    {
        GetGameObject("UIShare").GetComponent<UIShare>().SetFrom(0);
        GetGameObject("UIShare").SetActive(true);
    }

    public void ShowAgreement(string url, int type)
    {
        GetGameObject("UIAgreement").GetComponent<UIAgreement>().SetUrl(url, type);
        GetGameObject("UIAgreement").SetActive(true);
    }

    public void ShowForceUpdate(ForceUpdateInfo info)
    {
        GetGameObject("UIForceUpdate").GetComponent<UIForceUpdate>().SetInfo(info);
        GetGameObject("UIForceUpdate").SetActive(true);
    }

    public void ShowGameStart(int game)
    {
        // These game screens are activated before they receive their data, the reverse of the
        // order in ShowAgreement and ShowForceUpdate.
        GetGameObject("UIGameStart").SetActive(true);
        GetGameObject("UIGameStart").GetComponent<UIGameStart>().EnterGame(game);
    }

    public void ShowGaming(int game, int num)
    {
        GetGameObject("UIGaming").SetActive(true);
        GetGameObject("UIGaming").GetComponent<UIGaming>().SetGameInfo(game, num);
    }

    public void ShowGameEnd(int coin, int game, double rate, int num)
    {
        GetGameObject("UIGameEnd").SetActive(true);
        GetGameObject("UIGameEnd").GetComponent<UIGameEnd>().SetEndInfo(coin, game, rate, num);
    }

    public void HideGame()
    {
        GetGameObject("UIGaming").SetActive(false);
        GetGameObject("UIGameEnd").SetActive(false);
    }

    public void ShowWindow(string strWindowName)
    {
        // Invoking a delegate with no handlers would throw, so it is checked for null first.
        if(OnShowWindow != null)
        {
            OnShowWindow(strWindowName);
        }
    }

    void ShowGameObject(string strName)
    {
        GetGameObject(strName).SetActive(true);
    }

	public void ShowBroadcast(string strContent)
	{
		GetGameObject("UIBroadcast").GetComponent<UIBroadcast>().InitializeBroadItem(strContent);
		GetGameObject("UIBroadcast").GetComponent<UIBroadcast>().ShowBroadcast();
	}
	
	void OnDestroy()
	{
		ClearAllMembers();
	}
	/// <summary>
	/// This is separate from the name registry and is filled only by AddWindowToList.
	/// </summary>
	protected  Dictionary<string, GameObject> m_dicGoWindows = new Dictionary<string, GameObject>();
	
}
