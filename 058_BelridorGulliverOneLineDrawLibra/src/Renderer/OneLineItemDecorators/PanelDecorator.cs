/*
 * Adapts a one-line panel item for drawing in three steps. The constructor fixes a horizontal
 * offset from the panel's kind and size. FillTextReplacementContext maps placeholder tokens such
 * as {Text}, {inpv1}, {Feed}, DMXref, SWLref and {xx} to localized strings built from the wrapped
 * device's properties. FillInsertionPointOfOneLineItem turns a cell's bottom-left corner into the
 * shape's insertion point. Both methods read the same wrapped item through GetObjectOfType and
 * store their results on the base decorator through AddTextReplacement, InsertionPoint and
 * PageNumber.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// This decorator is used for rendering power panel in "One line" diagram
    /// </summary>
    public class PanelDecorator : PhysicalPositionAwareDecorator
    {
        private readonly double verticalOffsetFromInsertionPoint;
        private readonly double horizontalOffsetFromInsertionPoint;

        public PanelDecorator( IOneLineItem objToDecorate,PageSizeType pageSizeType)
            : base(objToDecorate, pageSizeType)
        {
            // The vertical offset is always zero for every panel kind; only the horizontal offset
            // varies.
            verticalOffsetFromInsertionPoint = 0;

            // The as-cast yields null for items that are not IOneLinePanel; the is-checks below
            // then fail and the last branch applies.
            var panel = objToDecorate as IOneLinePanel;
            // An XLarge GP panel gets -0.2. A StandardAndAbove GP panel or a W7_A generic panel
            // gets -0.43. Every other case gets -0.605, including Mini and Large GP panels and any
            // non-panel item.
            if (panel is OneLineGPPanel
                   && panel.PanelSize == PowerPanelSize.XLarge)
                horizontalOffsetFromInsertionPoint = -0.2;
            else if ((panel is OneLineGPPanel && panel.PanelSize == PowerPanelSize.StandardAndAbove) ||
                (panel is OneLineGenericPanel && panel.PanelType == PanelType.W7_A))
                horizontalOffsetFromInsertionPoint = -0.43;
            else
                horizontalOffsetFromInsertionPoint = -0.605;
        }

        public override double VerticalOffsetFromInsertionPoint
        {
            get { return verticalOffsetFromInsertionPoint; }
        }
        public override double HorizontalOffsetFromInsertionPoint
        {
            get { return horizontalOffsetFromInsertionPoint; }
        }


        /// <summary>
        /// Fills Text replacement dictionary to support dynamic data to visio file in "One Line" BOQ
        /// </summary>
        public override void FillTextReplacementContext()
        {

            // Item types not listed in this switch add no {Text} replacement, but they still get
            // the voltage and feeder text after it.
            var panel = this.GetObjectOfType<IOneLineDevice>();
            switch (panel.OneLineItemType)
            {
                case OneLineItemType.GPPanel:
                case OneLineItemType.XPPanel:
                case OneLineItemType.LPPanel:
                case OneLineItemType.GenericPanel:
                    // The model number, the "area - name" pair and the description are passed in
                    // this order to GenerateOneLineDescription, whose result fills {Text}.
                    var oneLinePanelInfo = new List<OneLineItemDescriptionParameter>()
                    {
                        new(panel.ModelNumber),
                        new($"{panel.AreaName} - {panel.DisplayName}"),
                        new(panel.Description),
                    };
                    AddTextReplacement("{Text}", GenerateOneLineDescription(oneLinePanelInfo));
                    break;
                case OneLineItemType.QSDinRailPanel:
                    var qsDiRailPanelInfo = new List<OneLineItemDescriptionParameter>()
                    {
                        new(panel.ModelNumber),
                        new($"{panel.AreaName} - {panel.DisplayName}"),
                        new(panel.Description),
                    };
                    // When OneLineRootAreaParent already records the DIN rail panel's parent, a
                    // localized sealed-enclosure label is appended as a fourth description
                    // parameter.
                    if (OneLineRootAreaParent.IsPanelAlreadyAdded((panel as OneLineQSDinRailPanel).ParentId))
                        qsDiRailPanelInfo.Add(new(VisualIdManager.GetManager().GetString(I18NStringKey.Reports_Label_SealedEnclosure, ReportUtilities.ReportCultureInfo)));

                    AddTextReplacement("{Text}", GenerateOneLineDescription(qsDiRailPanelInfo));
                    // The DMX and switch-leg tokens are filled only when the item also implements
                    // IOneLineQSPanel; otherwise no replacement is added for them.
                    var qsPanel = this.GetObjectOfType<IOneLineQSPanel>();
                    if (qsPanel != null)
                    {
                        AddTextReplacement("DMXref", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Report_Legend_DMX,
                            ReportUtilities.ReportCultureInfo));
                        // When IsQuantumResiProduct holds for the configured product type, SWLref
                        // becomes two localized strings joined by a space, with an empty format
                        // argument. Other products format the label with the panel's switch-leg
                        // count instead.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                        {
                            AddTextReplacement("SWLref", VisualIdManager.GetManager().GetString(I18NStringKey.LocallyDefined_4cb0, ReportUtilities.ReportCultureInfo, string.Empty) + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Reports_HeaderSwLegRequired, ReportUtilities.ReportCultureInfo));
                        }
                        else
                        {
                            AddTextReplacement("SWLref", VisualIdManager.GetManager().GetString(I18NStringKey.LabelControllerSwLegRequired, ReportUtilities.ReportCultureInfo, qsPanel.SwitchLegsCount.ToString()));
                        }
                        // {xx} receives the raw switch-leg count in both product cases, for
                        // example "4" for four legs.
                        AddTextReplacement("{xx}", qsPanel.SwitchLegsCount.ToString());
                    }
                    break;
            }
            // These two tokens are added for every item type. The feeder text is the localized
            // feeder header with two asterisks appended.
            AddTextReplacement("{inpv1}", panel.Voltage);
            AddTextReplacement("{Feed}", $"{VisualIdManager.GetManager().GetString(I18NStringKey.Reports_TabHeader_Feeder,ReportUtilities.ReportCultureInfo)}**");

        }
        /// <summary>
        /// Call to calculate insertion point for device against provided bottom corner side of cell
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">Bottom left side corner point of cell once its rendered in visio</param>
        /// <param name="pageNumber">Page number is provided to designate shapes on specific page number</param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell,int pageNumber)
        {

            var panel = this.GetObjectOfType<IOneLineDevice>();
            // The calculation works on a new Point, so the caller's corner value is not changed.
            var calculatedInsertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            // A D-size page takes precedence over every panel type. There, X moves right by
            // DeviceInsertionPoint.X and Y moves down by DeviceInsertionPoint.Y, whereas all other
            // branches add both offsets. For example, a corner at (10, 5) with an offset of (1, 2)
            // gives (11, 3) on a D page but (11, 7) in an adding branch.
            if (base.PageSizeType == PageSizeType.D)
            {
                calculatedInsertionPoint.X = (calculatedInsertionPoint.X + OneLineDrawingConstants.DeviceInsertionPoint.X);
                calculatedInsertionPoint.Y = (calculatedInsertionPoint.Y - OneLineDrawingConstants.DeviceInsertionPoint.Y);
            }
            else if (panel.OneLineItemType == OneLineItemType.LPPanel)
            {
                calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.LPPanelInsertionPoint.X;
                calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.LPPanelInsertionPoint.Y;
            }
            else if (panel.OneLineItemType == OneLineItemType.GenericPanel)
            {
                // Generic panels with a type other than W5_SA, W5_SA100 or W7_A get no offset and
                // sit on the cell corner itself.
                switch ((panel as IOneLinePanel).PanelType)
                {
                    case PanelType.W5_SA:
                    case PanelType.W5_SA100:
                        calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.GenericPanelInsertionPoint.X;
                        calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.GenericPanelInsertionPoint.Y;
                        break;
                    case PanelType.W7_A:
                        calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.GenericGPPanelInsertionPoint.X;
                        calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.GenericGPPanelInsertionPoint.Y;
                        break;
                }
            }
            else if (panel.OneLineItemType == OneLineItemType.GPPanel)
            {
                // A GP panel whose size matches none of these four cases likewise keeps the
                // unshifted corner.
                switch ((panel as IOneLinePanel).PanelSize)
                {
                    case PowerPanelSize.Mini:
                        calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.GPMiniPanelInsertionPoint.X;
                        calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.GPMiniPanelInsertionPoint.Y;
                        break;
                    case PowerPanelSize.StandardAndAbove:
                        calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.GPStandardPanelInsertionPoint.X;
                        calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.GPStandardPanelInsertionPoint.Y;
                        break;
                    case PowerPanelSize.Large:
                        calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.GPLargePanelInsertionPoint.X;
                        calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.GPLargePanelInsertionPoint.Y;
                        break;
                    case PowerPanelSize.XLarge:
                        calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.GPXLargePanelInsertionPoint.X;
                        calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.GPXLargePanelInsertionPoint.Y;
                        break;
                }
            }
            else if (panel.OneLineItemType == OneLineItemType.XPPanel)
            {
                calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.XPPanelInsertionPoint.X;
                calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.XPPanelInsertionPoint.Y;
            }
            else if (panel.OneLineItemType == OneLineItemType.QSDinRailPanel)
            {
                // DIN rail panels reuse the XP panel offset.
                calculatedInsertionPoint.X = calculatedInsertionPoint.X + OneLineDrawingConstants.XPPanelInsertionPoint.X;
                calculatedInsertionPoint.Y = calculatedInsertionPoint.Y + OneLineDrawingConstants.XPPanelInsertionPoint.Y;
            }

            // Any item type with no branch above is placed at the unchanged corner on non-D pages.
            this.InsertionPoint = calculatedInsertionPoint;
            this.PageNumber = pageNumber;
        }

    }
}
