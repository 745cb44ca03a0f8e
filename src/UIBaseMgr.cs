/*
 * Base window component that keeps a name-to-GameObject registry and offers helpers to attach
 * pointer callbacks through EventTriggerListener and set Text, Slider, Image and Button state.
 * Each helper works either by registered name or on a GameObject passed in directly. An object
 * must be registered before a name-based helper can reach it; those helpers do nothing for an
 * unknown name, while the GameObject overloads throw when the target is null or destroyed. Show
 * and Hide switch the window's own GameObject on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBaseMgr : MonoBehaviour
{
    #region 管理游戏物体
    /// <summary>
    /// Static, so one registry is shared by every UIBaseMgr and subclass instance. Names must be
    /// unique across all windows, and ClearAllMembers also removes entries that other windows
    /// registered.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, GameObject> childMembers = new System.Collections.Generic.Dictionary<string, GameObject>();

    /// <summary>
    /// 单个注册游戏物体
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="go"></param>
    public void RegisterGameObject(string strName, GameObject go)
    {
        // A duplicate name is ignored, so the first registration wins; to replace an object, call
        // UnRegisterGameObject first.
        if (!childMembers.ContainsKey(strName))
        {
            childMembers.Add(strName, go);
        }
    }

    /// <summary>
    /// 单个注销游戏物体
    /// </summary>
    /// <param name="strName"></param>
    public void UnRegisterGameObject(string strName)
    {
        if (childMembers.ContainsKey(strName))
        {
            childMembers.Remove(strName);
        }
    }

    /// <summary>
    /// 清空管理的游戏物体
    /// </summary>
    public void ClearAllMembers()
    {
        childMembers.Clear();
    }

    /// <summary>
    /// Returns null for an unregistered name; an entry whose object has since been destroyed is
    /// still returned.
    /// </summary>
    public GameObject GetGameObject(string strName)
    {
        if (!childMembers.ContainsKey(strName)) return null;
        return childMembers[strName];
    }
    #endregion

    #region 链接控件与事件
    /// <summary>
    /// 绑定单击事件
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="execute"></param>
    public void RegisterClickEvent(string strName, EventTriggerListener.VoidDelegate execute)
    {
        if (childMembers.ContainsKey(strName))
        {
            // Assignment replaces any click handler set earlier on that object instead of adding
            // one; the down, up, enter, exit and select helpers behave the same way.
            EventTriggerListener.Get(childMembers[strName]).onClick = execute;
        }
    }
    /// <summary>
    /// 绑定单击事件
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="execute"></param>
    public void RegisterClickEvent(GameObject goTarget, EventTriggerListener.VoidDelegate execute)
    {
        // Unity's bool conversion treats a destroyed object as missing, so both a null and a
        // destroyed target throw here.
        if (!goTarget)
        {
            throw new System.NullReferenceException();
        }
        EventTriggerListener.Get(goTarget).onClick = execute;
    }

    /// <summary>
    /// 绑定按下事件
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="execute"></param>
    public void ClickDownEvent(string strName, EventTriggerListener.VoidDelegate execute)
    {
        if (childMembers.ContainsKey(strName))
        {
            EventTriggerListener.Get(childMembers[strName]).onDown = execute;
        }
    }
    /// <summary>
    /// 绑定按下事件
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="execute"></param>
    public void ClickDownEvent(GameObject goTarget, EventTriggerListener.VoidDelegate execute)
    {
        if (!goTarget)
        {
            throw new System.NullReferenceException();
        }
        EventTriggerListener.Get(goTarget).onDown = execute;
    }

    /// <summary>
    /// 绑定抬起事件
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="execute"></param>
    public void ClickUpEvent(string strName, EventTriggerListener.VoidDelegate execute)
    {
        if (childMembers.ContainsKey(strName))
        {
            EventTriggerListener.Get(childMembers[strName]).onUp = execute;
        }
    }
    /// <summary>
    /// 绑定抬起事件
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="execute"></param>
    public void ClickUpEvent(GameObject goTarget, EventTriggerListener.VoidDelegate execute)
    {
        if (!goTarget)
        {
            throw new System.NullReferenceException();
        }
        EventTriggerListener.Get(goTarget).onUp = execute;
    }

    /// <summary>
    /// 绑定进入事件
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="execute"></param>
    public void PointEnterEvent(string strName, EventTriggerListener.VoidDelegate execute)
    {
        if (childMembers.ContainsKey(strName))
        {
            EventTriggerListener.Get(childMembers[strName]).onEnter = execute;
        }
    }
    /// <summary>
    /// 绑定进入事件
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="execute"></param>
    public void PointEnterEvent(GameObject goTarget, EventTriggerListener.VoidDelegate execute)
    {
        if (!goTarget)
        {
            throw new System.NullReferenceException();
        }
        EventTriggerListener.Get(goTarget).onEnter = execute;
    }

    /// <summary>
    /// 绑定离开事件
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="execute"></param>
    public void PointExitEvent(string strName, EventTriggerListener.VoidDelegate execute)
    {
        if (childMembers.ContainsKey(strName))
        {
            EventTriggerListener.Get(childMembers[strName]).onExit = execute;
        }
    }
    /// <summary>
    /// 绑定离开事件
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="execute"></param>
    public void PointExitEvent(GameObject goTarget, EventTriggerListener.VoidDelegate execute)
    {
        if (!goTarget)
        {
            throw new System.NullReferenceException();
        }
        EventTriggerListener.Get(goTarget).onExit = execute;
    }

    /// <summary>
    /// 绑定选中
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="execute"></param>
    public void SelectToggleEvent(string strName, EventTriggerListener.VoidDelegate execute)
    {
        if (childMembers.ContainsKey(strName))
        {
            EventTriggerListener.Get(childMembers[strName]).onSelect = execute;
        }
    }

    /// <summary>
    /// 绑定选中
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="execute"></param>
    public void SelectToggleEvent(GameObject goTarget, EventTriggerListener.VoidDelegate execute)
    {
        if (!goTarget)
        {
            throw new System.NullReferenceException();
        }
        EventTriggerListener.Get(goTarget).onSelect = execute;
    }


    /// <summary>
    /// 设置文本内容
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="strText"></param>
    public void SetLabelText(string strName, string strText)
    {
        // Only a Text on the registered object itself is changed; child objects are not searched.
        if (childMembers.ContainsKey(strName))
        {
            Text label = childMembers[strName].GetComponent<Text>();
            if (label)
            {
                label.text = strText;
            }
        }
    }
    /// <summary>
    /// 设置文本内容
    /// </summary>
    /// <param name="goTarget"></param>
    /// <param name="strText"></param>
    public void SetLabelText(GameObject goTarget, string strText)
    {
        // goTarget must be non-null; only a missing Text component is skipped.
        Text label = goTarget.GetComponent<Text>();
        if (label)
        {
            label.text = strText;
        }
    }

    public void SetLabelColor(string strName, Color color)
    {
        if (childMembers.ContainsKey(strName))
        {
            Text label = childMembers[strName].GetComponent<Text>();
            if (label)
            {
                label.color = color;
            }
        }
    }

    /// <summary>
    /// The Slider clamps the value to its own minimum and maximum.
    /// </summary>
    public void SetSliderValue(string strName, float Value)
    {
        if (childMembers.ContainsKey(strName))
        {
            Slider slider = childMembers[strName].GetComponent<Slider>();
            if (slider)
            {
                slider.value = Value;
            }
        }
    }

    /// <summary>
    /// 设置图片
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="spr"></param>
    public void SetSpriteName(string strName, Sprite spr)
    {
        if (childMembers.ContainsKey(strName))
        {
            Image img = childMembers[strName].GetComponent<Image>();
            if (img)
            {
                img.sprite = spr;
                // SetNativeSize resizes the Image's rect to the new sprite's pixel size, which
                // overrides any size set in the layout.
                img.SetNativeSize();
            }
        }
    }
    /// <summary>
    /// 设置按钮状态
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="bEnable"></param>
    public void SetButtonEnabled(string strName, bool bEnable)
    {
        // true enables the button, false disables it.
        if (childMembers.ContainsKey(strName))
        {
            // With raycastTarget off the Image stops catching pointer events, and with
            // interactable off the Button shows as disabled and ignores clicks; either component
            // may be absent and is then skipped.
            Image img = childMembers[strName].GetComponent<Image>();
            if (img)
            {
                img.raycastTarget = bEnable;
            }
            Button btn = childMembers[strName].GetComponent<Button>();
            if (btn)
            {
                btn.interactable = bEnable;
            }
        }
    }
    #endregion

    #region 窗口显示
    /// <summary>
    /// 显示窗口
    /// </summary>
    public void Show()
    {
        // Show and Hide act on the GameObject this component sits on, so everything under it
        // appears or disappears together.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏窗口
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
