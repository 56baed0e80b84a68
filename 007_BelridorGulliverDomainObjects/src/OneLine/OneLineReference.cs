/*
 * Builds a reference entry for the one-line report that takes its area, link types and wire index
 * from its parent item. The three-argument constructor copies area id, multiplier, label and link
 * types when the parent carries room-typical data. It then takes the first loop's wire index from
 * a parent that exposes one. Last, it forces the wire index to 1 for composed references under the
 * three parent item types listed. Whether the entry is composed depends only on the reference
 * type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	/// <summary>
	/// Reference One Line Item.
	/// </summary>
    public class OneLineReference : OneLineItem, IOneLineRoomTypicalItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineReference"/> class.
        /// </summary>
        /// <param name="oneLineItemType">The one line report type.</param>
        public OneLineReference(OneLineItemType oneLineItemType)
            : base(oneLineItemType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineReference"/> class.
        /// </summary>
        /// <param name="oneLineItemType">The one line report type.</param>
        /// <param name="referenceType">The reference type</param>
        /// <param name="parent">The parent.</param>
        public OneLineReference(OneLineItemType oneLineItemType, ReferenceType referenceType, IOneLineItem parent)
            : base(oneLineItemType, parent)
        {
            // Stored here because IsNeedToCompose reads this property later, while the check below
            // uses the parameter directly.
            this.ReferenceType = referenceType;
            // If the parent is not room-typical, the area fields keep their defaults: AreaId and
            // AreaMultiplier 0, and AreaLabel and LinkTypes null.
            if (parent is IOneLineRoomTypicalItem oneLineRoomTypicalItem) {
                AreaId = oneLineRoomTypicalItem.AreaId;
                AreaMultiplier = oneLineRoomTypicalItem.AreaMultiplier;
                AreaLabel = oneLineRoomTypicalItem.AreaLabel;
                LinkTypes = oneLineRoomTypicalItem.LinkTypes;
            }

            if (parent is IOneLineGrafikEye grafikEye) {
                ConnectionOwnerWireIndex = grafikEye.ConnectionOwnerWireIndexOfFirstLoop;
            }

            // This runs after the first-loop copy above, so a composed reference under one of
            // these parents always ends with wire index 1, whatever it was given before.
            if (referenceType.IsNeedToCompose() && (parent.OneLineItemType == OneLineItemType.PowPakEco ||
                parent.OneLineItemType == OneLineItemType.PowPakFCEco ||
                parent.OneLineItemType == OneLineItemType.PowPakDali)) {
                
                this.ConnectionOwnerWireIndex = 1; //In onelineReport, the sensor link should be 1 for PowPak devices
            }

        }

        public override bool IsNeedToCompose => (this.ReferenceType).IsNeedToCompose();

        public ReferenceType ReferenceType { get; private set; }

		/// <summary>
		/// The Area Multiplier
		/// </summary>
		public int AreaMultiplier { get; protected set; }

		/// <summary>
		/// The Unique Area Id.
		/// </summary>
		public uint AreaId { get; protected set; }

		/// <summary>
		/// Label of the area.
		/// </summary>
		public string AreaLabel { get; protected set; }

		/// <summary>
		/// The Link Types.
		/// </summary>
		public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

		public int ConnectionOwnerWireIndex { get; set; }

    }
}
