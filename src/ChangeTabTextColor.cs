/*
 * Colours a tab's child Text with one colour while its Toggle is selected and a grey when not.
 * OnValueChange has to be wired to the Toggle's value-changed event, and it reads m_text, which is
 * set in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeTabTextColor : MonoBehaviour
{
    private Toggle m_toggle;
    private Text m_text;

    void Start()
    {
        m_toggle = GetComponent<Toggle>();
        m_text = GetComponentInChildren<Text>();
    }

    void Update()
    {

    }

    public void OnValueChange(bool selected)
    {
        if (selected)
        {
            m_text.color = new Color(0.98f, 0.678f, 0.008f);
        }
        else
        {
            m_text.color = new Color(0.368f, 0.368f, 0.368f);
        }
    }
}
