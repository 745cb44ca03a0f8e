using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DG.Tweening;

public class UIAbout : UIBaseMgr
{
    /// <summary>
    /// Keys are the reply's JSON property names and values their string form.
    /// </summary>
    Dictionary<string, string> m_dicCopyRight = new Dictionary<string, string>();

    const string m_strIcon = "UIAbout_Icon";
    const string m_strBorder = "UIAbout_Border";
    const string m_strBottom = "UIAbout_Bottom";

    const string m_strBtnBack = "UIAbout_Btn_Back";
    const string m_strBtnUser = "About_Btn_User";
    const string m_strBtnPrivate = "About_Btn_Private";    

    const string m_textVersion = "UIAbout_Version";
    const string m_textPhone = "UIAbout_Phone";
    const string m_textSystem = "UIAbout_System";
    const string m_textCopyRight = "UIAbout_CopyRight";
    const string m_textCREn = "UIAbout_CREn";
    const string m_textDoc = "UIAbout_Doc";
    const string m_textFile = "UIAbout_File";

	void Start () 
    {
        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);
        RegisterClickEvent(GetGameObject(m_strBtnUser), ClickUser);
        RegisterClickEvent(GetGameObject(m_strBtnPrivate), ClickPrivate);
        SetInfo();
        ScreenMatch();
    }

    void OnEnable()
    {
        WindowAppear();
    }

    public virtual void WindowAppear()
    {
        // Starting 800 units to the right and tweening to 0 in 0.2 s gives the slide-in. It runs
        // on every OnEnable, not just the first.
        transform.localPosition = new Vector3(800f, 0f, 0f);
        transform.DOLocalMoveX(0f, 0.2f);
    }

    void ScreenMatch()
    {
        Vector3 icon = new Vector3(0f, -261f, 0f);
        Vector3 border = new Vector3(0f, -610f, 0f);
        Vector3 bottom = new Vector3(0f, -531f, 0f);

        // There are three layouts by width/height ratio. Above 0.625 (a 1536x2048 screen gives
        // 0.75) the icon and border move up and the bottom block is lifted and shrunk to 0.8. From
        // 0.6 to 0.625 they move up less. Narrower screens keep the defaults (750x1334 gives
        // 0.562).
        if (Define.ScreenAspectRatio > 0.625)
        {
            icon = new Vector3(0f, -170f, 0f);
            border = new Vector3(0f, -454f, 0f);
            bottom = new Vector3(0f, -385f, 0f);
            GetGameObject(m_strBottom).transform.localPosition = bottom;
            GetGameObject(m_strBottom).transform.localScale = Vector3.one * 0.8f;
        }
        else if (Define.ScreenAspectRatio <= 0.625 && Define.ScreenAspectRatio >= 0.6)
        {
            icon = new Vector3(0f, -240f, 0f);
            border = new Vector3(0f, -560f, 0f);
        }

        GetGameObject(m_strIcon).transform.localPosition = icon;
        GetGameObject(m_strBorder).transform.localPosition = border;
    }

    void SetInfo()
    {
        SetLabelText(m_textVersion, string.Format("当前版本：v{0}", Application.version));
        SetLabelText(m_textPhone, string.Format("手机型号：{0}", SystemInfo.deviceModel));
        SetLabelText(m_textSystem, string.Format("系统版本：{0}", SystemInfo.operatingSystem));
        GetCopyRight();
    }

    void GetCopyRight()
    {
        HttpSession.GetSingleton().RequestCopyRight(OnCopyRightResult, Time.realtimeSinceStartup);
    }

    void OnCopyRightResult(string text, object args)
    {
        // The reply must be a JSON object, and all four keys read below must be present, or the
        // dictionary lookup throws.
        JObject jo = JsonConvert.DeserializeObject(text) as JObject;

        foreach (var item in jo)
        {
            string name = item.Key;
            string value = item.Value.ToString();
            
            m_dicCopyRight.Add(name, value);
        }

        SetLabelText(m_textCopyRight, m_dicCopyRight["app.inc"]);
        SetLabelText(m_textCREn, m_dicCopyRight["app.inc.en"]);
        SetLabelText(m_textDoc, m_dicCopyRight["app.document"]);
        SetLabelText(m_textFile, m_dicCopyRight["app.icp"]);
    }

    void ClickBack(GameObject go)
    {
        UIManager.m_instance.ShowMy();
        // Snapping to 0 first makes the slide-out always start from rest, even if the slide-in
        // tween is still running. HidePage deactivates the page only when the tween completes.
        transform.localPosition = Vector3.zero;
        transform.DOLocalMoveX(800f, 0.2f).OnComplete(HidePage);
    }

    void HidePage()
    {
        gameObject.SetActive(false);
    }

    void ClickUser(GameObject go)
    {
        // The second argument tells the agreement screen which document it shows: 1 for the user
        // terms here, 2 for the privacy page below.
        UIManager.m_instance.ShowAgreement(HttpServerURL.UserUrl, 1);
    }

    void ClickPrivate(GameObject go)
    {
        UIManager.m_instance.ShowAgreement(HttpServerURL.PrivateUrl, 2);
    }

}
