/*
 * Event arguments that pair the channel key with the drag-drop payload. Both are read-only after
 * construction.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    using Gulliver.CoreInfrastructure;

    public class DragDropEventArgs : UIEventArgs
    {
        public DragDropEventArgs(DragDropCommunicationType dragDropCommunicationType, DragDropData dragDropData)
            : base(dragDropData.DragDropUIContext, dragDropData)
        {
            DragDropCommunicationType = dragDropCommunicationType;
            DragDropData = dragDropData;
        }

        /// <summary>
        /// Key or name of the communication channel.
        /// Channels are selected based on Type.
        /// </summary>
        public DragDropCommunicationType DragDropCommunicationType { get; }

        /// <summary>
        /// data of the payload.
        /// </summary>
        public DragDropData DragDropData { get; }
    }
}
