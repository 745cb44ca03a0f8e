/*
 * Shows a game page in a web view created at runtime under UIStart_Parent, hidden until loading
 * finishes and revealed with the m_show object one second later. ShowWebView only records the
 * address, which is read when a view is built: Start builds the first, and each re-enable after
 * that builds a new one. Both clickable objects end the game through UIManager, and CloseUI
 * destroys the latest view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;

public class UIStartVertical : UIBaseMgr
{
    const string m_parent   = "UIStart_Parent";
    const string m_btnBack  = "UIStart_Back";
    const string m_show     = "UIStart_Show";

    /// <summary>
    /// Becomes true in Start, so the OnEnable that runs before Start skips building and only later
    /// enables do it.
    /// </summary>
    bool m_isInited;
    string m_strUrl;
    CanvasWebViewPrefab webViewPrefab;

    void Start()
    {     
        m_isInited = true;
        InitCanvasView();

        RegisterClickEvent(GetGameObject(m_btnBack), ClickBack);
        RegisterClickEvent(GetGameObject(m_show), ClickBack); 
    }
    void OnEnable()
    {
        if (m_isInited)
        {
            InitCanvasView();
        }
    }
    async void InitCanvasView()
    {
        GetGameObject(m_show).SetActive(false);
        GameObject objParent = GetGameObject(m_parent);

        // A fresh prefab on every build replaces the stored reference; earlier ones are not
        // destroyed here.
        webViewPrefab = CanvasWebViewPrefab.Instantiate();
        webViewPrefab.Resolution = 1.0f;
        webViewPrefab.PixelDensity = 2.0f;
        webViewPrefab.Native2DModeEnabled = true;
        webViewPrefab.NativeOnScreenKeyboardEnabled = true;
        webViewPrefab.DragMode = DragMode.DragWithinPage;
        webViewPrefab.transform.SetParent(objParent.transform, false);
        var rect = webViewPrefab.transform as RectTransform;
        rect.anchoredPosition3D = Vector3.zero;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        webViewPrefab.transform.localScale = Vector3.one;

        // LoadUrl and the event below need the native view, which is ready only after this await.
        await webViewPrefab.WaitUntilInitialized();
        webViewPrefab.gameObject.SetActive(false);
        webViewPrefab.WebView.LoadUrl(m_strUrl);

        webViewPrefab.WebView.LoadProgressChanged += (sender, eventArgs) =>
        {
            Debug.Log(string.Format("Load progress changed: {0}, {1}", eventArgs.Type, eventArgs.Progress));
            if (eventArgs.Type == ProgressChangeType.Finished)
            {
                Debug.Log("The page finished loading");
                // Calls ShowLater by name one second after the Finished event.
                Invoke("ShowLater", 1.0f);
            }
        };

    }
    async void SetCanvasView()
    {
        GetGameObject(m_show).SetActive(false);
        await webViewPrefab.WaitUntilInitialized();

        bool change = false;
        webViewPrefab.WebView.UrlChanged += (sender, eventArgs) => {
            change = true;
        };

        if (!change)
        {
            webViewPrefab.WebView.Reload();
        }

        webViewPrefab.WebView.LoadUrl(m_strUrl);

        webViewPrefab.WebView.LoadProgressChanged += (sender, eventArgs) => {
            if (eventArgs.Type == ProgressChangeType.Finished)
            {
                webViewPrefab.WebView.SetRenderingEnabled(true);
                Invoke("ShowLater", 1.0f);
            }
        };
    }

    void ShowLater()
    {
        GetGameObject(m_show).SetActive(true);
        webViewPrefab.gameObject.SetActive(true);
    }

    public void ShowWebView(string url)
    {
        // Only the next built view uses this address.
        m_strUrl = url;
    }
    void ClickBack(GameObject go)
    {
        UIManager.m_instance.EndGame();
    }
    public void CloseUI()
    {
        // Valid only after a view has been built, since webViewPrefab is null before that.
        Destroy(webViewPrefab.gameObject);
        GetGameObject(m_show).SetActive(false);
    }
}
