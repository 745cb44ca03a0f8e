/*
 * Shows the verified name and a masked ID, sliding in from the right each time it is enabled. Back
 * tells UIManager where to return, then slides the page out and deactivates it when the tween
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIRealNameSucceed : UIBaseMgr
{
    private const string m_strBtnBack = "UIRealNameS_Btn_Back";
    private const string m_strTextName = "UIRealNameS_Name";
    private const string m_strTextID = "UIRealNameS_ID";

    private string m_strFrom;

    void Start()
    {
        RegisterClickEvent(GetGameObject(m_strBtnBack), ClickBack);
    }

    void OnEnable()
    {
        WindowAppear();
    }

    public virtual void WindowAppear()
    {
        // Starts 800 units to the right and tweens x to 0 over 0.2 seconds.
        this.transform.localPosition = new Vector3(800, 0, 0);
        this.transform.DOLocalMoveX(0, 0.2f);
    }

    void ClickBack(GameObject go)
    {
        UIManager.m_instance.RealSucceedBackToMain(m_strFrom);
        this.transform.localPosition = new Vector3(0, 0, 0);
        // Deactivation waits for the tween's OnComplete, so the slide-out is visible before the
        // page disappears.
        this.transform.DOLocalMoveX(800, 0.2f).OnComplete(HidePage);
    }

    void HidePage()
    {
        this.gameObject.SetActive(false);
    }

    public void SetSucceedInfo(string name, string id, string from)
    {
        m_strFrom = from;
        SetLabelText(m_strTextName, name);
        // Masks the last six characters, so an 18-character ID shows its first 12 followed by six
        // asterisks. The id must have at least 6 characters.
        string strID = id.Remove(id.Length - 6, 6);
        strID += "******";
        SetLabelText(m_strTextID, strID);
    }
}
