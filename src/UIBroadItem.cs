/*
 * Two self-removing broadcast items that are given text, fade in, hold, fade out and destroy
 * themselves. Call SetContent first, because it fetches the CanvasGroup and child Text and sets
 * alpha to 0; ShowContent then starts the tween chain. UIBroadItem also drifts upward as it
 * leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BroadcastItem : MonoBehaviour
{
    const string m_strBg = "UIBroadItem_Bg";
    const string m_strText = "UIBroadItem_Text";

    private CanvasGroup m_cgItem;
    private Text m_textContent;
    private string m_strContent;
    public void SetContent(int iId){
        FindComponents();
        m_cgItem.alpha = 0;
        // The id overload resolves its text through Internationalization.QueryLocalText at set
        // time, not at show time.
        m_strContent = Internationalization.QueryLocalText(iId);
    }
    public void SetContent(string strText){
        FindComponents();
        m_cgItem.alpha = 0;
        m_strContent = strText;
    }
    void Start(){
        Singleton<PlayerDataModel>.Instance.LanguageNotify();
    }
    void FindComponents(){
        m_cgItem = this.GetComponent<CanvasGroup>();
        m_textContent = this.GetComponentInChildren<Text>();
    }
    public void ShowContent(){
        AppearItem();
        m_textContent.text = m_strContent;
    }
    void AppearItem(){
        // Timeline: 0.5 s fade-in, a 1 s hold from the fade-out's SetDelay, a 0.5 s fade-out, then
        // Destroy, so an item lasts about 2 s.
        m_cgItem.DOFade(1,0.5f).OnComplete(HideItem);
    }
    void HideItem(){
        m_cgItem.DOFade(0,0.5f).OnComplete(DestroyItem).SetDelay(1);
    }
    void DestroyItem(){
        Destroy(this.gameObject);
    }
}

public class UIBroadItem : MonoBehaviour
{
    const string m_strBg = "UIBroadItem_Bg";
    const string m_strText = "UIBroadItem_Text";

    private CanvasGroup m_cgItem;
    private Text m_textContent;
    private string m_strContent;
    public void SetContent(int iId){
        FindComponents();
        m_cgItem.alpha = 0;
        m_strContent = Internationalization.QueryLocalText(iId);
    }
    public void SetContent(string strText){
        FindComponents();
        m_cgItem.alpha = 0;
        m_strContent = strText;
    }
    void Start(){
        Singleton<PlayerDataModel>.Instance.LanguageNotify();
    }
    void FindComponents(){
        m_cgItem = this.GetComponent<CanvasGroup>();
        m_textContent = this.GetComponentInChildren<Text>();
    }
    public void ShowContent(){
        AppearItem();
        m_textContent.text = m_strContent;
    }
    void AppearItem(){
        m_cgItem.DOFade(1,0.5f).OnComplete(HideItem);
    }
    void HideItem(){
        // The 50-unit rise starts at once and takes 0.5 s, so it finishes during the 1 s hold,
        // before the fade-out begins.
        this.transform.DOLocalMoveY(this.transform.localPosition.y + 50,0.5f);
        m_cgItem.DOFade(0,0.5f).OnComplete(DestroyItem).SetDelay(1);
    }
    void DestroyItem(){
        Destroy(this.gameObject);
    }
}
