/*
 * Places and labels the input power feed drawn for a zone's power source. Text replacement writes
 * the source voltage into {inpv1} and blanks the circuit-number token. Placement shifts only Y,
 * then adds the container height offset of the device that owns the power source, and records the
 * page number.
 */
using System;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// Decorator for the input power feed of a zone
    /// </summary>
    internal class ZoneInputPowerFeedDecorator : PhysicalPositionAwareDecorator
    {
        public ZoneInputPowerFeedDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType)
            : base(objToDecorate, pageSizeType)
        {
        }

        #region FillTextReplacementContext

        public override void FillTextReplacementContext()
        {
            var inputPowerSource = OneLineItemExtension.GetObjectOfType<IConnectableOneLineItem>(this);
	        AddTextReplacement("{inpv1}", inputPowerSource.Voltage.ToString());
			// The CKT token is replaced with an empty string, so no circuit number is shown.
			AddTextReplacement("CKT{#####}", String.Empty);
		}
		#endregion

		#region FillInsertionPointOfOneLineItem
		public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
			// D pages move the feed down by PowerFeedInsertionPointY and other sizes move it up by
			// the same amount; X stays at the cell corner.
			if (PageSizeType == PageSizeType.D)
			{
				bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.PowerFeedInsertionPointY;
			}
			else
			{
				bottmLeftCornerOfCell.Y += OneLineDrawingConstants.PowerFeedInsertionPointY;
			}

			InsertionPoint = SetInsertionPointWithOffset(bottmLeftCornerOfCell);
            PageNumber = pageNumber;
        }

		private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell)
		{
			// The container height is added only when the power source's parent is a OneLineDevice
			// in a container with a nonzero offset; otherwise the point comes back unchanged.
			IConnectableOneLineItem powerSupply = this.GetObjectToDecorateOfType<IConnectableOneLineItem>();
			if (powerSupply != null)
			{
				var parent = powerSupply.Parent as OneLineDevice;
				if (parent != null && parent.OneLineItemContainerData != null &&
					parent.OneLineItemContainerData.IsPartOfContainer &&
					parent.OneLineItemContainerData.HeightOffsetForContainer != 0)
				{
					bottmLeftCornerOfCell.Y += parent.OneLineItemContainerData.HeightOffsetForContainer;
				}
			}

			return bottmLeftCornerOfCell;
		}

		#endregion
	}
}
