/*
 * Describes the power input shape only as "120 VAC", clears its circuit-number and dimensions
 * tokens, and places it at the PowerSupplyInsertionPoint offset from its cell's bottom-left
 * corner.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    internal class HighVoltagePowerInputDecorator : PhysicalPositionAwareDecorator
    {
        public HighVoltagePowerInputDecorator(IOneLineItem objToDecorate,PageSizeType pageSizeType)
            : base(objToDecorate, pageSizeType)
        {
        }

        public override void FillTextReplacementContext()
        {
            // Both placeholders are replaced with empty strings, so the shape shows no circuit
            // number or dimensions.
            AddTextReplacement("CKT{#####}",string.Empty);
            AddTextReplacement("Dimensions", string.Empty);
            var powerSupplyInfo = new List<OneLineItemDescriptionParameter>()
            {
                new OneLineItemDescriptionParameter("120 VAC"),
            };
            AddTextReplacement("{Text}", GenerateOneLineDescription(powerSupplyInfo));
        }

        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // Point is a struct, so shifting the parameter changes only the local copy and leaves
            // the caller's corner untouched.
            bottmLeftCornerOfCell.X = bottmLeftCornerOfCell.X + OneLineDrawingConstants.PowerSupplyInsertionPoint.X;
            bottmLeftCornerOfCell.Y = bottmLeftCornerOfCell.Y + OneLineDrawingConstants.PowerSupplyInsertionPoint.Y;

            this.InsertionPoint = bottmLeftCornerOfCell;
            this.PageNumber = pageNumber;
        }
    }
}
