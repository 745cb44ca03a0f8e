/// <summary>
/// Holds the base addresses that HttpSession builds every request from; the fields are static and
/// not readonly, so they can be reassigned, and each later request reads the current value.
/// </summary>
public class HttpServerURL
{
    public static string HttpURL = "http://game.example/";
    public static string QuestionUrl = "http://questions.example/";
    public static string UserUrl = "http://game.example/yhxy.html";
    public static string PrivateUrl = "http://game.example/yszc.html";

    public static string TestGameUrl = "http://h5.example/230802/31";
    public static string CopyRightUrl = "http://game.example/app.php";
    public static string GameVersionUrl = "http://game.example/game.php";
    public static string ForceUpdateUrl = "http://game.example/android-update.php";
}
