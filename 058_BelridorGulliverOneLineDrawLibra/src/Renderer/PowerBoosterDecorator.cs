/*
 * Decorates power-booster items on the one-line drawing. FillTextReplacementContext splits the
 * model number into the tokens its symbol variant shows, then fills the input voltages and {Text}.
 * FillInsertionPointOfOneLineItem shifts the cell corner by page size and power-module type before
 * storing InsertionPoint and PageNumber.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
	/// <summary>
	/// Power Booster Decorator
	/// </summary>
	/// <seealso cref="Belridor.Gulliver.DomainObjects.OneLine.PhysicalPositionAwareDecorator" />
	internal class PowerBoosterDecorator : PhysicalPositionAwareDecorator
	{
        /// <summary>
        /// The horizontal offset from insertion point
        /// </summary>
		private const double horizontalOffsetFromInsertionPoint = 0.010;
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerBoosterDecorator" /> class.
        /// </summary>
        /// <param name="objToDecorate">The object to decorate.</param>
        /// <param name="pageSizeType">Type of the page size.</param>
        public PowerBoosterDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType)
			: base(objToDecorate, pageSizeType)
		{
		}

        /// <summary>
        /// Gets the horizontal offset from insertion point.
        /// </summary>
        /// <value>
        /// The horizontal offset from insertion point.
        /// </value>
        public override double HorizontalOffsetFromInsertionPoint
		{
			// A fixed 0.010; the vertical offset is not overridden, so the base class supplies it.
			get { return horizontalOffsetFromInsertionPoint; }
		}

        /// <summary>
		/// Fills the Text Replacement Context Dictionary with the replacement string to be placed.
		/// </summary>
		public override void FillTextReplacementContext()
        {
            var powerBooster = ((PhysicalPositionAwareDecorator)this).GetObjectOfType<IOneLinePowerBooster>();
            // BCIWBX and PHPMLBX models split ModelNumber on whitespace and keep tokens 0 and 2,
            // skipping the middle one, so "AB + CD" gives "AB" and "CD". Fewer than three tokens
            // throws IndexOutOfRangeException, and repeated spaces produce empty tokens that shift
            // the indexes.
            if (powerBooster.IsBCIWBX)
            {
                string bmj = powerBooster.ModelNumber.Split()[0];
                string modelNumber = powerBooster.ModelNumber.Split()[2];
                AddTextReplacement("{BMJ}", bmj);
                AddTextReplacement("{Model Number}", modelNumber);
            }
            else if (powerBooster.IsPHPMLBX)
            {
                string modelNumber1 = powerBooster.ModelNumber.Split()[0];
                string modelNumber2 = powerBooster.ModelNumber.Split()[2];
                AddTextReplacement("{ModelNumber1}", modelNumber1);
                AddTextReplacement("{ModelNumber2}", modelNumber2);
            }
            // Input voltages and {Text} are set for every booster, whichever variant branch ran,
            // and {Text} is built from the full model number alone.
            AddTextReplacement("{inpv1}", powerBooster.InputVoltageOfFirstInterface);
            AddTextReplacement("{inpv2}", powerBooster.InputVoltageofSecondInterface);
            var descriptionParameters = new List<OneLineItemDescriptionParameter>() { new OneLineItemDescriptionParameter(powerBooster.ModelNumber) };
            AddTextReplacement("{Text}", GenerateOneLineDescription(descriptionParameters));
        }

        /// <summary>
        /// Fills the insertion point of one line item.
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">The bottm left corner of cell.</param>
        /// <param name="pageNumber">The pagenumber.</param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
          
                // On D pages the Y drop depends on the power module: 0.085 extra for PowerModule1,
                // 0.093 for PowerModule2, 0.110 otherwise. For example, PowerModule2 from Y 5
                // lands at 5 minus LoadInsertionPointY minus 0.093. Other page sizes add the load
                // offsets instead.
                if (this.PageSizeType == PageSizeType.D)
                {                 
                    bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                    // Requires the decorated object to be a OneLinePowerBooster, since the as-cast
                    // gives null for anything else.
                    if ((this.ObjToDecorate as OneLinePowerBooster).PowerInterfaceType.Equals(ModelInfo.ModelAppearanceType.PowerModule.PowerModule1))
                    {
                        bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY + 0.085;
                    }
                    else if ((this.ObjToDecorate as OneLinePowerBooster).PowerInterfaceType.Equals(ModelInfo.ModelAppearanceType.PowerModule.PowerModule2))
                    {
                        bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY + 0.093;
                    }
                    else
                    {
                        bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY + 0.110;
                    }
                    
                }
                else
                {

                    bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
                    bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
                }
         
            
            // The Point parameter is a struct copy, so shifting it here never changes the caller's
            // corner.
            this.InsertionPoint = bottmLeftCornerOfCell;
            this.PageNumber = pageNumber;
        }
    }
}
