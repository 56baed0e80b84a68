/*
 * Places a companion device on a one-line drawing and fills its label and voltage texts. The label
 * combines model number, area name and display name. The position starts at the cell's bottom-left
 * corner, moved by the load insertion offsets for the page size. When the parent device sits in a
 * container, Y is then shifted by that container's height offset.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;


namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal class CompanionDecorator : PhysicalPositionAwareDecorator
    {
        public CompanionDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        public override void FillTextReplacementContext()
        {
            var oneCompanion = this.GetObjectOfType<IOneLineCompanion>();
            var oneLineDescriptionParameters = new List<OneLineItemDescriptionParameter>()
            {
                new(oneCompanion.ModelNumber),
                new(oneCompanion.AreaName),
                new(oneCompanion.DisplayName)
            };

            AddTextReplacement("{Text}", GenerateOneLineDescription(oneLineDescriptionParameters));
            AddTextReplacement("{inpv1}", oneCompanion.Voltage);
        }

        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // The X shift is the same for every page size; only the sign of the Y shift differs,
            // subtracted on D and added otherwise.
            if (PageSizeType == PageSizeType.D)
            {
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY;
            }
            else
            {
                bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
            }
            // The container offset is applied after the page-size shift, so both adjustments add
            // up.
            InsertionPoint = SetInsertionPointWithOffset(bottmLeftCornerOfCell);
            PageNumber = pageNumber;
        }

        /// <summary>
        /// Returns the point unchanged unless the decorated item is a companion whose parent needs
        /// a container offset.
        /// </summary>
        private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell)
        {
            var companion = GetObjectToDecorateOfType<IOneLineCompanion>();
            if (companion is not null)
            {
                // All four checks must pass: the parent is a OneLineDevice, it has container data,
                // it is part of a container, and the offset is nonzero. With an offset of 0.5, Y
                // grows by 0.5.
                if (companion.Parent is OneLineDevice parentDevice && parentDevice.OneLineItemContainerData is not null &&
                    parentDevice.OneLineItemContainerData.IsPartOfContainer && parentDevice.OneLineItemContainerData.HeightOffsetForContainer != 0)
                {
                    bottmLeftCornerOfCell.Y += parentDevice.OneLineItemContainerData.HeightOffsetForContainer;
                }
            }
            return bottmLeftCornerOfCell;
        }
    }
}
