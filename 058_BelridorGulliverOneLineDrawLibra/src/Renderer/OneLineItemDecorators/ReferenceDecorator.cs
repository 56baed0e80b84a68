/*
 * Positions and labels the page-reference link drawn for a processor link out, or for a zone's
 * ballast or plus-minus load line. FillInsertionPointOfOneLineItem first shifts the cell's
 * bottom-left corner by an offset chosen by reference type. It then adds the container height
 * offset of the owning device, found by walking from the reference to its loop and from the loop
 * to its device. FillTextReplacementContext fills the block's text tokens. A processor link gets
 * three fixed labels, while a zone reference gets either an equation built from the hidden ballast
 * load count or a spare-load sentence whose count and wording depend on the enclosing power pack
 * or panel.
 */
using System;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// Decorator for the reference line for both ballasts and load circuits
    /// </summary>
    public class ReferenceDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="objToDecorate">Reference object</param>
        /// <param name="pageSizeType"></param>
        public ReferenceDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) :base (objToDecorate, pageSizeType)
        {

        }

        /// <summary>
        /// Calculate reference insertion point for load and ballasts
        /// </summary>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // Resolves the decorated OneLineReference; its ReferenceType picks the offset applied
            // below.
            var reference = OneLineItemExtension.GetObjectOfType<OneLineReference>(this);
            // Works on a copy of the corner, so any reference type not listed in the switch keeps
            // the corner itself as its position before the container offset.
            var loadSectionInsertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);

            switch (reference.ReferenceType)
            {
                case ReferenceType.ProcessorLinkOut:
                    // Processor links move right by their own page-reference offset rather than by
                    // the load column offset.
                    loadSectionInsertionPoint.X += OneLineDrawingConstants.ProcessorLinkFromPageReferenceOffset;
                    loadSectionInsertionPoint.Y = loadSectionInsertionPoint.Y - OneLineDrawingConstants.DeviceInsertionPoint.Y;   // align with device text.
                    break;
                case ReferenceType.ZonePlusMinus:
                case ReferenceType.ZoneBallastIsolated:
                case ReferenceType.ZoneBallastNonIsolated:
                    // All three zone reference kinds share the load column's X offset and keep the
                    // cell's Y.
                    loadSectionInsertionPoint.X += OneLineDrawingConstants.LoadInsertionPointX;
                    break;
            }
            // The container adjustment runs last, so it adds to whichever type offset was applied.
            InsertionPoint = SetInsertionPointWithOffset(loadSectionInsertionPoint, reference);
        }
        /// <summary>
        /// Offset the insertion point by the device height offset for container
        /// </summary>
	    private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell, OneLineReference reference)
        {
			// Only a reference whose parent is a loop owned by a device that is part of a
			// container with a nonzero HeightOffsetForContainer is moved; every other case returns
			// the point unchanged.
			if (reference != null)
			{
				var parent = reference.Parent as OneLineLoop;
				OneLineDevice device = null;

				if (parent != null)
				{
					device = parent.Parent as OneLineDevice;
				}

				if (device != null && device.OneLineItemContainerData != null && device.OneLineItemContainerData.IsPartOfContainer && device.OneLineItemContainerData.HeightOffsetForContainer != 0)
				{
					// Point is a value type, so this changes only the local copy that is returned;
					// for Y 10 and an offset of 2 the result has Y 12.
					bottmLeftCornerOfCell.Y += device.OneLineItemContainerData.HeightOffsetForContainer;
				}
			}

			return bottmLeftCornerOfCell;
        }
        /// <summary>
        /// Calculate reference text replacement for load and ballasts
        /// </summary>
        public override void FillTextReplacementContext()
        {
            var reference = ObjToDecorate as OneLineReference;
            // {P} gets the same fixed text for every reference type.
            AddTextReplacement("{P}", "888");
            switch (reference.ReferenceType)
            {
                case ReferenceType.ProcessorLinkOut:
                    // Text Up stacks two localized lines separated by a newline, the first looked
                    // up in the report culture.
                    AddTextReplacement("Text Up", string.Format("{0}{1}{2}", VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorLinkDevice, ReportUtilities.ReportCultureInfo), Environment.NewLine, VisualIdManager.GetManager().GetString(I18NStringKey.ConnectToDim0ToShadeCategory, 0)));
                    // Text Bottom puts the parent item's display name above the localized
                    // loop-page preposition, and Text Right is cleared so the block shows nothing
                    // there.
                    AddTextReplacement("Text Bottom", string.Format("{0}{1}{2}", ObjToDecorate.Parent.DisplayName, Environment.NewLine, VisualIdManager.GetManager().GetString(I18NStringKey.LoopPagePreposition, 0)));
                    AddTextReplacement("Text Right", string.Empty);
                    break;
                case ReferenceType.ZonePlusMinus:
                case ReferenceType.ZoneBallastIsolated:
                case ReferenceType.ZoneBallastNonIsolated:
                    // Hidden ballast loads switch the label from a spare-capacity sentence to a
                    // device-link equation that carries the hidden count as its token.
                    if (reference.Parent.HiddenBallastLoadsCount > 0)
                    {
                        var typeOfCurrentDeviceEquation = GetDeviceLinkTypeString(reference, I18NStringKey.DvcLnkEquation, I18NStringKey.DvcLnkEquationDali, I18NStringKey.DvcLnkEquationTSeries, reference.Parent.HiddenBallastLoadsCount);
                        // An FCU parent shows only the device-link equation; any other parent gets
                        // a second line, which is the relay equation for products passing
                        // IsQuantumOrStandAloneOrMyRoomProduct and the dimmer equation otherwise.
                        if (reference.Parent.OneLineItemType == OneLineItemType.FCU)
                        {
                            AddTextReplacement("{Text}", typeOfCurrentDeviceEquation);
                        }
                        else
                        {
                            var equation = ProductTypeExtensionMethods.IsQuantumOrStandAloneOrMyRoomProduct(GulliverConfiguration.Instance.ProductType) ? I18NStringKey.RelayEquation : I18NStringKey.DimmerEquation;
                            AddTextReplacement("{Text}", string.Format("{0}{1}{2}", typeOfCurrentDeviceEquation, Environment.NewLine, VisualIdManager.GetManager().GetString(equation, ReportUtilities.ReportCultureInfo)));
                        }
                    }
                    else
                    {
                        // With no hidden loads the text reports spare capacity, and the spare
                        // count and the device-link type name become the two tokens of
                        // DvcLnkSpareDims.
                        var deviceTypeString = GetDeviceLinkTypeString(reference, I18NStringKey.DvcLnkSpareLpsLn, I18NStringKey.DvcLnkSpareLpsLnDali, I18NStringKey.DvcLnkSpareLpsLnTSeries);
                        var spareDimmerCount = GetSpareLoadCount(reference);
                        AddTextReplacement("{Text}", VisualIdManager.GetManager().GetString(I18NStringKey.DvcLnkSpareDims, ReportUtilities.ReportCultureInfo, spareDimmerCount, deviceTypeString));
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the spare-load figure for the label: a standalone power pack reports its own
        /// BallastCount, a loop inside a TSeriesPanel enclosure reports 32, and anything else
        /// reports the fixed 64 channels; for example a standalone pack with BallastCount 16 yields
        /// 16.
        /// </summary>
        private int GetSpareLoadCount(OneLineReference reference)
        {
            const int standardPowerPackNumberOfChannels = 64;
            int spareLoadCount = standardPowerPackNumberOfChannels;

            if (reference.Parent is IOneLineStandalonePowerPack)
            {
                spareLoadCount = ((IOneLineStandalonePowerPack)reference.Parent).BallastCount;
            }

                //4-Series that links to the device link will have 32 load limit
            else if (reference.Parent is IOneLineLoop && reference.Parent.Parent is IOneLineESN && ((IOneLineESN)reference.Parent.Parent).ESNType == EnclosureDeviceType.TSeriesPanel)
            {
                spareLoadCount = 32;
            }

            return spareLoadCount;
        }

        /// <summary>
        /// Picks which of three localized keys names the device link, then formats it with any
        /// tokens. The ecosystem key is the default; the DALI key is used for a DaliStandalone
        /// power pack or a loop under a DALI enclosure, and the T-series key for a loop under a
        /// TSeriesPanel. A standalone pack of any other type keeps the ecosystem key.
        /// </summary>
        private string GetDeviceLinkTypeString(OneLineReference reference, I18NStringKey ecosystemStringKey, I18NStringKey daliStringKey, I18NStringKey tSeriesStringKey, params object[] tokenReplacementValues)
        {
            var stringKey = ecosystemStringKey;
            
            if (reference.Parent is IOneLineStandalonePowerPack)
            {
					// Standalone power pack
                if (((IOneLineStandalonePowerPack)reference.Parent).OneLineItemType == OneLineItemType.DaliStandalone)  
                {
                    stringKey = daliStringKey;
                }
            }
            else if (reference.Parent is IOneLineLoop && reference.Parent.Parent is IOneLineESN)
            {
                var esnParent = (IOneLineESN)reference.Parent.Parent;
                if (esnParent.ESNType.IsDALIDevice())
                {
                    // The T-series key is reached only when IsDALIDevice is true for the panel
                    // type, because that check encloses this one.
                    if (esnParent.ESNType == EnclosureDeviceType.TSeriesPanel)
                    {
                        stringKey = tSeriesStringKey;
                    }
                    else
                    {
                        stringKey = daliStringKey;
                    }
                }
            }

            return VisualIdManager.GetManager().GetString(stringKey, ReportUtilities.ReportCultureInfo, tokenReplacementValues);
        }
    }
}
