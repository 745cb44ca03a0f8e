/*
 * Drives snapping vertical scroll pickers, one for a stage and one per stage for a grade. While
 * the ScrollRect moves, the listener chosen in Start by m_type only records which band the
 * normalized y position falls in. When a drag ends, OnEndDrag tweens m_content so that band's
 * label sits centred, restyles the labels and writes the choice to the PlayerDataModel singleton.
 * The _grade picker also shows one of three sub-pickers in m_goGrade and takes the grade from the
 * one it shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScrollGradePicker : MonoBehaviour,IEndDragHandler{
	/// <summary>
	/// Static, so each instance's Start overwrites it; it is only read inside Start, right after
	/// being set.
	/// </summary>
	static ScrollRect m_scrollRect;
	/// <summary>
	/// Picks both the scroll listener added in Start and the end-of-drag handler chosen in
	/// OnEndDrag.
	/// </summary>
	public GradeType m_type;
	/// <summary>
	/// Sub-pickers in primary, middle, high order; SetGradeEnd indexes this array by m_iStage - 1,
	/// which must line up with that order (primary 0, middle 1, high 2).
	/// </summary>
	public GameObject[] m_goGrade;
	/// <summary>
	/// Labels in scroll order from the top; the k-th band centres index k.
	/// </summary>
	public Text[] m_children;
	public Transform m_content;
	/// <summary>
	/// The stage and grade last chosen, held as GradeType ints; both stay 0 until a listener or
	/// SetGradeDefault sets them.
	/// </summary>
	int m_iStage;
	int m_gradeType;
	// Use this for initialization
	void Start () {
		m_scrollRect = GetComponent<ScrollRect>();

		// Only the stage picker gets a default here, so a sub-picker's m_gradeType stays 0 until
		// it is first scrolled.
		switch(m_type){
			case GradeType._grade:
			m_scrollRect.onValueChanged.AddListener(ListenerMethod);
			SetGradeDefault();
			break;
			case GradeType._primary:
			m_scrollRect.onValueChanged.AddListener(PrimaryListenerMethod);
			break;
			case GradeType._middle:
			m_scrollRect.onValueChanged.AddListener(MiddleListenerMethod);
			break;
			case GradeType._high:
			m_scrollRect.onValueChanged.AddListener(HighListenerMethod);
			break;
		}
	}
	/// <summary>
	/// Opens on the middle stage with grade middle_2: it shows the middle sub-picker, gives the
	/// middle label the centred style and stores both values, without moving m_content.
	/// </summary>
	void SetGradeDefault(){
		m_goGrade[1].SetActive(true);
		m_goGrade[0].SetActive(false);
		m_goGrade[2].SetActive(false);
		m_iStage = (int)GradeType._middle;
		m_gradeType = (int)GradeType._middle_2;
		SetCenterStyle(m_children[1]);
		SetChildStyle(m_children[2]);
		SetChildStyle(m_children[0]);
		Singleton<PlayerDataModel>.Instance.Stage = m_iStage;
		Singleton<PlayerDataModel>.Instance.Grade = m_gradeType;
	}
	public void ListenerMethod(Vector2 value){

		// Normalized y is 1 at the top and 0 at the bottom, so the top fifth gives primary and the
		// bottom fifth high; for example, y = 0.5 gives middle.
		if (value.y > 0.8) {
			m_iStage = (int)GradeType._primary;
		} else if (value.y < 0.2) {
			m_iStage = (int)GradeType._high;
		} else {
			m_iStage = (int)GradeType._middle;
		}
	}
	public void PrimaryListenerMethod(Vector2 value){
		// Six bands from the top: >= 0.88, >= 0.68, >= 0.5, >= 0.33, >= 0.15, then anything lower;
		// for example, y = 0.4 falls in [0.33, 0.5) and gives primary_4.
		if (value.y >= 0.88) {
			m_gradeType = (int)GradeType._primary_1;
		} else if (value.y < 0.88 && value.y >= 0.68) {
			m_gradeType = (int)GradeType._primary_2;
		} else if (value.y < 0.68 && value.y >= 0.5) {
			m_gradeType = (int)GradeType._primary_3;
		} else if (value.y < 0.5 && value.y >= 0.33) {
			m_gradeType = (int)GradeType._primary_4;
		} else if (value.y < 0.33 && value.y >= 0.15) {
			m_gradeType = (int)GradeType._primary_5;
		} else {
			m_gradeType = (int)GradeType._primary_6;
		}
	}
	/// <summary>
	/// Uses the same three bands as ListenerMethod: above 0.8 gives the first grade, below 0.2 the
	/// third, otherwise the second; HighListenerMethod repeats this for the high grades.
	/// </summary>
	public void MiddleListenerMethod(Vector2 value){
		if (value.y > 0.8) {
			m_gradeType = (int)GradeType._middle_1;
		} else if (value.y < 0.2) {
			m_gradeType = (int)GradeType._middle_3;
		} else {
			m_gradeType = (int)GradeType._middle_2;
		}
	}
	public void HighListenerMethod(Vector2 value){
		if (value.y > 0.8) {
			m_gradeType = (int)GradeType._high_1;
		} else if (value.y < 0.2) {
			m_gradeType = (int)GradeType._high_3;
		} else {
			m_gradeType = (int)GradeType._high_2;
		}
	}

	/// <summary>
	/// Snapping happens only here; while scrolling, the listeners just track the band.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData){
		switch (m_type) {
		case GradeType._grade:
			SetGradeEnd();
			break;
		case GradeType._primary:
			SetPrimaryEnd();
			break;
		case GradeType._middle:
			SetMiddleEnd();
			break;
		case GradeType._high:
			SetHighEnd();
			break;
		}
	}
	void SetGradeEnd(){
		switch(m_iStage){
		case (int)GradeType._primary:
			// The targets are 70 apart (10, 80, 150), one step per label, and each move takes 0.2
			// s, the same as the style tweens.
			m_content.DOLocalMove(new Vector3(0,10,0),0.2f);
			SetCenterStyle(m_children[0]);
			SetChildStyle(m_children[1]);
			SetChildStyle(m_children[2]);
			m_goGrade[0].SetActive(true);
			m_goGrade[1].SetActive(false);
			m_goGrade[2].SetActive(false);
			break;
		case (int)GradeType._middle:
			m_content.DOLocalMove(new Vector3(0,80,0),0.2f);
			SetCenterStyle(m_children[1]);
			SetChildStyle(m_children[2]);
			SetChildStyle(m_children[0]);
			m_goGrade[1].SetActive(true);
			m_goGrade[2].SetActive(false);
			m_goGrade[0].SetActive(false);
			break;
		case (int)GradeType._high:
			m_content.DOLocalMove(new Vector3(0,150,0),0.2f);
			SetCenterStyle(m_children[2]);
			SetChildStyle(m_children[0]);
			SetChildStyle(m_children[1]);
			m_goGrade[2].SetActive(true);
			m_goGrade[0].SetActive(false);
			m_goGrade[1].SetActive(false);
			break;
		}
		Singleton<PlayerDataModel>.Instance.Stage = m_iStage;
		// The grade follows the picker now shown; one never scrolled gives middle_2, which the
		// grade popup's submit maps to that stage's middle row.
		int iGrade = m_goGrade[m_iStage - 1].GetComponent<ScrollGradePicker>().m_gradeType;
		Singleton<PlayerDataModel>.Instance.Grade = iGrade != 0 ? iGrade : (int)GradeType._middle_2;
	}
	void SetPrimaryEnd(){
		// For the k-th grade, counting from 0, m_content moves to 22 + 70·k (primary_4 goes to
		// 232). Every label except index k is dimmed and k is centred, so m_children needs at
		// least six entries.
		switch(m_gradeType){			
		case (int)GradeType._primary_1:
			m_content.DOLocalMove(new Vector3(0,22,0),0.2f);
			for (int i = 0; i < m_children.Length; i++) {
				if(i != 0){
					SetChildStyle (m_children [i]);
				}
			}
			SetCenterStyle(m_children [0]);
			break;
		case (int)GradeType._primary_2:
			m_content.DOLocalMove(new Vector3(0,92,0),0.2f);
			for (int i = 0; i < m_children.Length; i++) {
				if(i != 1){
					SetChildStyle (m_children [i]);
				}
			}
			SetCenterStyle (m_children [1]);
			break;
		case (int)GradeType._primary_3:
			m_content.DOLocalMove(new Vector3(0,162,0),0.2f);
			for (int i = 0; i < m_children.Length; i++) {
				if(i != 2){
					SetChildStyle (m_children [i]);
				}
			}
			SetCenterStyle(m_children [2]);
			break;
		case (int)GradeType._primary_4:
			m_content.DOLocalMove(new Vector3(0,232,0),0.2f);
			for (int i = 0; i < m_children.Length; i++) {
				if(i != 3){
					SetChildStyle (m_children [i]);
				}
			}
			SetCenterStyle(m_children [3]);
			break;
		case (int)GradeType._primary_5:
			m_content.DOLocalMove(new Vector3(0,302,0),0.2f);
			for (int i = 0; i < m_children.Length; i++) {
				if(i != 4){
					SetChildStyle (m_children [i]);
				}
			}
			SetCenterStyle(m_children [4]);
			break;
		case (int)GradeType._primary_6:
			m_content.DOLocalMove(new Vector3(0,372,0),0.2f);
			for (int i = 0; i < m_children.Length; i++) {
				if(i != 5){
					SetChildStyle (m_children [i]);
				}
			}
			SetCenterStyle(m_children [5]);
			break;
		}
		// Runs even when no case matched, so the model gets whatever m_gradeType holds.
		Singleton<PlayerDataModel>.Instance.Grade = m_gradeType;
	}
	void SetMiddleEnd(){
		switch(m_gradeType){			
		// Uses the same three positions and label order as the stage picker in SetGradeEnd.
		case (int)GradeType._middle_1:
			m_content.DOLocalMove(new Vector3(0,10,0),0.2f);
			SetCenterStyle(m_children [0]);
			SetChildStyle(m_children [1]);
			SetChildStyle(m_children [2]);
			break;
		case (int)GradeType._middle_2:
			m_content.DOLocalMove(new Vector3(0,80,0),0.2f);
			SetCenterStyle(m_children [1]);
			SetChildStyle(m_children [2]);
			SetChildStyle(m_children [0]);
			break;
		case (int)GradeType._middle_3:
			m_content.DOLocalMove(new Vector3(0,150,0),0.2f);
			SetCenterStyle(m_children [2]);
			SetChildStyle(m_children [0]);
			SetChildStyle(m_children [1]);
			break;
		}
		Singleton<PlayerDataModel>.Instance.Grade = m_gradeType;
	}
	void SetHighEnd(){
		switch(m_gradeType){			
		case (int)GradeType._high_1:
			m_content.DOLocalMove(new Vector3(0,10,0),0.2f);
			SetCenterStyle(m_children [0]);
			SetChildStyle(m_children [1]);
			SetChildStyle(m_children [2]);
			break;
		case (int)GradeType._high_2:
			m_content.DOLocalMove(new Vector3(0,80,0),0.2f);
			SetCenterStyle(m_children [1]);
			SetChildStyle(m_children [2]);
			SetChildStyle(m_children [0]);
			break;
		case (int)GradeType._high_3:
			m_content.DOLocalMove(new Vector3(0,150,0),0.2f);
			SetCenterStyle(m_children [2]);
			SetChildStyle(m_children [0]);
			SetChildStyle(m_children [1]);
			break;
		}
		Singleton<PlayerDataModel>.Instance.Grade = m_gradeType;
	}
	/// <summary>
	/// Dimmed style: shrinks the label to 0.9 scale and turns it a lighter grey over 0.2 s.
	/// </summary>
	void SetChildStyle(Text child){
		child.transform.DOScale(Vector3.one * 0.9f,0.2f);
		child.color = new Color (0.5f,0.5f,0.5f);
	}
	/// <summary>
	/// Centred style: returns the label to full scale in a darker grey.
	/// </summary>
	void SetCenterStyle(Text child){
		child.transform.DOScale(Vector3.one,0.2f);
		child.color = new Color (0.196f,0.196f,0.196f);
	}
}
