/*
 * Presents a channel switch-leg controller domain object in the view layer. Channel assignments,
 * channel count and custom sort order are read from the underlying ChannelSwitchLegController, and
 * the A channel and sort order are also written to it. The display index is not stored on the
 * domain object. SetIndexInfo supplies an automatic index and an optional slot number, and
 * DisplayIndex combines them for presentation.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Channel switch leg controller model view class
    /// </summary>
    public class ChannelSwitchLegControllerModelView: SwitchLegControllerModelView
    {
        /// <summary>
        /// Optional slot number, set only through SetIndexInfo; when present it prefixes the
        /// display index.
        /// </summary>
        private uint? slotNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelSwitchLegControllerModelView"/> class.
        /// </summary>
        public ChannelSwitchLegControllerModelView()
            : base()
        {
            InitializeMyself();
        }

        /// <summary>
        /// Gets the automatic index of the channel.
        /// </summary>
        /// <value>
        /// The automatic index of the channel.
        /// </value>
        public int AutoIndex { get; private set; }

        /// <summary>
        /// Gets the display index of the channel.
        /// </summary>
        /// <value>
        /// The display index of the channel.
        /// </value>
        public string DisplayIndex { get { return (this.slotNumber.HasValue ? this.slotNumber + "-" + this.AutoIndex.ToString() : this.AutoIndex.ToString()); } }

        /// <summary>
        /// Gets a value indicating whether this is a divider.
        /// </summary>
        /// <value>
        ///   <c>true</c> if it is a divider; otherwise, <c>false</c>.
        /// </value>
        public bool IsDivider { get; set; }

        /// <summary>
        /// Gets or sets the custom sort order.
        /// </summary>
        /// <value>
        /// The custom sort order.
        /// </value>
        public int CustomSortOrder
        {
            // Reads and writes go straight to the domain object, with no change notification from
            // this view.
            get => ChannelSwitchLegController.CustomSortOrder;
            set => ChannelSwitchLegController.CustomSortOrder = value;
        }

        /// <summary>
        /// Gets the number of channels.
        /// </summary>
        /// <value>
        /// The number of channels.
        /// </value>
        public ushort NumberOfChannels
        {
            get
            {
                return ChannelSwitchLegController.NumberOfChannels;
            }
        }

        /// <summary>
        /// Gets the A channel.
        /// </summary>
        /// <value>
        /// The A channel.
        /// </value>
        public ushort? AChannel
        {
            get => ChannelSwitchLegController.AChannel;
            // Writable, unlike the B and C channels, which only expose the domain value.
            set => ChannelSwitchLegController.AChannel = value;
        }

        /// <summary>
        /// Gets the B channel.
        /// </summary>
        /// <value>
        /// The B channel.
        /// </value>
        public ushort? BChannel
        { 
            get
            {
                return ChannelSwitchLegController.BChannel;
            }
        }

        /// <summary>
        /// Gets the C channel.
        /// </summary>
        /// <value>
        /// The C channel.
        /// </value>
        public ushort? CChannel
        {
            get
            {
                return ChannelSwitchLegController.CChannel;
            }
        }

        internal Belridor.Gulliver.DomainObjects.ChannelSwitchLegController ChannelSwitchLegController
        {
            get
            {
                // A direct cast, so if DomainObject is not a ChannelSwitchLegController, every
                // property that uses it throws InvalidCastException.
                return (Belridor.Gulliver.DomainObjects.ChannelSwitchLegController)DomainObject;
            }
        }

        /// <summary>
        /// Sets the index information.
        /// </summary>
        /// <param name="autoIndex">The automatic index.</param>
        /// <param name="slotNumber">The slot number.</param>
        public void SetIndexInfo(int autoIndex, uint? slotNumber)
        {
            this.AutoIndex = autoIndex;
            // Example: autoIndex 7 with slot 3 gives a DisplayIndex of "3-7"; with a null slot it
            // is just "7". No change notification is raised here.
            this.slotNumber = slotNumber;
        }

        /// <summary>
        /// Gets the assigned channel count.
        /// </summary>
        /// <value>
        /// The assigned channel count.
        /// </value>
        public uint AssignedChannelCount
        {
            get
            {
                // Only the A channel decides. With AChannel set and NumberOfChannels 4 the count
                // is 4; with AChannel null it is 0. The B and C channels are not consulted.
                if (AChannel.HasValue)
                {
                    return NumberOfChannels;
                }
                return 0;
            }
        }
    }
}
