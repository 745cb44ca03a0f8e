/*
 * Shows a forced-update prompt with the version and notes from ForceUpdateInfo. The update button
 * swaps itself for a progress slider and downloads the application URL with a UnityWebRequest,
 * polling progress each frame. SetInfo must run before Start, because Start calls SetDisplay,
 * which reads the stored info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIForceUpdate : UIBaseMgr
{
    /// <summary>
    /// Clicking this background object hides the prompt, the same as a close button.
    /// </summary>
    private const string m_strBtnClose = "UIFU_BG";
    private const string m_strBtnUpdate = "UIFU_Button";

    private const string m_strTextVer = "UIFU_Ver";
    private const string m_strTextContent = "UIFU_Content";
    private const string m_strTextProgress = "UIFU_Progress";
    private const string m_strSlider = "UIFU_Slider";

    private ForceUpdateInfo m_updateInfo;

    private Slider m_slider;

    // Start is called before the first frame update
    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnClose), ClickClose);
        RegisterClickEvent(GetGameObject(m_strBtnUpdate), ClickUpdate);

        m_slider = GetGameObject(m_strSlider).GetComponent<Slider>();

        SetDisplay();
    }

    public void SetInfo(ForceUpdateInfo info)
    {
        m_updateInfo = info;
    }

    public void SetDisplay()
    {
        GetGameObject(m_strSlider).SetActive(false);
        SetLabelText(m_strTextVer, m_updateInfo.version);
        SetLabelText(m_strTextContent, m_updateInfo.update);
    }

    private void ClickClose(GameObject go)
    {
        Hide();
    }

    private void ClickUpdate(GameObject go)
    {
        GetGameObject(m_strBtnUpdate).SetActive(false);
        GetGameObject(m_strSlider).SetActive(true);
        // Every occurrence of the literal "9527" in the application URL is replaced with
        // Define.Channel before the download.
        string url = m_updateInfo.application.Replace("9527", Define.Channel);
        Debug.Log(url);
        StartCoroutine(Download(url));
    }

    void SetSlider(float progress)
    {
        m_slider.value = progress;
        // The cast truncates, so a progress of 0.374 gives 37, shown as "37%".
        int progressText = (int)(progress*100);
        SetLabelText(m_strTextProgress, string.Format("{0}%",progressText));
    }

    IEnumerator Download(string url)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SendWebRequest();
        // Checked straight after sending, before any frame passes; an error found later is caught
        // once the request is done.
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log("Net Error：" + request.result);
            request.Dispose();
            yield break;
        }
        // Yielding 0 waits one frame, so the slider and label update once per frame until the
        // request completes.
        while (!request.isDone)
        {
            SetSlider(request.downloadProgress);
            Debug.Log("下载进度：" + request.downloadProgress);
            yield return 0;
        }
        // Disposed before Hide, which stops this coroutine.
        UnityWebRequest.Result result = request.result;
        request.Dispose();
        // On success the slider is hidden and the button restored, so a later open starts fresh,
        // and then the URL is opened with Application.OpenURL. On any other result the button
        // stays hidden and the slider stays showing.
        if (result == UnityWebRequest.Result.Success)
        {
            SetSlider(1f);
            GetGameObject(m_strSlider).SetActive(false);
            GetGameObject(m_strBtnUpdate).SetActive(true);
            Hide();
            Application.OpenURL(url);
            yield return 0;
        }
    }
}
