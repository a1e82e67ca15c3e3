/*
 * Forwards pointer drags on this object to the shared Panner and reports clicks and pointer
 * entries through events. A drag start stops Panner's drag coroutine, and each drag step pans by
 * the pointer delta unless _pointerOverNotDraggbleArea is set. Drag end asks Panner for a smooth
 * finish and then clears both flags.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class DraggbleObject : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IDragHandler, IEndDragHandler,
        IBeginDragHandler
    {
        public event Action<DraggbleObject> Clicked;
        public event Action<DraggbleObject> PointerDown;

        protected bool _isInDrag;
        protected bool _pointerOverNotDraggbleArea;

        

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Clicked.SafeInvoke(this);
        }

        /// <summary>
        /// PointerDown fires only when the left mouse button is already held as the pointer enters.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (!Input.GetMouseButton(0))
                return;

            PointerDown.SafeInvoke(this);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Panner.instance.StopDragCoroutine();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (Panner.instance == null)
                return;

            if(_pointerOverNotDraggbleArea)
                return;

            _isInDrag = true;

            Panner.instance.Pan(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            
            // Returning here leaves _isInDrag and _pointerOverNotDraggbleArea as they were.
            if(Panner.instance.IsOverflowMaxDistance)
                return;


            if (!_pointerOverNotDraggbleArea)
            {
                Panner.instance.SmoothlyEndDrag(eventData);
            }

            _isInDrag = false;
            _pointerOverNotDraggbleArea = false;
        }

        protected virtual void Show(bool value)
        {
        }

        /// <summary>
        /// Clearing the events releases the subscriber references held by this object.
        /// </summary>
        private void OnDestroy()
        {
            Clicked = null;
            PointerDown = null;
        }
    }
}
