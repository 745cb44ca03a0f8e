/*
 * A main-screen tab: SetInfo stores the parent and id, finds the Toggle and Text and wires the
 * toggle. Turning the tab on sends ReceiveMsg with its id to the parent and highlights the label;
 * turning it off only greys the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainTabItem : MonoBehaviour {
    private Toggle m_toggle;
    private Text m_text;
    private GameObject m_parent;
    private int m_iId;

    void Start() {
        
    }

    void FindComponents() {
        m_toggle = GetComponent<Toggle>();
        m_text = GetComponentInChildren<Text>();
        m_toggle.onValueChanged.AddListener((a) => {ToggleValueChanged(m_toggle); });
    }
    void ToggleValueChanged(Toggle toggle) {
        if (toggle.isOn) {
            m_parent.SendMessage("ReceiveMsg",m_iId);
            m_text.color = new Color(0.98f, 0.678f, 0.008f);
        } else {
            m_text.color = new Color(0.368f, 0.368f, 0.368f);
        }
    }
    public void SetInfo(int id, string name, GameObject parent) {
        m_parent = parent;
        FindComponents();
        m_iId = id;
        m_text.text = name;
    }
}
