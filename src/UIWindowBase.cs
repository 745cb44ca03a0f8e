/*
 * Base for popup windows that scale from 0.7 to full size over 0.2 s on each enable and shrink
 * back to 0.7 before hiding.
 */
using UnityEngine;
using DG.Tweening;

public abstract class UIWindowBase : UIBaseMgr
{
    public void AddToList()
    {
        UIManager.m_instance.AddWindowToList(name);
        Singleton<PlayerDataModel>.Instance.LanguageNotify();
    }

    void OnEnable()
    {
        WindowAppear();
    }

    public virtual void WindowAppear()
    {
        transform.localScale = Vector3.one * 0.7f;
        transform.DOScale(1f, 0.2f);
    }

    public virtual void HideWindow()
    {
        transform.DOScale(0.7f, 0.2f).OnComplete(Hide);
    }

}
