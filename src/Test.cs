/*
 * Calls Java methods on the current Android activity through Unity's bridge and shows results in
 * two Text fields; Init must run first because CheckWX and WXPay use the jo it stores, and WXPay's
 * arguments include the WXCallback method name.
 */
using UnityEngine;
using UnityEngine.UI;
public class Test : MonoBehaviour
{
    public Text ui;
    public Text ui2;
    AndroidJavaObject jo;
    public void Init()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }
    public void CheckWX()
    {
        bool check = jo.Call<bool>("IsWechatInstalled");
        ui.text = check.ToString();
    }
    public void WXPay()
    {
        jo.Call("WeChatPayReq", "YOUR_WECHAT_APP_ID", "", "", "com.elrator.casualgame", "", "", "", "Test", "WXCallback");
    }
    public void WXCallback(string str)
    {
        print("WXCallback");
        ui2.text = str;
    }
}
