/*
 * Plain classes whose public fields mirror the keys of the game server's JSON replies, plus a
 * static helper that converts between such objects and JSON text with Newtonsoft.Json.
 * ConvertObject turns reply text into whichever of these classes the caller names. Matching goes
 * by field name, so renaming a field stops it from filling without any error, and a key absent
 * from the reply leaves its field at 0 or null.
 */
using Newtonsoft.Json;

public class SCLogon
{
    public string result;
    public int err_code;
    public int suc_code;
}
public class SCCate
{
    public string result;
    /// <summary>
    /// Left null, not empty, when the reply has no CateList key, so loops over this or any other
    /// array field here need a null check first.
    /// </summary>
    public CateInfo[] CateList;
}
public class CateInfo
{
    public string CateName;
    public int ID;
}

public class SCGameList
{
    public string result;
    public GameListInfo[] GameList;
}
public class GameListInfo
{   
    public int Game_ID;
    public string Game_Name;
    public string Score;//游戏评分
    public string Introduce;
    public string Game_Pic;
    public string Game_Url;
    public int Is_cross;
    public string labels;
}
public class SCMy
{
    public string result;
    public string UserName;
    public string StageID;
    public string GradeID;
    public string SemesterName;
    public int WanBi;
    public int Fighting;    
}
public  class SCThoughtKing
{
    public string result;
    public int err_code;
    public int suc_code;
    public int GradeID;
    public int Term_ID;
    public int Question_Num;
}   
public  class SCThoughtKingEnd
{
    public string result;
    public int err_code;
    public int suc_code;
    public int WanBi;
    public double Pass_rate;
}   

public  class SCQuestionList
{
    public string result;
    public QuestionInfo[] SubjectList;
}
public  class QuestionInfo
{
    public int ID;
    public string title;
    public string content;
    public int answer;
    public string img;
}
public class SCRecord
{
    public string result;
    public GameRecord[] GameLogList;
}
public class GameRecord
{
    public string  Date;
    public int Deduct_WanBi;
    public int Total_Duration;
    public int Total_Lines;
    public double Accuracy;
}
public class SCPayVIP
{
    public string result;
    /// <summary>
    /// The JSON key is GameLogList, the same as in SCRecord, yet the items fill PayRecord; the
    /// field name has to stay equal to the key.
    /// </summary>
    public PayRecord[] GameLogList;
}
public class PayRecord
{
    public int Product_ID;
    public string  Product_Name;
    public int Time_Span;
    public double Ios_Price;
    public double And_Price;
}
public class WechatInfo
{
    public string appid;
    public string partnerid;
    public string prepayid;
    public string package;
    public string noncestr;
    /// <summary>
    /// Held as a 32-bit int, so a JSON number outside int range makes deserialization throw instead
    /// of wrapping.
    /// </summary>
    public int timestamp;
    public string sign;
}
public class AliPayInfo
{
    /// <summary>
    /// The field name equals the nested reply key, so deserializing the whole body fills the order
    /// data one level down.
    /// </summary>
    public AliPayOrderInfo alipay_trade_app_pay_response;
}
public class AliPayOrderInfo
{
    public int code;
    public string msg;
    public string out_trade_no;
}

public class ForceUpdateInfo
{
    public string version;
    public int versionCode;
    public string application;
    public string appPackageSize;
    public string update;
    public string time;
}
public class SCPageInfo
{
    public string result;
    public int Questions_Num;
    public int Reward_Wb;
    public int Deduct_Wb;
    public int Sharing_Wb;
}

public class SCRealName
{
    public string result;
    public int err_code;
    public int suc_code;
    public string CardName;
    public string CardID;
}

public static class HttpProtocl
{
    public static string ConvertString<T>(T t) 
    {
        return JsonConvert.SerializeObject(t);
    }
    public static T ConvertObject<T>(string text) 
    {
        // Malformed text throws a Json.NET exception instead of returning null, so a caller that
        // may get a non-JSON reply has to catch it.
        return JsonConvert.DeserializeObject<T>(text);
    }
}
