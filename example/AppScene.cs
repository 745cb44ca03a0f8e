// The host's part of the app: what the app's scene holds, and where its addresses point. The
// example program and the tests build the app with this.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class AppScene
{
    /// <summary>Points every address of HttpServerURL at the given server, keeping each path.</summary>
    public static void PointAt(string serverUrl)
    {
        Uri server = new Uri(serverUrl);
        foreach (FieldInfo f in typeof(HttpServerURL).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            Uri old = new Uri((string)f.GetValue(null));
            f.SetValue(null, new Uri(server, old.PathAndQuery.TrimStart('/')).ToString());
        }
    }

    /// <summary>The scene's root object with Main, SoundMgr and UmengAndroidLifeCycleCallBack, and
    /// the two canvases under it, on a portrait phone screen. The vertical canvas also holds the
    /// WeChat test object, Test, with its two texts.</summary>
    public static GameObject Build(string serverUrl)
    {
        PointAt(serverUrl);
        EngineHost.SetScreen(1080, 1920);

        GameObject root = new GameObject("Main");
        GameObject vertical = new GameObject("UICanvasVertical", typeof(RectTransform), typeof(Canvas));
        vertical.transform.SetParent(root.transform, false);
        CanvasScaler scaler = vertical.AddComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(750f, 1334f);
        scaler.matchWidthOrHeight = 0f;
        GameObject horizontal = new GameObject("UICanvasHorizontal", typeof(RectTransform), typeof(Canvas));
        horizontal.transform.SetParent(root.transform, false);
        GameObject test = new GameObject("Test", typeof(RectTransform));
        test.transform.SetParent(vertical.transform, false);
        Test wechat = test.AddComponent<Test>();
        wechat.ui = AddText(test, "ui");
        wechat.ui2 = AddText(test, "ui2");

        root.AddComponent<Main>();
        root.AddComponent<SoundMgr>();
        root.AddComponent<UmengAndroidLifeCycleCallBack>();
        return root;
    }

    static Text AddText(GameObject parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<Text>();
    }
}
