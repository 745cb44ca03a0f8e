/*
 * Waits on a loading panel for the screen to turn. Update compares width and height each frame;
 * once the orientation differs from what OnEnable expected, it waits one second, hides the panel
 * and activates the start or end landscape page.
 */
using UnityEngine;

public class UILoading : UIBaseMgr
{
    private int m_iFrom = 0;
    private bool m_isShow = false;
    private bool m_isLandscape = false;

    void Start()
    {
        
    }

    void OnEnable()
    {
        m_isShow = true;
        // Each showing waits for the orientation it was shown for: landscape from 0, portrait
        // otherwise.
        m_isLandscape = m_iFrom != 0;
    }

    void OnDisable()
    {
        m_isShow = false;
    }

    void Update()
    {
        if(m_isShow)
        {
            if(m_isLandscape != IsLandscape())
            {
                m_isLandscape = IsLandscape();
                m_isShow = false;

                Invoke("ShowNextPage", 1.0f);
            }
        }
    }

    void ShowNextPage()
    {
        Hide();

        if (m_iFrom == 0)
        {
            UIManager.m_instance.ActiveStartHorizontal();
        }
        else if(m_iFrom == 1)
        {
            UIManager.m_instance.ActiveEndHorizontal();
        }
    }

    bool IsLandscape()
    {
        return Screen.width > Screen.height;
    }

    bool IsDeviceLandscape()
    {
        return Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight;
    }

    /// <summary>
    /// Call before the panel is enabled, since OnEnable reads m_iFrom; 0 leads to the start page, 1
    /// to the end page, and other values only hide.
    /// </summary>
    public void SetFrom(int iFrom)
    {
        this.m_iFrom = iFrom;
    }
}
