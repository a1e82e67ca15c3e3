/*
 * A ScrollRect that follows only one pointer per drag. The first begin-drag records that pointer's
 * id and passes the drag to the base class. Drag calls from any other pointer are ignored until
 * the tracked pointer ends its drag, which resets the id to DefaultPid.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ColorGarden.TileBuilder
{
    public class TileBuilderScrollRect: ScrollRect
    {
        /// <summary>
        /// Marks that no pointer is being tracked.
        /// </summary>
        public const int DefaultPid = -100;
        
        private int _pid = DefaultPid;

        public event Action BeginDrag;
        public event Action EndDrag;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (_pid == DefaultPid)
            {
                _pid = eventData.pointerId;
                
                // Further begin-drags while a pointer is tracked raise nothing.
                BeginDrag?.Invoke();

                base.OnBeginDrag(eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (eventData.pointerId == _pid)
            {
                base.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.pointerId == _pid)
            {
                _pid = DefaultPid;
                EndDrag?.Invoke();
                // Only the tracked pointer ends the base drag, so another finger cannot stop it.
                base.OnEndDrag(eventData);
            }
        }
    }
}
