/*
 * Turns riser annotation data into WPF elements and supplies the arrow blocks that are drawn at
 * connection-line ends. GetAnnotationUIElement chooses by annotation type. Connection annotations
 * become a catalog block whose "{Link Text}" placeholder is filled in. Typical annotations become
 * a horizontal panel holding a drawn area label shape followed by a text block. Connection-line
 * arrows are chosen in three steps: first a block name from the connection type and side, then a
 * scale factor read from the shared RiserRenderer singleton, then placeholder text. One shared
 * IDxfDraw instance does all the block and page drawing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Singleton class which provides the UI element to be rendered on to canvas
    /// based on the type of the annotation to be drawn.
    /// This also converts the wpf color to .net drawing color for the dxf usage.
    /// </summary>
    public class RiserAnnotationVisualProvider : Singleton<RiserAnnotationVisualProvider>
    {
        private const string catalogKeySource = "ControlIntentSource";
        private const string qsLink_LeftText = "qslink_lefttext";
        private const string qsLink_RightText = "qslink_righttext";
        private const string panelLink_LeftText = "panellink_lefttext";
        private const string panelLink_RightText = "panellink_righttext";
        private const string ethernetlink_Righttext = "ethernetlink_righttext";
        private const string ethernetLink_LeftText = "ethernetlink_lefttext";
        /// <summary>
        /// Shared drawing service taken from the factory when the singleton is built; every method
        /// here that draws goes through it.
        /// </summary>
        private IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();

        private RiserAnnotationVisualProvider()
        {
        }

        public static double EthernetLinkArrowOffsetY => 9.600000000000001;

        /// <summary>
        /// Gets the UI element to be rendered on to canvas based on the type of the annotation
        /// to be drawn.
        /// </summary>
        /// <param name="annotationData">Annotation information</param>
        /// <param name="scaleFactor">Scale factor of Riser</param>
        /// <returns>UI element</returns>
        public FrameworkElement GetAnnotationUIElement(RiserAnnotationData annotationData, ScaleFactor scaleFactor = null)
        {
            // A null annotation, or an annotation type other than Connection or Typical, falls
            // through and yields null.
            if (annotationData != null)
            {
                switch (annotationData.AnnotationType)
                {
                    case AnnotationType.Connection:
                        return GetConnectedItemAnnotationUIElement(annotationData, scaleFactor);
                    case AnnotationType.Typical:
                        return GetTypicalAreaAnnotationVisual(annotationData, scaleFactor);
                }
            }

            return null;
        }

        public System.Windows.UIElement GetConnectionLineAnnotation(ConnectionType connectionType, ConnectionPosition position)
        {
            // When the type and side have no arrow block, the name is empty and the method returns
            // null, so callers must handle a missing arrow.
            var arrowBlock = GetLinkArrowBlockName(connectionType, position);
            var annotationScaleFactor = GetConnectionLineAnnotationScaleFactor(connectionType, position);
            if (!string.IsNullOrEmpty(arrowBlock))
            {
                return dxfDraw.GetCanvasFromBlock(catalogKeySource, arrowBlock, GetTextReplacementForConnectionLine(connectionType), annotationScaleFactor, 96, null);
            }

            return null;
        }

        /// <summary>
        /// Gets the scaling factor for annotation.
        /// For network type connection, only annotation in right uses annotation scaling factor.
        /// Other position use grid scaling factor.
        /// </summary>
        public ScaleFactor GetConnectionLineAnnotationScaleFactor(ConnectionType connectionType, ConnectionPosition position)
        {
            // Only a network connection on the right side uses the network item scale; a network
            // connection on the left and every link connection use the grid scale.
            var isNetworkTypeConnection = connectionType is NetworkConnectionType && position == ConnectionPosition.Right;
            return isNetworkTypeConnection ? Singleton<RiserRenderer>.Instance.RiserNetworkItemScaleFactor : Singleton<RiserRenderer>.Instance.RiserGridScaleFactor;
        }

        /// <summary>
        /// Gets the dynamic text replacement for Connectionline annotation.
        /// </summary>
        public List<OneLineTextReplacementPlaceHolder> GetTextReplacementForConnectionLine(ConnectionType connectionType)
        {
            var placeHolders = new List<OneLineTextReplacementPlaceHolder>();
            // A link connection gets an empty list, so its arrow block keeps its own text.
            if (connectionType is NetworkConnectionType)
            {
                // Only the cellular network type gets localized text. Every other network type has
                // "{Text}" replaced with an empty string.
                if (connectionType == NetworkConnectionType.CellularNetwork)
                {
                    placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, "{Text}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GO_REPORT_QR_ANNOTATION_CELLULAR_NETWORK)));
                }
                else
                {
                    placeHolders.Add(new OneLineTextReplacementPlaceHolder(0, "{Text}", string.Empty));
                }
            }
            
            return placeHolders;
        }

        private Panel GetTypicalAreaAnnotationVisual(RiserAnnotationData annotationData, ScaleFactor scaleFactor)
        {
            // The base margin of 3 on each side is scaled along with the riser when a scale factor
            // is given.
            var margin = new Thickness(3);
            if (scaleFactor != null)
            {
                margin = RiserUtility.GetScaledMargin(margin, scaleFactor);
            }

            Panel aggreatedAnnotationPanel = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                Margin = margin
            };

            IDxfPageModel pageModel = dxfDraw.CreatePageModel();
            // Centring at half the label bounds keeps the whole shape inside its own bounds, so
            // the content-bounds crop below fits it.
            var centerPoint = new Point(PageProperties.AreaTemplateLabelShapeBounds.Width / 2, PageProperties.AreaTemplateLabelShapeBounds.Height / 2);
            dxfDraw.DrawAreaTemplateLabelShape(
                pageModel,
                centerPoint,
                Belridor.Gulliver.DomainObjects.ControlCustomImageType.Area,
                PageProperties.AreaTemplateLabelShapeBounds,
                annotationData.ResourceName,
                annotationData.Color.Value.ToString(),
                PageProperties.DefaultBoldFont,
                PageProperties.AreaTemplateLabelHeight,
                scaleFactor);

            // The canvas is cut to the bounds of what was actually drawn rather than the full
            // page, so the panel only takes the shape's size.
            Bounds bounds = dxfDraw.GetBoundsOfContentsOfPage(pageModel);
            var annotationElement = dxfDraw.GetCanvasFromDxfModel(pageModel, 96, bounds);
            if (annotationElement != null)
            {
                aggreatedAnnotationPanel.Children.Add(annotationElement);
            }

            // TextBlock Rendered to Show Typical Area Name
            aggreatedAnnotationPanel.Children.Add(GetAnnotationText(annotationData, Colors.Black));
            return aggreatedAnnotationPanel;
        }

        private FrameworkElement GetConnectedItemAnnotationUIElement(RiserAnnotationData annotationData, ScaleFactor scaleFactor)
        {
            FrameworkElement annotationElement = null;
            // An empty resource name returns null with no element. This happens, for example, for
            // link types that have no wire-type block mapping.
            if (!string.IsNullOrEmpty(annotationData.ResourceName))
            {
                // The catalog block must contain the "{Link Text}" placeholder for the display
                // text to show up.
                IList<OneLineTextReplacementPlaceHolder> placements = new List<OneLineTextReplacementPlaceHolder>() { new OneLineTextReplacementPlaceHolder(0, "{Link Text}", annotationData.DisplayText) };
                annotationElement = dxfDraw.GetCanvasFromBlock(catalogKeySource, annotationData.ResourceName, placements, scaleFactor, 96, new DxfLayerInfo(annotationData.LayerName));
                annotationElement.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                annotationElement.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // The same scaled margin of 3 used for typical labels, applied after alignment so
                // the block sits at the top-left of its slot.
                var margin = new Thickness(3);
                if (scaleFactor != null)
                {
                    margin = RiserUtility.GetScaledMargin(margin, scaleFactor);
                }

                annotationElement.Margin = margin;
            }

            return annotationElement;
        }

        /// <summary>
        /// Copies alpha, red, green and blue unchanged (for example 255,0,128,0 stays 255,0,128,0).
        /// A null input gives a null output.
        /// </summary>
        public System.Nullable<System.Drawing.Color> GetConvertedColor(System.Nullable<System.Windows.Media.Color> sourceColor)
        {
            System.Nullable<System.Drawing.Color> convertedColor = null;
            if (sourceColor.HasValue)
            {
                convertedColor = System.Drawing.Color.FromArgb(sourceColor.Value.A, sourceColor.Value.R, sourceColor.Value.G, sourceColor.Value.B);
            }

            return convertedColor;
        }

        private TextBlock GetAnnotationText(RiserAnnotationData annotationData, System.Nullable<System.Windows.Media.Color> textColor = null)
        {
            TextBlock annotationText = null;
            annotationText = new TextBlock()
            {
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            };
            annotationText.Text = annotationData.DisplayText;
            // Only a left gap of 3, which separates the text from the shape placed before it in
            // the horizontal panel.
            annotationText.Margin = new Thickness(3, 0, 0, 0);
            // Colour priority: an explicit text colour first, then the annotation colour, and
            // otherwise the TextBlock's default foreground.
            if (textColor != null)
            {
                annotationText.Foreground = new SolidColorBrush(textColor.Value);
            }
            else if (annotationData.Color.HasValue)
            {
                annotationText.Foreground = new SolidColorBrush(annotationData.Color.Value);
            }

            // Font family, size and weight are set only together, and only when a font
            // configuration exists. Otherwise the WPF defaults stay.
            if (annotationData.FontConfiguration != null)
            {
                annotationText.FontFamily = annotationData.FontConfiguration.FontFamily;
                annotationText.FontSize = annotationData.FontConfiguration.FontSize;
                annotationText.FontWeight = annotationData.FontConfiguration.FontWeight;
            }

            return annotationText;
        }

        /// <summary>
        /// Gets the name of the .dxl file to be used for rendering LinkArrow for ThreeWay riser
        /// </summary>
        /// <param name="connectionType">connection type</param>
        /// <param name="position">connection Position Point which can be left or right in ThreeWay riser</param>
        /// <returns>name of the .dxl file</returns>
        public string GetLinkArrowBlockName(ConnectionType connectionType, ConnectionPosition position)
        {
            // QuantumLongHaul shares the QS link arrow blocks. Any other link type leaves the
            // switch and ends with an empty name.
            if (connectionType is LinkConnection)
            {
                LinkType linkType = (connectionType as LinkConnection).LinkType;
                switch (linkType)
                {
                    case LinkType.QuantumLongHaul:
                    case LinkType.QSLink:
                        return position == ConnectionPosition.Left ? qsLink_LeftText : qsLink_RightText;
                    case LinkType.PowerPanel:
                        return position == ConnectionPosition.Left ? panelLink_LeftText : panelLink_RightText;
                }
            }
            else if (connectionType is NetworkConnectionType)
            {
                // All network connection types use the ethernet arrow blocks, whatever the network
                // type.
                return position == ConnectionPosition.Left ? ethernetLink_LeftText : ethernetlink_Righttext;
            }
            return string.Empty;
        }
    }
}
