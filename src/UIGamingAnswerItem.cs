/*
 * One option row of a multiple-choice question. SetInfo must run before any click, because it
 * stores the parent, finds the child parts by their fixed names and wires the button. A click
 * sends ReceiveMsg with this row's index to the parent through SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGamingAnswerItem : MonoBehaviour {
    private int m_iIndex;

    const string m_strText = "AnswerItem_Text";
    const string m_strOption = "AnswerItem_Option";
    const string m_strCheck = "AnswerItem_Check";
    const string m_strBg = "AnswerItem_BG";
    string[] m_iconName = new string[] { "gaming_option_a", "gaming_option_b", "gaming_option_c", "gaming_option_d" };

    private Text m_text;
    private Image m_imgOption;
    private GameObject m_goCheck;
    private Button m_btn;
    private RectTransform m_rectBg;
    private GameObject m_parent;

    void Start() {
        
    }

    void FindComponents() {
        m_text = transform.Find(m_strText).GetComponent<Text>();
        m_imgOption = transform.Find(m_strOption).GetComponent<Image>();
        m_goCheck = transform.Find(m_strCheck).gameObject;
        m_rectBg = transform.Find(m_strBg).GetComponent<RectTransform>();
        m_btn = GetComponent<Button>();
        m_btn.onClick.AddListener(() => { ClickButton(); });
    }
    void ClickButton() {
        m_parent.SendMessage("ReceiveMsg",m_iIndex);
    }
    public void ShowCheckMark() {
        m_goCheck.SetActive(true);
    }
    public void HideCheckMark() {
        m_goCheck.SetActive(false);
    }
    public void SetInfo(int index,string content,GameObject game) {
        m_parent = game;
        FindComponents();
        m_iIndex = index;
        m_text.text = content;
        // Long text gets a smaller font: 29 or more characters exceed 800 (29 × 28 = 812) and drop
        // to size 22, while 28 characters give 784 and keep size 28.
        if (content.Length * 28 > 800) {
            m_text.fontSize = 22;
        }
        else {
            m_text.fontSize = 28;
        }
        // The index also selects the option icon from m_iconName, so it must be 0 to 3.
        m_imgOption.sprite = Resources.Load<Sprite>(string.Format("Images/{0}",m_iconName[index]));
        m_imgOption.SetNativeSize();
    }
}
