/*
 * Drives a three-tab bottom bar. Each tab click lights one checkmark through SetImageStatus and
 * asks the shared UIManager instance to switch to the main view, play a random game or switch to
 * the personal view. SetButtonStatus selects a tab the same way a click does, so the checkmark and
 * the view stay in step.
 */
using UnityEngine;
using DG.Tweening;

public class UIBottom : UIBaseMgr
{
    private const string m_strTabGame = "BottomTab_Game";
    private const string m_strTabH5 = "BottomTab_H5";
    private const string m_strTabMy = "BottomTab_My";

    private const string m_strImgGame = "Checkmark_Game";
    private const string m_strImgH5 = "Checkmark_H5";
    private const string m_strImgMy = "Checkmark_My";

    // Start is called before the first frame update
    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strTabGame), ClickGame);
        RegisterClickEvent(GetGameObject(m_strTabH5), ClickH5);
        RegisterClickEvent(GetGameObject(m_strTabMy), ClickMy);

        SetImageStatus(0);
    }

    private void ClickGame(GameObject go)
    {
        SetImageStatus(0);
        UIManager.m_instance.SwitchToMain();
    }

    private void ClickH5(GameObject go)
    {
        SetImageStatus(1);
        UIManager.m_instance.PlayRandomGame();
    }

    private void ClickMy(GameObject go)
    {
        SetImageStatus(2);
        UIManager.m_instance.SwitchToMy();
    }

    /// <summary>
    /// Statuses 0, 1 and 2 mirror the three click handlers. Any other value falls through the
    /// switch and changes neither the checkmarks nor the view.
    /// </summary>
    public void SetButtonStatus(int status)
    {
        switch (status)
        {
            case 0:
                SetImageStatus(0);
                UIManager.m_instance.SwitchToMain();
                break;
            case 1:
                SetImageStatus(1);
                UIManager.m_instance.PlayRandomGame();
                break;
            case 2:
                SetImageStatus(2);
                UIManager.m_instance.SwitchToMy();
                break;
        }
    }

    /// <summary>
    /// Each checkmark is set from its own comparison. An index of 1 leaves only the H5 mark active,
    /// and an index outside 0–2 hides all three.
    /// </summary>
    private void SetImageStatus(int index)
    {
        GetGameObject(m_strImgGame).SetActive(index == 0);
        GetGameObject(m_strImgH5).SetActive(index == 1);
        GetGameObject(m_strImgMy).SetActive(index == 2);
    }
}
