/*
 * Turns the end of a drag on this object's ScrollRect into a page step for m_parent: 1 when
 * released near the bottom, -1 when pulled past the top.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollPage : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
		public GameObject m_parent;
		private ScrollRect m_scrollRect;
		private void Start()
		{
			// OnEndDrag reads this, so a ScrollRect must sit on the same GameObject.
			m_scrollRect = GetComponent<ScrollRect>();
			m_scrollRect.onValueChanged.AddListener(ListenerMethod);
		}

		public void ListenerMethod(Vector2 value)
		{
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (m_scrollRect.normalizedPosition.y < 0.1)
			{
				m_parent.SendMessage("ReceivePageMsg", 1);
				return;
			}
			// The position exceeds 1 only when the content is pulled past its top edge, so this
			// needs an overscroll of a tenth of the range.
			if (m_scrollRect.normalizedPosition.y > (1 + 0.1))
			{
				m_parent.SendMessage("ReceivePageMsg", -1);
			}
		}	
}
