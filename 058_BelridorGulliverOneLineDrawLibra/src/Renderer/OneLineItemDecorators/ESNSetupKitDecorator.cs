/*
 * Positions an ESN setup kit on a diagram page and fills its label placeholders.
 * FillInsertionPointOfOneLineItem shifts the cell's bottom-left corner by an offset that depends
 * on page size. SetInsertionPointWithOffset then raises it further when the kit's parent device
 * sits in a container. AddAdditionalTextReplacements marks the kit as placed and fills the
 * reference, location, page and model placeholders from another decorator's page and model number.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    public class ESNSetupKitDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Set only by AddAdditionalTextReplacements, where a null display name becomes empty.
        /// </summary>
        string DeviceLocName = string.Empty;
        public ESNSetupKitDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }
        public bool IsAlreadyPlaced { get; set; }
        public override void FillTextReplacementContext()
        {
            IOnelineESNSetupKit eSNSetupKit = this.GetObjectOfType<IOnelineESNSetupKit>();
            List<OneLineItemDescriptionParameter> lstInputParamForOneLineDescription = new List<OneLineItemDescriptionParameter>() 
            { new OneLineItemDescriptionParameter(eSNSetupKit.DisplayName), new OneLineItemDescriptionParameter(eSNSetupKit.AreaName) };
            AddTextReplacement("{Text}",GenerateOneLineDescription(lstInputParamForOneLineDescription));
        }
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            Point insertionPointWithOffset = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);

            // D pages use the LoadInsertionPoint pair, shifting X right and subtracting from Y;
            // other sizes add both components of ESNSetupKitInsertionPoint.
            if (PageSizeType == PageSizeType.D)
            {
                // Adding offset
                insertionPointWithOffset.X += OneLineDrawingConstants.LoadInsertionPointX;
                insertionPointWithOffset.Y -= OneLineDrawingConstants.LoadInsertionPointY;
            }
            else
            {
                // Adding offset
                insertionPointWithOffset.X += OneLineDrawingConstants.ESNSetupKitInsertionPoint.X;
                insertionPointWithOffset.Y += OneLineDrawingConstants.ESNSetupKitInsertionPoint.Y;
            }
            // The container adjustment runs after the page-size offset, so the two add up instead
            // of one replacing the other.
            InsertionPoint = SetInsertionPointWithOffset(insertionPointWithOffset);
            this.PageNumber = pageNumber;
        }
        /// <summary>
        /// Point is a value type, so the parameter is a copy and changing its Y leaves the caller's
        /// point alone. All four conditions must hold, otherwise the point comes back as given; for
        /// example Y = 5 with HeightOffsetForContainer 0.5 returns Y = 5.5.
        /// </summary>
        private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell)
        {
            var myRoomItem = this.GetObjectToDecorateOfType<IOnelineESNSetupKit>();
            if (myRoomItem != null)
            {
                var containerParent = myRoomItem.Parent as OneLineDevice;
                // Add offset IF And ONLY IF device is part of container
                if (containerParent != null && containerParent.OneLineItemContainerData != null
                    && containerParent.OneLineItemContainerData.IsPartOfContainer
                    && containerParent.OneLineItemContainerData.HeightOffsetForContainer != 0)
                {
                    bottmLeftCornerOfCell.Y += containerParent.OneLineItemContainerData.HeightOffsetForContainer;
                }
            }
            return bottmLeftCornerOfCell;
        }


        internal void AddAdditionalTextReplacements(ESNSetupKitDecorator oldDecorator)
        {
            this.IsAlreadyPlaced = true;

            // Null becomes empty so the location placeholder and the reference format arguments
            // never receive null.
            if (this.ObjToDecorate.DisplayName == null)
            {
                this.DeviceLocName = string.Empty;
            }
            else
            {
                this.DeviceLocName = this.ObjToDecorate.DisplayName;
            }

            // Format arguments are the other decorator's model number, this kit's area name and
            // the location name, in that order.
            AddTextReplacement("{REF Text}",
            VisualIdManager.GetManager().GetString(I18NStringKey.RefLabelTextLink, ReportUtilities.ReportCultureInfo,
                oldDecorator.ModelNumber,
                (this.ObjToDecorate as OnelineESNSetupKit).AreaName,
                this.DeviceLocName));

            AddTextReplacement("{Device Location Name}", this.DeviceLocName, true);

            AddTextReplacement("{#}", oldDecorator.PageNumber.ToString(), true);
            AddTextReplacement("{Model #}", oldDecorator.ModelNumber, true);

            // This {Text} is built from the display name, the other decorator's page number and
            // its model number, not the name and area used in FillTextReplacementContext.
            List<OneLineItemDescriptionParameter> lstInputParamForOneLineDescription = new List<OneLineItemDescriptionParameter>() { new OneLineItemDescriptionParameter(this.ObjToDecorate.DisplayName), new OneLineItemDescriptionParameter(oldDecorator.PageNumber.ToString()), new OneLineItemDescriptionParameter(oldDecorator.ModelNumber) };
            AddTextReplacement("{Text}",GenerateOneLineDescription(lstInputParamForOneLineDescription));
        }
    }
}
