using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Vuplex.WebView;

public class UIAgreement : UIBaseMgr
{
    /// <summary>
    /// Looked up by name through GetGameObject, so each must match the scene object name exactly.
    /// </summary>
    private const string m_strBtnClose = "UIAgreement_Close";
    private const string m_strTitle = "UIAgreement_Title";
    private const string m_webView = "UIAgreement_Webview";

    private bool m_isInited;
    private CanvasWebViewPrefab webViewPrefab;
    private string m_strUrl;
    private int m_iType;

    // Start is called before the first frame update
    void Start()
    {
        // Set before the first load so that later OnEnable calls refresh the title and page for
        // whatever SetUrl last stored.
        m_isInited = true;

        webViewPrefab = GetGameObject(m_webView).GetComponent<CanvasWebViewPrefab>();

        SetTitle();
        SetCanvasView();

        RegisterClickEvent(GetGameObject(m_strBtnClose), ClickClose);
    }

    private void OnEnable()
    {
        // Runs on every enable, including the first one before Start, so the page always slides in
        // from 800 units right.
        WindowAppear();

        if (m_isInited)
        {
            SetTitle();
            SetCanvasView();
        }
    }

    public virtual void WindowAppear()
    {
        transform.localPosition = new Vector3(800f, 0, 0);
        transform.DOLocalMoveX(0, 0.2f);
    }

    /// <summary>
    /// Must be called before the object is enabled; type 1 shows the user agreement title and any
    /// other value shows the privacy title.
    /// </summary>
    public void SetUrl(string url, int type)
    {
        m_strUrl = url;
        m_iType = type;
    }

    private void SetTitle()
    {
        if (m_iType == 1) SetLabelText(m_strTitle, "用户协议");
        else SetLabelText(m_strTitle, "隐私政策");
    }

    private async void SetCanvasView()
    {
        await webViewPrefab.WaitUntilInitialized();
        webViewPrefab.WebView.LoadUrl(m_strUrl);
        // Taken off before it is added, so after several opens the handler still runs once.
        webViewPrefab.WebView.LoadProgressChanged -= OnLoadProgressChanged;
        webViewPrefab.WebView.LoadProgressChanged += OnLoadProgressChanged;
    }

    private void OnLoadProgressChanged(object sender, ProgressChangedEventArgs eventArgs)
    {
        if (eventArgs.Type == ProgressChangeType.Finished)
        {
            GetGameObject(m_webView).SetActive(true);
        }
    }

    private void ClickClose(GameObject go)
    {
        // Resets to the centre first so the slide out always starts from 0 whatever state the open
        // tween left.
        transform.localPosition = Vector3.zero;
        transform.DOLocalMoveX(800, 0.2f).OnComplete(HidePage);
    }

    private void HidePage()
    {
        gameObject.SetActive(false);
        // The web view is hidden again so the next page stays invisible until its own load
        // finishes.
        GetGameObject(m_webView).SetActive(false);
    }

}
