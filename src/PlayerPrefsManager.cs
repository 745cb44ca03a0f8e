/*
 * Wraps Unity PlayerPrefs. Static properties read and write fixed keys directly, with defaults of
 * 0 for user id, stage and language, 0.35 for music and 1 for sound. GetSingleton attaches the
 * component to one GameObject, created when the class is first used and kept across scene loads.
 * Only ClearPlayerPref needs that instance.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    private static readonly GameObject instance = new GameObject("PlayerPrefsManager");
    private static PlayerPrefsManager component;


    public static PlayerPrefsManager GetSingleton()
    {
        // Unity's bool check on a component is also false after it is destroyed, so a destroyed
        // component is replaced by a fresh one on the same GameObject.
        if (!component)
        {
            component = instance.AddComponent<PlayerPrefsManager>();

            if (!component)
            {
                throw new System.NullReferenceException();
            }
            DontDestroyOnLoad(instance);
        }

        return component;
    }
    #region 玩家账号

    public static string Account
    {
        // An unset account or password reads as an empty string.
        get { return PlayerPrefs.GetString("MelraVik_Account"); }
        set { PlayerPrefs.SetString("MelraVik_Account", value); }
    }
    public static string Password
    {
        get { return PlayerPrefs.GetString("MelraVik_Password"); }
        set { PlayerPrefs.SetString("MelraVik_Password", value); }
    }
    public static int UserID
    {
        get { return PlayerPrefs.GetInt("MelraVik_UserID", 0); }
        set { PlayerPrefs.SetInt("MelraVik_UserID", value); }
    }
    public static int Stage
    {
        get { return PlayerPrefs.GetInt("MelraVik_Stage", 0); }
        set { PlayerPrefs.SetInt("MelraVik_Stage", value); }
    }


    #endregion

    #region 配置
    public static int Language
    {
        get { return PlayerPrefs.GetInt("Offwork_Language", 0); }
        set { PlayerPrefs.SetInt("Offwork_Language", value); }
    }
    #endregion
    #region 音量

    public static float OpenMusic
    {
        get { return PlayerPrefs.GetFloat("MelraVik_OpenMusic", 0.35f); }
        set { PlayerPrefs.SetFloat("MelraVik_OpenMusic", value); }
    }
    public static float OpenSound
    {
        get { return PlayerPrefs.GetFloat("MelraVik_OpenSound", 1f); }
        set { PlayerPrefs.SetFloat("MelraVik_OpenSound", value); }
    }

    #endregion

    // 清空登陆数据
    public void ClearPlayerPref()
    {
        // Only password, user id and stage are removed; account, language and volume keep their
        // values.
        PlayerPrefs.DeleteKey("MelraVik_Password");
        PlayerPrefs.DeleteKey("MelraVik_UserID");
        PlayerPrefs.DeleteKey("MelraVik_Stage");
    }
}
