/*
 * Creates broadcast items from a prefab under a grid as soon as they are added, but shows them
 * later one at a time. ShowBroadcast starts a coroutine that dequeues and shows an item every two
 * seconds until the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBroadcast : UIBaseMgr
{
    private const string m_strGrid = "BroadcastGrid";

    private Queue<UIBroadItem> m_Items = new Queue<UIBroadItem>();

    // Start is called before the first frame update
    void Start()
    {
        m_Items.Clear();
    }

    public void InitializeBroadItem(string strContent)
    {
        UIBroadItem item = Instantiate(Resources.Load<GameObject>("Prefabs/App/UIBroadItem"), GetGameObject(m_strGrid).transform).AddComponent<UIBroadItem>();
        item.SetContent(strContent);
        m_Items.Enqueue(item);
    }

    public void ShowBroadcast()
    {
        // Each call starts its own coroutine, and two running at once pull from the same queue.
        StartCoroutine(ShowContext());
    }

    IEnumerator ShowContext()
    {
        while (m_Items.Count > 0)
        {
            UIBroadItem item = m_Items.Dequeue();
            item.ShowContent();
            yield return new WaitForSeconds(2.0f);
        }
    }
}
