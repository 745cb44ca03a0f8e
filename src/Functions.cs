/*
 * Stateless helpers for the app's parsing, validation and formatting: Unix time, version parts,
 * phone and ID-card checks, list splitting, duration text, HTML decoding, and pulling the result
 * part out of a payment reply.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

// 通用方法
public static class Functions
{
    // 时间转 Unix 秒
    public static int DateTimeToUnix(DateTime time)
    {
        // Unspecified and Local kinds are read with the machine's local offset, and Utc with a
        // zero offset.
        return (int)new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    // "1.2.3" 转为 1, 2, 3
    public static List<int> GetVersionList(string version)
    {
        List<int> list = new List<int>();
        foreach (string part in version.Split('.'))
        {
            // "1.2.3" gives [1, 2, 3], which GameServer folds with a*100+b into 10203. A part that
            // is not a number, or an empty part as in "1..2", makes int.Parse throw.
            list.Add(int.Parse(part));
        }
        return list;
    }

    // 大陆手机号：11 位，1 开头，第二位 3 到 9
    public static bool IsMobilePhone(string str)
    {
        // In .NET, $ also matches before a final newline, and \d matches any Unicode decimal
        // digit, not only 0 to 9.
        return Regex.IsMatch(str, @"^1[3-9]\d{9}$");
    }

    // 全部为汉字
    public static bool IsChineseString(string str)
    {
        // The range covers only the basic CJK Unified Ideographs block. Characters from the
        // extension blocks, and Chinese punctuation, fail the check.
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^[\u4e00-\u9fff]+$");
    }

    // 18 位身份证：17 位数字、真实的出生日期和 GB 11643 校验位
    public static bool CheckIDCard18(string str)
    {
        if (str == null || !Regex.IsMatch(str, @"^\d{17}[\dXx]$"))
        {
            return false;
        }
        DateTime birth;
        // Characters 7 to 14 hold the birth date, so a date such as 20010230 fails here even when
        // the check digit is right.
        if (!DateTime.TryParseExact(str.Substring(6, 8), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out birth))
        {
            return false;
        }
        int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        int sum = 0;
        for (int i = 0; i < 17; i++)
        {
            sum += (str[i] - '0') * weights[i];
        }
        // The remainder of the weighted sum indexes the check character. A remainder of 2 needs
        // 'X', and a lower-case 'x' is accepted through ToUpperInvariant.
        return "10X98765432"[sum % 11] == char.ToUpperInvariant(str[17]);
    }

    // 游戏标签，以 ',' 分隔
    public static List<string> StringToStrList(string labels)
    {
        // Empty entries are dropped: "a,,b," gives [a, b]. Spaces around the labels are kept.
        return new List<string>(labels.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
    }

    // 题目选项，以 '|' 分隔
    public static List<string> StringToListContent(string content)
    {
        // Empty entries are kept: "A|B|" gives three items, the last one empty.
        return new List<string>(content.Split('|'));
    }

    // 秒转为 "X小时Y分Z秒"，省去前面为零的单位
    public static string TimeConversion(int seconds)
    {
        // 3725 gives 1小时2分5秒, 65 gives 1分5秒 and 3600 gives 1小时0分0秒. Zero units are left out only
        // in front of the first unit that is not zero.
        int hour = seconds / 3600;
        int minute = seconds % 3600 / 60;
        int second = seconds % 60;
        if (hour > 0)
        {
            return string.Format("{0}小时{1}分{2}秒", hour, minute, second);
        }
        if (minute > 0)
        {
            return string.Format("{0}分{1}秒", minute, second);
        }
        return string.Format("{0}秒", second);
    }

    // HTML 实体解码
    public static string GetHtmlDecode(string text)
    {
        return WebUtility.HtmlDecode(text);
    }

    // 支付结果 resultStatus={9000};memo={};result={…} 中 result={…} 的内容
    public static string GetOrderResult(string result)
    {
        // The match must come at the start or right after ';'. The loop counts nested braces, so
        // "…;result={a{b}c}" gives "a{b}c". With no closing brace it returns everything after "{".
        Match match = Regex.Match(result, @"(^|;)result=\{");
        if (!match.Success)
        {
            return string.Empty;
        }
        int start = match.Index + match.Length;
        int depth = 1;
        for (int i = start; i < result.Length; i++)
        {
            if (result[i] == '{') depth++;
            else if (result[i] == '}' && --depth == 0) return result.Substring(start, i - start);
        }
        return result.Substring(start);
    }
}
