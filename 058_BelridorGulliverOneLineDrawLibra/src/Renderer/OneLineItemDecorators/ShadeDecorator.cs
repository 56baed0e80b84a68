/*
 * Labels and places a shade on a one-line page. The text step joins five description parameters
 * into the {Text} block text. For a wireless shade with a known controlling processor area, it
 * also adds a {Ref} cross-reference naming that processor. The placement step offsets the cell
 * corner into the load column and records the page number.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.OneLine;
using System;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// Decorator for one line shades
    /// </summary>
    public class ShadeDecorator : PhysicalPositionAwareDecorator
    {
        public const string ModelNumber3Hash = "{Model ###}";
        public const string Group2Hash = "{Group ##}";
        public const string GroupName = "{Group Name}";
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="objToDecorate">Shade object</param>
        /// <param name="pageSizeType">PageSizeType Type (A or D)</param>
        public ShadeDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {

        }

        #region FillTextReplacementContext
        /// <summary>
        /// Compose OneLine Shade Text Replacement Strings
        /// </summary>
        public override void FillTextReplacementContext()
        {
            var shade = (IOneLineShade)ObjToDecorate;
            // Parameter order is model number, area with shade name, group number with group name,
            // then the localized fabric and shade type.
            var shadeDescriptionParameters = new List<OneLineItemDescriptionParameter>()
            {
                new OneLineItemDescriptionParameter(shade.ModelNumber),
                new OneLineItemDescriptionParameter(string.Format("{0} - {1}", shade.AreaName, shade.DisplayName)),
                new OneLineItemDescriptionParameter(string.Format("{0} - {1}", shade.ShadeGroupNumber.ToString(), shade.ShadeGroupName)),
                new OneLineItemDescriptionParameter(BelridorEnum.GetValueString(shade.Fabric, ReportUtilities.ReportCultureInfo)),
                new OneLineItemDescriptionParameter(BelridorEnum.GetValueString(shade.ShadeType, ReportUtilities.ReportCultureInfo))
            };

            // The whole list goes to GenerateOneLineDescription, and its single result becomes the
            // {Text} replacement.
            var description = GenerateOneLineDescription(shadeDescriptionParameters);
            AddTextReplacement("{Text}", description);

			var wirelessShade = ObjToDecorate as OneLineWirelessShade;
			// {Ref} is added only for wireless shades with a non-empty
			// ControllingProcessorAreaName, so wired shades and shades with no area name get no
			// reference text.
			if (wirelessShade != null && !string.IsNullOrEmpty(wirelessShade.ControllingProcessorAreaName))
			{
				AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.LoopPageReference, ReportUtilities.ReportCultureInfo, wirelessShade.ControllingProcessorAreaName, wirelessShade.ControllingProcessorDisplayName));
			}
		}
		#endregion

		#region FillInsertionPointOfOneLineItem
		/// <summary>
		/// Calculate the insertion point (location) in local units
		/// </summary>
		public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // When IsPoweredByQSShadePowerSupply30Panel holds, the offset is
            // PowerDrawingDeviceInsertionPointForQSPS30PNL, otherwise 0; only the D-page branch
            // uses it.
            double qspsHeightOffset = IsPoweredByQSShadePowerSupply30Panel((IOneLineShade)ObjToDecorate) ? OneLineDrawingConstants.PowerDrawingDeviceInsertionPointForQSPS30PNL : 0;
			if (PageSizeType == PageSizeType.D)
			{
				bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
				// On D pages Y drops by LoadInsertionPointY less the supply offset, so a nonzero
				// offset lifts the shade back by that amount; with LoadInsertionPointY 3 and
				// offset 1, Y falls by 2.
				bottmLeftCornerOfCell.Y -= OneLineDrawingConstants.LoadInsertionPointY - qspsHeightOffset;
			}
			else
			{
				bottmLeftCornerOfCell.X += OneLineDrawingConstants.LoadInsertionPointX;
				// Other page sizes move Y up instead of down and never apply the supply offset,
				// while X gets the same load-column shift on both.
				bottmLeftCornerOfCell.Y += OneLineDrawingConstants.LoadInsertionPointY;
			}
			InsertionPoint = bottmLeftCornerOfCell;
			PageNumber = pageNumber;
        }
		#endregion
	}
}
