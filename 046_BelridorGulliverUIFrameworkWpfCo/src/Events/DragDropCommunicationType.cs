/*
 * Defines a closed set of named drag-and-drop kinds as single shared instances of a sealed class.
 * Each instance holds a numeric Code and the name of the field it was assigned to. Callers compare
 * kinds by reference, and ToString yields the Code as text.
 */
using System;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    /// <summary>
    /// Only the static fields below ever create instances, because the constructor is private and
    /// the class is sealed, so every kind in use is one of these objects.
    /// </summary>
    public sealed class DragDropCommunicationType : IEquatable<DragDropCommunicationType>
    {
        /// <summary>
        /// The compiler fills the name parameter with the field name, so this instance has Code 4
        /// and Name "AreaToAreaDragDrop". The Codes are given explicitly and do not follow
        /// declaration order.
        /// </summary>
        public static readonly DragDropCommunicationType AreaToAreaDragDrop = new DragDropCommunicationType(4);
        public static readonly DragDropCommunicationType CSDDragDrop = new DragDropCommunicationType(5);
        public static readonly DragDropCommunicationType MoveReportsInsideReportListView = new DragDropCommunicationType(7);
        public static readonly DragDropCommunicationType ControlStationWithinAreaDragDrop = new DragDropCommunicationType(8);
        public static readonly DragDropCommunicationType LoadDragDrop = new DragDropCommunicationType(9);
        public static readonly DragDropCommunicationType TimeClockEventToTimeClockEventsDragDrop = new DragDropCommunicationType(10);
        public static readonly DragDropCommunicationType LinkedDeviceDragDrop = new DragDropCommunicationType(11);
        public static readonly DragDropCommunicationType LinkPowerGroupDragDrop = new DragDropCommunicationType(12);
        public static readonly DragDropCommunicationType DragInProgress = new DragDropCommunicationType(13);
        public static readonly DragDropCommunicationType SelectedDraggedItem = new DragDropCommunicationType(14);
        public static readonly DragDropCommunicationType ActionDragDrop = new DragDropCommunicationType(15);
        public static readonly DragDropCommunicationType MoveReportsInsideBOMProductInclusionListView = new DragDropCommunicationType(16);
        public static readonly DragDropCommunicationType MoveLinkAssignedItemToDaisyChain = new DragDropCommunicationType(17);
        public static readonly DragDropCommunicationType MoveLinkAssignedItemToTTap = new DragDropCommunicationType(18);
        public static readonly DragDropCommunicationType MoveLinkAssignedItemInPowerSupplyingGroup = new DragDropCommunicationType(19);
        public static readonly DragDropCommunicationType MoveLinkAssignedItemToPowerSupplyOutput = new DragDropCommunicationType(20);
        /// <summary>
        /// Shares Code 4 with AreaToAreaDragDrop but is a separate object, so Equals between the
        /// two returns false while both ToString calls return "4".
        /// </summary>
        public static readonly DragDropCommunicationType FloorToFloorDragDrop = new DragDropCommunicationType(4);
        public static readonly DragDropCommunicationType MoveItemsInsideBOMAreaGroupListView = new DragDropCommunicationType(21);
        public static readonly DragDropCommunicationType MoveFeedbacksInsideUserSuggestionsListView = new DragDropCommunicationType(22);
        public static readonly DragDropCommunicationType AreaTemplatesDragDropInPalatte = new DragDropCommunicationType(23);
        public static readonly DragDropCommunicationType AreaTemplatesDragDropInWindow = new DragDropCommunicationType(24);
        public static readonly DragDropCommunicationType RFIDragDrop = new DragDropCommunicationType(25);
        public static readonly DragDropCommunicationType RiserDragDropInPalatte = new DragDropCommunicationType(26);

        /// <summary>
        /// Leaving name unset lets the compiler supply the caller member name, which for a static
        /// field initializer is that field's name.
        /// </summary>
        private DragDropCommunicationType(int code, [CallerMemberName] string name = null)
        {
            Code = code;
            Name = name;
        }

        public int Code { get; }

        public string Name { get; }

        public bool Equals(DragDropCommunicationType other)
        {
            // No == operator is declared on this class, so this compares references: it is true
            // only for the very same instance and false for null.
            return other == this;
        }

        public override string ToString()
        {
            // Returns the number, not Name: CSDDragDrop.ToString() gives "5".
            return Code.ToString();
        }
    }
}
