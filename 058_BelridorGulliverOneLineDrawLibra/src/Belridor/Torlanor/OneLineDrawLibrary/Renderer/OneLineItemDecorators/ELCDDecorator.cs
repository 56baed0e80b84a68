/*
 * Positions an ELCD symbol in the load column of its cell. It fills the symbol's two input-voltage
 * placeholders and model number directly from the ELCD data, without localization or upper-casing.
 * The decorated item must contain an IOneLineELCD, because its properties are read without a null
 * check.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    internal class ELCDDecorator : PhysicalPositionAwareDecorator
    {
        // ELCD Decorator constructor
        public ELCDDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        /// <summary>
        /// Populates the text replacement  context.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            IOneLineELCD elcdDevice = ObjToDecorate.GetObjectOfType<IOneLineELCD>();
            // The parent switchleg voltage goes to {inpv1}, and the controlling device's voltage
            // goes to {inpv2}.
            AddTextReplacement("{inpv1}", elcdDevice.InputVoltageOfParentSwitchleg);
            AddTextReplacement("{inpv2}", elcdDevice.InputVoltageofControllingDevice);
            AddTextReplacement("{Model Number}", elcdDevice.ModelNumber);
        }

        /// <summary>
        ///  Fills insertion Point Of One Line Item
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">Bottom Left Corner Of Cell</param>
        /// <param name="pageNumber">The page number.</param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // The point arrives as a value parameter, so this shift changes only the local copy,
            // which is then stored. Every page size gets the load-column X offset.
            bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;

            if (PageSizeType == PageSizeType.D)
            {
                // D-size pages also raise the point by 0.049.
                bottmLeftCornerOfCell.Y += 0.049;
            }

            // The adjusted corner and the page number are the method's only results.
            InsertionPoint = bottmLeftCornerOfCell;
            PageNumber = pageNumber;
        }

    }
}
