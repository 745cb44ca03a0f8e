/*
 * Display text is looked up by numeric id in a JSON resource that maps each id to one string per
 * language. The resource is loaded on the first call and cached.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// 多语言文字
public static class Internationalization
{
    // <id, 各语言文字>，载入自 Resources/localtext
    private static Dictionary<int, string[]> m_dicText;

    // 按 PlayerPrefsManager.Language 取文字；没有的 id 返回空
    public static string QueryLocalText(int id)
    {
        if (m_dicText == null)
        {
            string strText = Resources.Load<TextAsset>("localtext").text;
            m_dicText = JsonConvert.DeserializeObject<Dictionary<int, string[]>>(strText);
        }

        string[] texts;
        if (!m_dicText.TryGetValue(id, out texts))
        {
            return string.Empty;
        }
        int language = PlayerPrefsManager.Language;
        // A language index outside the id's array falls back to the first text.
        return language >= 0 && language < texts.Length ? texts[language] : texts[0];
    }
}
