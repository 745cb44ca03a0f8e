/*
 * Boots the app: caps the frame rate at 30 in Awake, then in Start stores the screen size and
 * width/height ratio in Define, loads the JSON data and attaches UIManager, which builds every
 * screen.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 30;
    }

    void Start()
    {
        RectTransform rt = GetComponentInChildren<RectTransform>();

        Define.ResolutionDesignWidth = Screen.width;
        Define.ResolutionDesignHeight = Screen.height;
        Define.ScreenAspectRatio = (float)Screen.width / Screen.height;
        Debug.Log("------Define.ScreenAspectRatio: " + Define.ScreenAspectRatio);

        JsonMgr.Instance.LoadJson();
        AddManager();
    }

    private void AddManager()
    {
        gameObject.AddComponent<UIManager>();
    }
}
