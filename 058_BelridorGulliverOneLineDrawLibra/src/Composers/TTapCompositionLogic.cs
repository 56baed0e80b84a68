/*
 * Draws a link tap as a vertical tap block with one link segment, drawn either powered or
 * unpowered. GetBaseComponentName registers text replacements for the tap label and reference text
 * when the link has a positive number. GetSubComponents registers the link-number replacement and
 * places the link component. Both methods cast the item to TTapDecorator and read its
 * IOneLineTLink, and every replacement is stored on that decorator.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class TTapCompositionLogic : DeviceCompositionLogic
    {
        private const string TTapVertical = "TTapVertical";

        private const string ReferToTTap = "{Refer to TTap details on page #X}";
        /// <summary>
        /// Placeholder replaced with T followed by the link number, so link 3 gives T3.
        /// </summary>
        private const string TTapSymbol = "{T}";
        private const string T = "T";
        private const string UnPoweredQSLink = "UnPoweredQSLink";
        private const string PoweredQSLink = "PoweredQSLink";

        /// <summary>
        /// Coordinates of the Point at which GetSubComponents places the link component.
        /// </summary>
        const double HorizontalFactorForWireLegend = 0.2;
        const double VerticalFactorForWireLegend = 0.1;

        #region Constructors

        public TTapCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {

        }
        #endregion

        #region Abstract/Virtual Method Implementation

        protected override string GetBaseComponentName()
        {
            var tBox = oneLineItem as TTapDecorator;
            var tLink = tBox.GetObjectOfType<IOneLineTLink>();
            // A link number of zero or less leaves both placeholders unreplaced, but the same
            // block name is still returned.
            if (tLink.TLinkNumber > 0)
            {
                tBox.AddTextReplacement(TTapSymbol,T + tLink.TLinkNumber.ToString());
                // The report reference text formatted with 0 and 0 is the text looked for. The
                // same string key formatted with the link's ReferencePageNumber and
                // DeviceCountOnTLink replaces it. The trailing true is passed through to
                // AddTextReplacement.
                tBox.AddTextReplacement(VisualIdManager.GetManager().GetString(I18NStringKey.ReportRefText, ReportUtilities.ReportCultureInfo, 0, 0), VisualIdManager.GetManager().GetString(I18NStringKey.ReportRefText, ReportUtilities.ReportCultureInfo, tLink.ReferencePageNumber, tLink.DeviceCountOnTLink), true);
            }
            return TTapVertical;
        }

        public override System.Collections.ObjectModel.ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {

            var tBlock = oneLineItem as TTapDecorator;
            var tLink = tBlock.GetObjectOfType<IOneLineTLink>();


            var list = new List<ComponentLocation>();
            // Starts as unpowered. Only the first child node can change this.
            string linkPart = UnPoweredQSLink;
            if (tLink.ChildTLinkNodes.Count > 0)
            {
                var node = tLink.ChildTLinkNodes[0] as IOneLineDevice;
                if (node is not null)
                {
                    // Power direction In or AX makes the link powered. Any other direction, a
                    // first child that is not an IOneLineDevice, or no children at all keeps the
                    // unpowered block.
                    if (node.PowerDirectionInLink == PowerFlowDirection.In || node.PowerDirectionInLink == PowerFlowDirection.AX)
                    {
                        linkPart = PoweredQSLink;
                    }

                }
            }
            // The link number is read through the tap link cast to IOneLineDevice, and the
            // trailing true is passed through to AddTextReplacement.
            tBlock.AddTextReplacement("Link ##", ((IOneLineDevice)tLink).Link.LinkNumber, true);
            var loc = AddComponent(model, linkPart, new Point(HorizontalFactorForWireLegend, VerticalFactorForWireLegend));
            list.Add(loc);
            return list.AsReadOnly();
        }
        #endregion




    }
}
