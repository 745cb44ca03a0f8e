/*
 * Global settings held in mutable statics. Screen size and safe area are captured once, when the
 * class is first used, and do not follow later screen changes; the time zone field starts null.
 */
using System;
using UnityEngine;

public static class Define
{
    public static TimeZoneInfo TimeZoneChina;

    public static int ResolutionDesignWidth = Screen.width;
    public static int ResolutionDesignHeight = Screen.height;
    public static float ScreenAspectRatio = 0.75f;

    public static int ThoughtKingID = 1;

    public static float AnchorBottomHeight = -375;
    public static float AnchorBottomLeft = -667;

    public static Rect SafeArea = Screen.safeArea;

    public static string AppGameName = "思维王者";

    public static int GameTime = 600;
    public static string UmengAppKey = "YOUR_UMENG_APP_KEY";
    public static string Channel = "9527";

}
