/*
 * Runs the purchase popup, which offers either a single first-purchase plan or a month/year pair,
 * and takes a payment through Alipay or WeChat Pay. SetInfo must run before any payment, because
 * it fills m_listPay, which ClickPay and the order-result handlers index into. ClickPay picks a
 * record from m_iTimeWay and m_iPayWay and asks the server for order data. That data is handed to
 * the current Android activity, and the native payment result comes back through AliPayCallback or
 * WechatCallBack. These query the trade on the server and, on success, hide the popup and report
 * the purchase to the activity through JLPurchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPopupPay : UIBaseMgr
{
    private const string m_strBorder = "PopupPay_Border";
    private const string m_strIOS = "PopupPay_IOS";
    private const string m_strBtnClose = "PopupPay_Close";
    private const string m_strMask = "PopupPay_Mask";
    private const string m_strBtnFirst = "PopupPay_Btn_First";
    private const string m_strBtnMonth = "PopupPay_Btn_Month";
    private const string m_strBtnYear = "PopupPay_Btn_Year";
    private const string m_strBtnGoto = "PopupPay_Goto";
    private const string m_strBtnApply = "PopupPay_Apply";
    private const string m_strImgMonth = "Pay_ImgMonth";
    private const string m_strImgYear = "Pay_ImgYear";
    private const string m_strTextFirstPrice = "Pay_TextFirstPrice";
    private const string m_strTextFirstTime = "Pay_TextFirstTime";
    private const string m_strTextMonthPrice = "Pay_TextMonthPrice";
    private const string m_strTextMonthTime = "Pay_TextMonthTime";
    private const string m_strTextYearPrice = "Pay_TextYearPrice";
    private const string m_strTextYearTime = "Pay_TextYearTime";
    private const string m_strToggle1 = "PopupPay_Toggle1";
    private const string m_strToggle2 = "PopupPay_Toggle2";
    private const string m_strToggle3 = "PopupPay_Toggle3";

    /// <summary>
    /// A value of 3 makes ClickPay use record index 1, while 1 and 2 both use index 0.
    /// </summary>
    private int m_iTimeWay; // 1:首充特价 2：月费 3：年费
    /// <summary>
    /// In ClickPay, any value other than 1 takes the WeChat branch, and that includes 3 from the
    /// third toggle.
    /// </summary>
    private int m_iPayWay = 1; // 1:支付宝支付 2：微信支付
    /// <summary>
    /// Set only in ClickPay, then read again by OnOrderResult and OnWechatOrderResult after the
    /// asynchronous trade query, so it must not change between the click and the result.
    /// </summary>
    private int m_iIndex;//选择的套餐
    private bool m_isFirst;
    /// <summary>
    /// Static, so an activity looked up by one handler or popup instance is reused by the others;
    /// each handler that can run before ShowAliPay looks it up when it is null.
    /// </summary>
    private static AndroidJavaObject m_activity;
    /// <summary>
    /// Kept after OnWechatResult so that WechatCallBack can query the trade by its prepayid.
    /// </summary>
    private WechatInfo m_wechatInfo;
    /// <summary>
    /// Index 0 holds the first-purchase or month plan and index 1 holds the year plan, as filled by
    /// SetInfo.
    /// </summary>
    List<PayRecord> m_listPay = new List<PayRecord>();

    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnClose), ClickClose);
        // A click on the mask behind the popup closes it in the same way as the close button.
        RegisterClickEvent(GetGameObject(m_strMask), ClickClose);

        RegisterClickEvent(GetGameObject(m_strBtnFirst), ClickFirst);
        RegisterClickEvent(GetGameObject(m_strBtnMonth), ClickMonth);
        RegisterClickEvent(GetGameObject(m_strBtnYear), ClickYear);

        RegisterClickEvent(GetGameObject(m_strBtnGoto), ClickPay);
        RegisterClickEvent(GetGameObject(m_strBtnApply), ClickApply);

        // Only the three payment toggles get listeners; plan selection goes through the three plan
        // buttons above.
        SetToggleEvent(m_strToggle1, m_strToggle2, m_strToggle3);
    }

    /// <summary>
    /// With more than one record, every record is copied and month/year mode is used; with exactly
    /// one, first-purchase mode is used. The list must hold at least one record, because list[0] is
    /// read. Example: two records give month at index 0 and year at index 1, and any third record
    /// is stored but never shown.
    /// </summary>
    public void SetInfo(PayRecord[] list)
    {
        m_listPay.Clear();
        if (list.Length > 1)
        {
            m_isFirst = false;
            for(int i = 0;i < list.Length; i++)
            {
                m_listPay.Add(list[i]);
            }
        }
        else
        {
            m_isFirst = true;
            m_listPay.Add(list[0]);
        }
        // Hides the iOS section and shows the border before the labels are filled.
        GetGameObject(m_strIOS).SetActive(false);
        GetGameObject(m_strBorder).SetActive(true);
        SetUIElement();
    }

    void SetUIElement()
    {
        // Only the plan buttons for the current mode stay visible.
        GetGameObject(m_strBtnFirst).SetActive(m_isFirst);
        GetGameObject(m_strBtnMonth).SetActive(!m_isFirst);
        GetGameObject(m_strBtnYear).SetActive(!m_isFirst);

        if (m_isFirst)
        {
            m_iTimeWay = 1;
            SetLabelText(m_strTextFirstTime, m_listPay[0].Product_Name);
            // Formats the price with a yuan sign, so an And_Price of 30 gives "￥30".
            string strPrice = string.Format("￥{0}", m_listPay[0].And_Price);
            SetLabelText(m_strTextFirstPrice, strPrice);
        }
        else
        {
            SetLabelText(m_strTextMonthTime, m_listPay[0].Product_Name);
            SetLabelText(m_strTextYearTime, m_listPay[1].Product_Name);
            string strMonthPrice = string.Format("￥{0}", m_listPay[0].And_Price);
            string strYearPrice = string.Format("￥{0}", m_listPay[1].And_Price);
            SetLabelText(m_strTextMonthPrice, strMonthPrice);
            SetLabelText(m_strTextYearPrice, strYearPrice);
            // Month starts selected: its labels are white and the year labels are dark grey, the
            // same colours that ClickMonth sets.
            GetGameObject(m_strImgMonth).SetActive(true);
            GetGameObject(m_strImgYear).SetActive(false);
            SetLabelColor(m_strTextMonthPrice, new Color(1f, 1f, 1f));
            SetLabelColor(m_strTextMonthTime, new Color(1f, 1f, 1f));
            SetLabelColor(m_strTextYearPrice, new Color(0.188f, 0.188f, 0.188f));
            SetLabelColor(m_strTextYearTime, new Color(0.188f, 0.188f, 0.188f));
            m_iTimeWay = 2;
        }
        // The third toggle is hidden, so from this popup only the first two payment channels can
        // be picked.
        GetGameObject(m_strToggle3).SetActive(false);
    }

    /// <summary>
    /// Each listener ignores the bool it receives and passes its own toggle, so ToggleValueChanged
    /// reads the name and state directly.
    /// </summary>
    void SetToggleEvent(string tab1, string tab2, string tab3)
    {
        Toggle toggle1 = GetGameObject(tab1).GetComponent<Toggle>();
        toggle1.onValueChanged.AddListener((a) => {
            ToggleValueChanged(toggle1);
        });

        var toggle2 = GetGameObject(tab2).GetComponent<Toggle>();
        toggle2.onValueChanged.AddListener((a) => {
            ToggleValueChanged(toggle2);
        });

        var toggle3 = GetGameObject(tab3).GetComponent<Toggle>();
        toggle3.onValueChanged.AddListener((a) => {
            ToggleValueChanged(toggle3);
        });
    }

    void ToggleValueChanged(Toggle toggle)
    {
        // Only a toggle turning on changes m_iPayWay, so turn-off events are ignored and the last
        // toggle that turned on decides the channel.
        if (toggle.isOn)
        {
            // Switches on the GameObject name, so the toggle objects must be named exactly like
            // the constants.
            switch (toggle.name)
            {
                case m_strToggle1:
                    m_iPayWay = 1;
                    break;
                case m_strToggle2:
                    m_iPayWay = 2;
                    break;
                case m_strToggle3:
                    m_iPayWay = 3;
                    break;
            }
        }
    }

    private void ClickApply(GameObject go)
    {
        // Asks the server to renew for the stored user ID; OnRenewalResult handles the reply.
        HttpSession.GetSingleton().IOSRenewal(PlayerPrefsManager.UserID, OnRenewalResult, Time.realtimeSinceStartup);
    }

    void OnRenewalResult(string text, object args)
    {
        Debug.Log(text);
        SCLogon info = HttpProtocl.ConvertObject<SCLogon>(text);
        // Only the result "suc" hides the popup and shows the broadcast; any other result is only
        // logged.
        if (info.result == "suc")
        {
            Hide();
            UIManager.m_instance.ShowBroadcast("VIP已延长1天");
        }
        else
        {
            Debug.Log("OnPayResult error");
        }
    }

    void ClickClose(GameObject go)
    {
        this.Hide();
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="go"></param>
    void ClickPay(GameObject go)
    {
        // Works from the values left by the last plan click and the last toggle turned on; with no
        // click, SetUIElement's default applies (1 in first-purchase mode, 2 in month/year mode).
        Debug.Log("m_iTimeWay:" + m_iTimeWay + "   m_iPayWay:" + m_iPayWay);
        // The same system ID of 1 is sent with both payment requests.
        int iSystemID = 1;
        m_iIndex = 0;
        // Example: after ClickYear, m_iTimeWay is 3 and record 1 is charged; after ClickFirst or
        // ClickMonth, record 0 is charged.
        if (m_iTimeWay == 3)
        {
            m_iIndex = 1;
        }
        if (m_iPayWay == 1)
        {
            int productid = m_listPay[m_iIndex].Product_ID;
            double price = m_listPay[m_iIndex].And_Price;
            HttpSession.GetSingleton().SendAliPay(productid, iSystemID, price, PlayerPrefsManager.UserID, OnAliPayResult, Time.realtimeSinceStartup);
        }
        else
        {
            int productid = m_listPay[m_iIndex].Product_ID;
            double price = m_listPay[m_iIndex].And_Price;
            HttpSession.GetSingleton().SendWechatPay(productid, iSystemID, price, PlayerPrefsManager.UserID, OnWechatResult, Time.realtimeSinceStartup);
        }
    }

    void OnAliPayResult(string text, object args)
    {
        Debug.Log(text);
        // The server reply is HTML-decoded before it is passed on as the order string.
        string strMsg = Functions.GetHtmlDecode(text);
        ShowAliPay(strMsg);
    }

    void ShowAliPay(string orderInfo)
    {
        Debug.Log("服务器返回 >>>> " + orderInfo);
        // Finds the running Unity activity through UnityPlayer.currentActivity and caches it in
        // m_activity before calling its aliPay method.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Debug.Log("------ js " + jc);

        m_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Debug.Log("------ jo " + m_activity);
        m_activity.Call("aliPay", orderInfo);
    }

    /// <summary>
    /// android 传来的数据
    /// </summary>
    /// <param name="content"></param>
    public void FromAndroid(string content)
    {
        Debug.Log("<<<< FromAndroid  " + content);
    }

    /// <summary>
    /// 支付回调
    /// </summary>
    /// <param name="result"></param>
    public void AliPayCallback(string result)
    {
        Debug.Log("AliPayCallback>>>>> " + result);
        // The native result is converted by GetOrderResult into text that deserializes as
        // AliPayInfo.
        string strOrder = Functions.GetOrderResult(result);
        Debug.Log(strOrder);
        AliPayInfo info = HttpProtocl.ConvertObject<AliPayInfo>(strOrder);
        // Only a response msg of exactly "Success" leads to a server trade query by out_trade_no;
        // anything else is just logged.
        if (info.alipay_trade_app_pay_response.msg == "Success")
        {
            Debug.Log("支付宝支付成功");
            HttpSession.GetSingleton().QueryTrade(info.alipay_trade_app_pay_response.out_trade_no, OnOrderResult, Time.realtimeSinceStartup);
        }
        else
        {
            Debug.Log("支付宝支付失败");
        }
    }

    void OnOrderResult(string text, object args)
    {
        Debug.Log("OnOrderResult:" + text);
        SCLogon info = HttpProtocl.ConvertObject<SCLogon>(text);
        if (info.result == "suc")
        {
            // The popup is hidden and the success broadcast shown before the purchase is reported
            // to the activity.
            Hide();
            UIManager.m_instance.ShowBroadcast("支付成功！");
            if (m_activity == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                m_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            // The price is cast to int, which truncates it; an And_Price of 19.9 is reported as
            // 19.
            int price = (int)m_listPay[m_iIndex].And_Price;
            // Arguments go to JLPurchase in a fixed order: product name, product ID as a string,
            // channel "alipay" and the whole-number price.
            object[] args1 = { m_listPay[m_iIndex].Product_Name, m_listPay[m_iIndex].Product_ID.ToString(), "alipay", price };
            m_activity.Call("JLPurchase", args1);
        }
        else
        {
            Debug.Log("OnOrderResult error");
        }
    }

    void OnWechatResult(string text, object args)
    {
        if (m_activity == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        Debug.Log("OnWechatResult:" + text);
        // The parsed reply is kept in m_wechatInfo for the later trade query in WechatCallBack.
        m_wechatInfo = HttpProtocl.ConvertObject<WechatInfo>(text);
        Debug.Log(m_wechatInfo.appid + " timestamp:"+m_wechatInfo.timestamp + " sign:" + m_wechatInfo.sign);
        // Six fields are passed to the activity's wechatPay method in a fixed order, with the
        // timestamp converted to a string.
        object[] args2 = { m_wechatInfo.appid, m_wechatInfo.partnerid, m_wechatInfo.prepayid, m_wechatInfo.noncestr, m_wechatInfo.timestamp.ToString(), m_wechatInfo.sign };
        m_activity.Call("wechatPay", args2);
    }

    public void WechatCallBack(string result)
    {
        Debug.Log("----------WechatCallBack: " + result);
        // The result must be an integer string. 0 triggers a trade query by prepayid, -2 is logged
        // as a user cancel, and any other code is logged as a failure.
        int errCode = int.Parse(result);
        if (errCode == 0)
        {
            Debug.Log("微信支付成功");
            HttpSession.GetSingleton().QueryTrade(m_wechatInfo.prepayid, OnWechatOrderResult, Time.realtimeSinceStartup);
        }
        else if (errCode == -2)
        {
            Debug.Log("用户取消支付");
        }
        else
        {
            Debug.Log("微信支付失败,errCode：" + result);
        }
    }

    void OnWechatOrderResult(string text, object args)
    {
        Debug.Log("OnWechatOrderResult:" + text);
        SCLogon info = HttpProtocl.ConvertObject<SCLogon>(text);
        if (info.result == "suc")
        {
            if (m_activity == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                m_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            // Reports like OnOrderResult, with channel "wechat" and a truncated price, but calls
            // JLPurchase before hiding the popup.
            int price = (int)m_listPay[m_iIndex].And_Price;
            object[] args1 = { m_listPay[m_iIndex].Product_Name, m_listPay[m_iIndex].Product_ID.ToString(), "wechat", price };
            m_activity.Call("JLPurchase", args1);
            Hide();
            UIManager.m_instance.ShowBroadcast("支付成功！");
        }
        else
        {
            Debug.Log("OnOrderResult error");
        }
    }

    void ClickFirst(GameObject go)
    {
        // Only records the choice; the first-purchase button changes no highlight.
        m_iTimeWay = 1;
    }

    void ClickMonth(GameObject go)
    {
        // Highlights month in white and greys year (0.188, 0.188, 0.188), matching SetUIElement's
        // default.
        GetGameObject(m_strImgMonth).SetActive(true);
        GetGameObject(m_strImgYear).SetActive(false);
        SetLabelColor(m_strTextMonthPrice, new Color(1f, 1f, 1f));
        SetLabelColor(m_strTextMonthTime, new Color(1f, 1f, 1f));
        SetLabelColor(m_strTextYearPrice, new Color(0.188f, 0.188f, 0.188f));
        SetLabelColor(m_strTextYearTime, new Color(0.188f, 0.188f, 0.188f));
        m_iTimeWay = 2;
    }

    void ClickYear(GameObject go)
    {
        // Mirror of ClickMonth; m_iTimeWay 3 makes ClickPay charge record index 1.
        GetGameObject(m_strImgMonth).SetActive(false);
        GetGameObject(m_strImgYear).SetActive(true);
        SetLabelColor(m_strTextMonthPrice, new Color(0.188f, 0.188f, 0.188f));
        SetLabelColor(m_strTextMonthTime, new Color(0.188f, 0.188f, 0.188f));
        SetLabelColor(m_strTextYearPrice, new Color(1f, 1f, 1f));
        SetLabelColor(m_strTextYearTime, new Color(1f, 1f, 1f));
        m_iTimeWay = 3;
    }
}
