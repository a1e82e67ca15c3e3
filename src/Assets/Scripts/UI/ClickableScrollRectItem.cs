/*
 * Relays pointer clicks on this UI object to a UnityEvent set in the Inspector, through the
 * EventSystem's click handler interface.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Assets.Scripts.UI
{
	public class ClickableScrollRectItem : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField]
		private UnityEvent _onPointerClicked;

		public void OnPointerClick(PointerEventData eventData)
		{
			_onPointerClicked.Invoke();
		}
	}
}
