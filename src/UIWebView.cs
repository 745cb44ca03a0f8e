/*
 * Loads an address into the CanvasWebViewPrefab on the same object and records which of three
 * setters was used, so the back button, which always hides the panel, also ends the game through
 * UIManager after a vertical or horizontal game but not after a plain page.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;
public class UIWebView : UIBaseMgr
{
    const string m_strBtnBack = "Web_Btn_Back";

    CanvasWebViewPrefab m_web;
    int m_iMode;
    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);
    }
    public async void SetWebInfo(string url)
    {
        m_iMode = 0;
        m_web = this.GetComponent<CanvasWebViewPrefab>();
        await m_web.WaitUntilInitialized();
        m_web.WebView.LoadUrl(url);
    }
    public async void SetVerticalGame(string url)
    {
        m_iMode = 1;
        m_web = this.GetComponent<CanvasWebViewPrefab>();
        await m_web.WaitUntilInitialized();
        m_web.WebView.LoadUrl(url);
    }
    public async void SetHorizontalGame(string url)
    {
        m_iMode = 2;
        m_web = this.GetComponent<CanvasWebViewPrefab>();
        await m_web.WaitUntilInitialized();
        m_web.WebView.LoadUrl(url);
    }
    void ClickBack(GameObject go)
    {
        this.gameObject.SetActive(false);
        // Mode 0 from SetWebInfo, and any other value, falls to default: the panel only closes.
        switch (m_iMode)
        {
            case 1:
            case 2:
                UIManager.m_instance.EndGame();
                break;
            default:
                break;
        }
    }
}
