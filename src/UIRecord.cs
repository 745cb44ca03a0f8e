/*
 * Lists the user's game records from the server. It creates one RecordItem prefab per record, adds
 * a trailing RecordHint prefab, and resizes the grid to fit them. A fetch runs from Start on the
 * first show and from OnEnable on each later show, which the isInit flag controls.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIRecord : UIBaseMgr
{
    private const string m_strBtnBack = "UIRecord_Btn_Back";
    private const string m_strGrid = "UIRecordList";

    List<UIRecordItem> m_listRecord = new List<UIRecordItem>();
    private bool isInit;

    void Start()
    {
        RegisterClickEvent(m_strBtnBack, ClickBack);
        // isInit is set here because OnEnable runs before Start on the first activation; without
        // the flag that first show would fetch twice.
        isInit = true;
        SetRecord();
    }

    void OnEnable()
    {
        WindowAppear();
        if (isInit)
        {
            SetRecord();
        }
    }

    public virtual void WindowAppear()
    {
        this.transform.localPosition = new Vector3(800, 0, 0);
        this.transform.DOLocalMoveX(0, 0.2f);
    }

    void SetRecord()
    {
        HttpSession.GetSingleton().GameRecord(PlayerPrefsManager.UserID, OnRecordResult, Time.realtimeSinceStartup);
    }

    void OnRecordResult(string text, object args)
    {
        SCRecord info = HttpProtocl.ConvertObject<SCRecord>(text);
        if (info.result == "suc")
        {
            // A successful reply with an empty list leaves any items already shown in place.
            if (info.GameLogList.Length != 0)
            {
                ClearItems();
                for (int i = 0; i < info.GameLogList.Length; i++)
                {
                    InitializeRecordItem(info.GameLogList[i]);
                }
                LoadRecordHint();

                float fWidth = GetGameObject(m_strGrid).GetComponent<RectTransform>().sizeDelta.x;
                // Each record takes 208 units of height plus 80 for the hint, so 3 records give
                // 704.
                float fHeight = 208f * info.GameLogList.Length + 80f;
                GetGameObject(m_strGrid).GetComponent<RectTransform>().sizeDelta = new Vector2(fWidth, fHeight);
            }
        }
        else
        {
            UIManager.m_instance.ShowBroadcast("您还没有游记数据");
        }
    }

    void InitializeRecordItem(GameRecord info)
    {
        // The item is parented to the grid, and UIRecordItem is added at runtime and filled from
        // the record.
        GameObject tempItem = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/App/RecordItem"), GetGameObject(m_strGrid).transform);

        var list = tempItem.AddComponent<UIRecordItem>();
        list.SetInfo(info);

        m_listRecord.Add(list);
    }

    void LoadRecordHint()
    {
        GameObject tempItem = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/App/RecordHint"), GetGameObject(m_strGrid).transform);
        // The name is what ClearItems uses to find the hint again.
        tempItem.name = "RecordHint";
    }

    void ClearItems()
    {
        if (m_listRecord.Count > 0)
        {
            for (int i = 0; i < m_listRecord.Count; i++)
            {
                GameObject.Destroy(m_listRecord[i].gameObject);
            }
        }

        // The hint is not in m_listRecord, so it is found by name under the grid and destroyed
        // separately.
        var hintGo = GetGameObject(m_strGrid).transform.Find("RecordHint");
        if (hintGo)
        {
            GameObject.Destroy(hintGo.gameObject);
        }
        m_listRecord.Clear();
    }

    void ClickBack(GameObject go)
    {
        // UIManager shows the My screen first, then the page slides out to x 800 and deactivates.
        UIManager.m_instance.ShowMy();
        this.transform.localPosition = new Vector3(0, 0, 0);
        this.transform.DOLocalMoveX(800, 0.2f).OnComplete(HidePage);
    }

    void HidePage()
    {
        this.gameObject.SetActive(false);
    }
}
