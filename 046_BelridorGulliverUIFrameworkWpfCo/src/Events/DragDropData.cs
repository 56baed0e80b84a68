/*
 * An immutable payload for drag-drop events. The drop constructor sets the event type to Drop and
 * stores the data, the dragged item, the drop position, the side of that position, and a UI
 * context taken from the data. The hover constructor stores only the event type, the dragged item
 * and the hovered item, and leaves the drop fields null or false. Readers can tell which form they
 * hold from EventType.
 */
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    public struct DragDropData
    {
        private object data;
        private object draggedItem;
        private object dropPosition;
        private bool isBeforeTargetPosition;
        private object hoveredItem;
        private DragDropHoverType eventType;
        private UIContext dragDropUIContext;

        public DragDropData(object data, object draggedItem, object dropPosition, bool isBeforeTargetPosition)
        {
            this.eventType = DragDropHoverType.Drop;
            this.data = data;
            this.draggedItem = draggedItem;
            this.dropPosition = dropPosition;
            this.isBeforeTargetPosition = isBeforeTargetPosition;
            this.dragDropUIContext = null;
            // Only data that is a ViewModelBase supplies a UI context; for any other data the
            // context stays null.
            if (data is ViewModelBase)
                this.dragDropUIContext = (data as ViewModelBase).UIContext;
            this.hoveredItem = null;
        }

        /// <summary>
        /// HoverTargetBase builds this form with ExtendedHover and the DataContext of the hovered
        /// item.
        /// </summary>
        public DragDropData(object data) : this(data, null, null, false)
        {
        }

        public DragDropData(DragDropHoverType eventType, object draggedItem, object hoveredItem)
        {
            this.eventType = eventType;
            this.draggedItem = draggedItem;
            this.hoveredItem = hoveredItem;
            this.data = null;
            this.dropPosition = null;
            this.isBeforeTargetPosition = false;
            this.dragDropUIContext = null;
        }

        public object DropPosition { get { return dropPosition; } }

        public bool IsBeforeTargetPosition { get { return isBeforeTargetPosition; } }

        public object DraggedItem { get { return draggedItem; } }

        public object Data { get { return data; } }

        public UIContext DragDropUIContext { get { return dragDropUIContext; } }

        public object HoveredItem { get { return hoveredItem; } }

        public DragDropHoverType EventType { get { return eventType; } }
    }
}
