/*
 * Keeps one hover tooltip TextShape for the floor-plan canvas and builds the text it shows for the
 * shape under the mouse. CreateTooltip adds the shape at the current mouse position. UpdateTooltip
 * changes its text, opacity, padding and position. The mouse-move handlers keep it under the
 * cursor, and DeleteTooltipText or the fade-out animation take it away. All of these share the
 * Tooltip field and lastTooltipPosition. HandleCanvasStateChange divides font size, padding and
 * border width by the zoom scale so the tooltip keeps one on-screen size. GetShapeToolTip picks a
 * text builder by the kind of hovered shape: fixture assignments and groups, smart lamps,
 * connections, device enclosures or room outlines.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using GraphicalItemType = Belridor.Gulliver.DomainObjects.GraphicalItemType;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using PointWpf = System.Windows.Point;
using ColorWpf = System.Windows.Media.Color;
using ColorWindows =  System.Drawing.Color;

using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// ShapeToolTipGenerator is handling the logic to generate/update/position/delete the TextShape used to draw the tooltip over the drawing canvas when the mouse is over a model item.
    /// </summary>
    public class ShapeToolTipGenerator : Singleton<ShapeToolTipGenerator>
    {
        /// <summary>
        /// Shape is used to show the tooltip text while hovering over the FloorPlan canvas
        /// </summary>
        protected TextShape Tooltip = null;
        /// <summary>
        /// Canvas point of the mouse when the tooltip was created or last moved by a mouse event.
        /// UpdateTooltip and HandleCanvasStateChange reposition from this point because they
        /// receive no mouse position of their own.
        /// </summary>
        protected PointWpf lastTooltipPosition;

        /// <summary>
        /// Unscaled sizes at a scale level of 1. The scaled fields below hold these values divided
        /// by the current zoom scale.
        /// </summary>
        public const uint TooltipLeftPadding = 4;
        public const uint TooltipTopPadding = 2;
        public const uint TooltipFontSize = 11;
        public const uint TooltipBorderWidth = 1;

        /// <summary>
        /// Non-null only while a fade-out is running, which stops DeleteTooltipWithFadingEffect
        /// from starting a second animation on the same shape.
        /// </summary>
        private ShapeFadeOutAnimation shapeFadeOutAnimation = null;

        // Tooltip settings
        protected double scaledFontSize = (double)TooltipFontSize;
        protected double scaledLeftTextPadding = (double)TooltipLeftPadding;
        protected double scaledTopTextPadding = (double)TooltipTopPadding;
        protected double scaledBorderWidth = (double)TooltipBorderWidth;

        /// <summary>
        /// These properties return the zoom-scaled values while isOnCanvas is true and the raw
        /// constants otherwise, so a tooltip styled for another source gets the fixed 11, 4, 2 and
        /// 1 sizes.
        /// </summary>
        private double ScaledLeftTextPadding { get => isOnCanvas ? scaledLeftTextPadding : (double)TooltipLeftPadding; }
        private double ScaledTopTextPadding { get => isOnCanvas ? scaledTopTextPadding : (double)TooltipTopPadding; }
        private double ScaledBorderWidth { get => isOnCanvas ? scaledBorderWidth : (double)TooltipBorderWidth; }
        private double ScaledFontSize { get => isOnCanvas ? scaledFontSize : (double)TooltipFontSize; }

        /// <summary>
        /// Changed only through UpdateMouseOverSource. SetTooltipProperties clears it for the
        /// length of its own call when styling for another source, and sets it back to true before
        /// it returns.
        /// </summary>
        private bool isOnCanvas = true; // default mouse over canvas

        #region INITIALIZER

        /// <summary>
        /// Fallback fill, used when the application has no IconBrush resource or that resource is
        /// not a SolidColorBrush.
        /// </summary>
        private Color defaultIconBrushColor = ColorWpf.FromRgb(23, 124, 96);

        /// <summary>
        /// Constructor
        /// </summary>
        private ShapeToolTipGenerator()
        {

        }

        #endregion INITIALIZER

        #region PRIVATE METHODS

        /// <summary>
        /// Position tooltip on top of mouse. 
        /// When the text is changed and the x position is no longer where we left the tooltip, use this method to find the new x position that the tooltip should be placed
        /// The y position of the tooltip only has to change when the tooltip goes out of bounds on the top of the screen.
        /// </summary>
        /// <param name="text">The textshape with the new text</param>
        /// <param name="point">The position of the mouse</param>
        private void SetPositionForTextShape(TextShape text, PointWpf point)
        {
            if(text != null)
            {
                PointWpf updatedPoint = new PointWpf();
                // Offsets Y by three font sizes and centres the shape on the mouse in X, then
                // shifts it right by three paddings. Example at scale 1 with the mouse at (100,
                // 200) and a text width of 60: Y = 200 + 11 × 3 = 233 and X = 100 − 30 + 4 × 3 =
                // 82.
                updatedPoint.Y = point.Y + ScaledFontSize * 3;
                // FormattedText.Width depends on the current text and font size, so callers must
                // set both before this runs. That is why UpdateTooltip and HandleCanvasStateChange
                // call it after their other changes.
                updatedPoint.X = point.X - text.FormattedText.Width / 2 + ScaledLeftTextPadding * 3;

                text.Top = updatedPoint.Y;
                text.Left = updatedPoint.X;
            }
        }

        /// <summary>
        /// Create the tooltip shape at the mouse position.
        /// </summary>
        /// <param name="canvas">Canvas that the tooltip is tobe drawn on.</param>
        /// <param name="referenceText">Optional text argument that can be passed that will be included with the msg passed in</param>
        public void CreateTooltip(DrawingCanvas canvas, string referenceText = "")
        {
            // Only one tooltip exists at a time. While one is shown this call does nothing, so
            // callers change its text with UpdateTooltip instead.
            if (Tooltip == null)
            {
                lastTooltipPosition = ServiceLocator.Instance.GetMouseOperationService().GetPosition(canvas);

                // Outside the canvas no shape is made and Tooltip stays null, so UpdateTooltip and
                // the position updates do nothing until a later CreateTooltip succeeds.
                if (canvas.IsPointWithinCanvas(lastTooltipPosition))
                {

                    // Made at (0, 0) and then placed under the stored mouse point once its text
                    // and style are set.
                    Tooltip = new TextShape(referenceText, 0, 0, Colors.White, new Thickness(0), ScaledFontSize);
                    SetTooltipProperties(Tooltip);
                    SetPositionForTextShape(Tooltip, lastTooltipPosition);
                    canvas.AddShape(Tooltip);
                    // Empty text leaves the shape on the canvas but invisible, so it can be filled
                    // in later without being created again.
                    if (string.IsNullOrEmpty(Tooltip.Text))
                    {
                        Tooltip.Opacity = 0;
                    }
                    else
                    {
                        Tooltip.Opacity = 1;
                    }
                    Tooltip.RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// Set the tooltips properties i.e. padding, border thickness, position and text
        /// </summary>
        /// <param name="text">TextShape of the tooltip</param>
        /// <param name="isOverOtherSource">Flag if we are hovering over another source onto the canvas</param>
        public void SetTooltipProperties(TextShape text, bool isOverOtherSource = false)
        {
            // Passing false when over another source makes the Scaled properties return the
            // unscaled constants for the line width and padding set below.
            UpdateMouseOverSource(!isOverOtherSource);

            // Set style properties of the tooltip
            Typeface tooltipTypeFace = new Typeface(new System.Windows.Media.FontFamily("Arial"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal);

            // The null-conditional lookup covers a missing Application.Current, and the fill falls
            // back to defaultIconBrushColor when no usable brush is found.
            SolidColorBrush iconBrushFromResource = System.Windows.Application.Current?.TryFindResource("IconBrush") as SolidColorBrush;
            text.TextTypeFace = tooltipTypeFace;
            text.FillColor = iconBrushFromResource?.Color ?? defaultIconBrushColor;
            text.BorderColor = ColorWpf.FromRgb(147, 147, 149);
            text.LineWidth = ScaledBorderWidth;
            text.CanExistWithoutDomainObject = true;
            text.LayerType = LayerType.Markers;
            text.IsTransparencyAllowed = false;
            text.IsEditable = false;
            text.SupportedFeatureType = SupportedFeatureType.None;

            // Set the padding for the shape
            SetPaddingForTextShape(text);

            // Restores the default so that later lookups use the zoom-scaled values again.
            UpdateMouseOverSource(true);
        }

        private void UpdateMouseOverSource(bool isOverCanvas)
        {
            if(isOnCanvas != isOverCanvas)
            {
                isOnCanvas = isOverCanvas;
            }
        }

        /// <summary>
        /// Set Thickness property (Padding) for the tooltip
        /// </summary>
        /// <param name="text">TextShape of the tooltip</param>
        private void SetPaddingForTextShape(TextShape text)
        {
            // Empty text gets zero padding. Otherwise the same horizontal and vertical padding is
            // used on opposite sides, for example 4 and 2 at scale 1, or 8 and 4 at scale 0.5.
            if (string.IsNullOrEmpty(text.Text))
            {
                text.TextPadding = new Thickness(0);
            }
            else
            {
                text.TextPadding = new Thickness(ScaledLeftTextPadding,
                                                 ScaledTopTextPadding,
                                                 ScaledLeftTextPadding,
                                                 ScaledTopTextPadding);
            }
        }

        #endregion PRIVATE METHODS

        #region PUBLIC METHODS

        /// <summary>
        /// Deletes the tooltip shape that was created with text that was set in CreateTooltip method
        /// </summary>
        public void DeleteTooltipText()
        {
            // With no tooltip this does nothing, so repeated calls do no harm.
            if (Tooltip != null)
            {
                // The shape may no longer be on a canvas. It is still disposed and the field
                // cleared, so the next CreateTooltip builds a new one.
                DrawingCanvas canvas = Tooltip.GetParentDrawingCanvas();
                if(canvas != null)
                {
                    canvas.DeleteShape(Tooltip);
                }

                Tooltip.Dispose();
                Tooltip = null;
            }
        }

        /// <summary>
        /// Removes the tooltip from the canvas slowly by creating a fading effect and ensures that the tooltip is removed from the canvas
        /// </summary>
        /// <param name="fadeOutTime">time in milliseconds to fade out the tooltip</param>
        /// <param name="fadeInterval">time between fading animation steps in milliseconds</param>
        public void DeleteTooltipWithFadingEffect(double fadeOutTime, double fadeInterval)
        {
            // Ignored when there is no tooltip or a fade is already running.
            if (Tooltip != null && shapeFadeOutAnimation == null)
            {
                shapeFadeOutAnimation = ShapeFadeOutAnimationFactory.GetShapeFadeOutAnimationObject(Tooltip, fadeOutTime, fadeInterval);
                // The handler is attached before Execute so the completion event is seen even if
                // the animation ends during Execute.
                shapeFadeOutAnimation.OnAnimationDone += OnShapeFadeOutAnimationDone;
                shapeFadeOutAnimation.Execute();
            }
        }

        /// <summary>
        /// Event Handler for when shape fade out animation is over - so that we can dispose off the "animation" object.
        /// </summary>
        private void OnShapeFadeOutAnimationDone()
        {
            if (shapeFadeOutAnimation != null)
            {
                // Unhooking and clearing the field lets a later call start a new fade.
                shapeFadeOutAnimation.OnAnimationDone -= OnShapeFadeOutAnimationDone;
                shapeFadeOutAnimation = null;
            }
            // The shape is not deleted. Its text is emptied, which sets opacity 0 and zero padding
            // and keeps the same Tooltip instance for reuse.
            UpdateTooltip(string.Empty);
        }

        /// <summary>
        /// Update the text displayed in the tooltip and update its padding accordingly.
        /// </summary>
        /// <param name="text">Text that is to be updated tooltip with</param>
        /// <param name="addString">Add to the existing text, used for adding specific model RFs</param>
        /// <param name="updatePosition">Whether or not the position of the tooltip should be updated</param>
        public void UpdateTooltip(string text, bool addString = false, bool updatePosition = true)
        {
            // Text equal to the current text is skipped entirely, so repeated calls during mouse
            // moves cause no redraw. When addString is set, the whole current text is compared
            // with the piece to be added, not with the joined result.
            if (Tooltip != null && Tooltip.Text != text)
            {
                // Empty text always replaces the current text, even when addString is set, which
                // clears the tooltip.
                if (string.IsNullOrEmpty(text) || !addString)    //text not added, replaced with what is given
                {
                    Tooltip.Text = text;
                }
                else                                                 //text added as a new line
                {
                    // Appends the text on a new line. TrimStart drops the leading newline when the
                    // current text is empty: empty plus "B" gives "B", while "A" plus "B" gives
                    // "A\nB".
                    Tooltip.Text = string.Format("{0}\n{1}", Tooltip.Text, text).TrimStart('\n');
                }

                // Same visibility rule as in CreateTooltip: the shape is hidden while it has no
                // text.
                if (string.IsNullOrEmpty(Tooltip.Text))
                {
                    Tooltip.Opacity = 0;
                }
                else
                {
                    Tooltip.Opacity = 1;
                }

                // Set padding for textshape that works with default background color
                SetPaddingForTextShape(Tooltip);
                // The new text width changes where the centred shape starts, so it is repositioned
                // from the stored mouse point.
                if (updatePosition)
                {
                    // Set position on top of last position
                    SetPositionForTextShape(Tooltip, lastTooltipPosition);
                }
                DrawingCanvas canvas = Tooltip.GetParentDrawingCanvas();

                // Plot in the highest point of default layer - if it is already has a highest order, it will return the same shape.
                if (canvas != null)
                {
                    // Raises the tooltip within its layer so that shapes added after it do not
                    // cover it.
                    canvas.BringShapeToTopInParentLayer(Tooltip);
                }

                Tooltip.RefreshDrawing();
            }

        }

        /// <summary>
        /// Handle zoom level changes and apply it to the tooltip as well.
        /// </summary>
        /// <param name="scaleLevel">The new scale level (between 0 and 1), with 1 being full zoom in or no zoom at all</param>
        public void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas = null)
        {
            // Expects a non-zero scaleLevel. Each base size is divided by it so the on-screen size
            // stays constant: at 0.5 the font is 22, the padding 8 and 4, and the border 2. These
            // fields are set even when no tooltip exists, so one created later starts at the
            // current zoom.
            scaledFontSize = (double)TooltipFontSize / scaleLevel;
            scaledLeftTextPadding = (double)TooltipLeftPadding / scaleLevel;
            scaledTopTextPadding = (double)TooltipTopPadding / scaleLevel;
            scaledBorderWidth = (double)TooltipBorderWidth / scaleLevel;

            if (Tooltip != null)
            {
                // Font size and padding are set before repositioning, because the position uses
                // the new text width and padding.
                Tooltip.FontSize = ScaledFontSize;
                SetPaddingForTextShape(Tooltip);
                Tooltip.LineWidth = ScaledBorderWidth;
                SetPositionForTextShape(Tooltip, lastTooltipPosition);

                Tooltip.RefreshDrawing();
            }

        }

        /// <summary>
        /// Reposition the tooltip position on the mouse
        /// </summary>
        /// <param name="canvas">Canvas on which tooltip needs to be updated</param>
        /// <param name="e">Mouse event argument</param>
        public void UpdateTooltipPositionOnMouseMove(DrawingCanvas canvas, System.Windows.Input.MouseEventArgs e)
        {
            // Stores the point even when it lies outside the canvas, so later text updates and
            // zoom changes reposition from the latest mouse point.
            lastTooltipPosition = e.GetPosition(canvas);
            UpdateToolTipPosition(canvas, lastTooltipPosition);
        }

        /// <summary>
        /// Unlike the mouse-move handler, this leaves lastTooltipPosition unchanged, so the next
        /// UpdateTooltip or zoom change moves the shape back to the stored point.
        /// </summary>
        public void UpdateToolTipPosition(DrawingCanvas canvas, Point position)
        {
            // Points outside the canvas leave the tooltip where it was.
            if (Tooltip != null && canvas.IsPointWithinCanvas(position))
            {
                SetPositionForTextShape(Tooltip, position);
                Tooltip.RefreshDrawing();
            }
        }
        #endregion PUBLIC METHODS

        #region ICON MOUSE HOVER TOOLTIPS

        /// <summary>
        /// Generate tool tip based on what type of load owner the mouse is hovering over
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public string GetShapeToolTip(IDrawableShape shape)
        {
            // Returns an empty string when no case below matches.
            string toolTip = string.Empty;
            if (shape.ParentGraphicalItem != null)
            {
                // Fixture assignments and fixture groups return here and never reach the
                // smart-lamp test, even when the group is a smart lamp.
                if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment
                    || shape.ParentGraphicalItem.GraphicalItemType == Belridor.Gulliver.DomainObjects.GraphicalItemType.FixtureGroup)
                {
                    toolTip = GetToolTipForFixtureAssignment(shape as CompositeShape);
                    return toolTip;
                }
            }

            if (shape.ParentGraphicalItem.IsSmartLamp())
            {
                toolTip = GetToolTipForSmartLamp(shape as CompositeShape);
            }
            else if (shape is ConnectionShape)
            {
                toolTip = GetToolTipFromConnection(((ConnectionShape)shape).GetOwnerConnection());
            }
            else if ((shape.SupportedFeatureType & SupportedFeatureType.DeviceContainer) == SupportedFeatureType.DeviceContainer
            && shape.ParentGraphicalItem != null)
            {
                Enclosure enclosure = ((IGraphicalDomainObject)shape.ParentGraphicalItem).GetAssociatedDomainObject() as Enclosure;
                if (enclosure != null)
                {
                    toolTip = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ena_Mouse_Over_Tooltip_Device_Count, enclosure.GetEnclosureDevices().Count());
                    // An enclosure with devices adds the hint to double-click to edit, naming the
                    // drawing window. An empty one adds the no-devices hint instead.
                    if (enclosure.GetEnclosureDevices().Any())
                    {
                        toolTip = string.Format("{0}\n{1}", toolTip, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Plt_Mouse_Over_Tooltip_Double_Click_To_Edit, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.POC_Drawing_Window_Name)));
                    }
                    else
                    {
                        toolTip = string.Format("{0}\n{1}", toolTip, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ena_Mouse_Over_Tooltip_Double_Click_No_Devices));
                    }
                }
            }
            else if (shape.LayerType == LayerType.RoomOutline
                && shape is Rectangle)
            {
                // Room outlines are Rectangles whose parent is the AreaShape. The text reports how
                // many RFIs the room's domain object holds.
                AreaShape areaShape = ((Rectangle)shape).Parent as AreaShape;
                if (areaShape != null && areaShape.ParentGraphicalItem != null)
                {
                    toolTip = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GraphicalRoom_Mouseover_ToolTip, ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedDomainObject.GetAssociatedRFIs().Count);
                }
            }

            return toolTip;
        }

        /// <summary>
        /// Generate tooltip for a connection / link
        /// </summary>
        /// <param name="connection">Connection to be checked for tooltip</param>
        /// <returns>The formatted text to be displayed in the tooltip</returns>
        private string GetToolTipFromConnection(IConnection connection)
        {
            string toolTip = string.Empty;
            // The link branch covers linked connections. The else branch handles unlinked sensor
            // inputs and PoE ports.
            Link link = DomainObjectUtilities.GetLinkFromConnection(connection);

            if (link != null)
            {
                DomainDeviceBase ownerDevice = link.ConnectionOwner as DomainDeviceBase;
                PowerSupplyOutput psOutputConnection = connection as PowerSupplyOutput;
                // A power-supply output owned by an enclosure device is shown as "DeviceName -
                // Output n" whatever its link type.
                if (psOutputConnection != null && psOutputConnection.ConnectionOwner is EnclosureDevice)
                {
                    toolTip = string.Format("{0} - Output {1}", ((EnclosureDevice)psOutputConnection.ConnectionOwner).DisplayName, psOutputConnection.OutputNumber);
                }
                else if (link.LinkInfo.LinkType.IsOwnerLess())
                {
                    // Ownerless link types show only the link name.
                    toolTip = string.Format("{0}", link.Name);

                }
                else if (ownerDevice != null)
                {
                    if (link.LinkInfo.LinkType.IsMyRoomLink())
                    {
                        toolTip = string.Format("{0} - {1}", ownerDevice.DisplayName, link.GetLinkNumber());
                    }
                    else if (ownerDevice.BelridorParent.ObjectType == ObjectType.ControlStation && ((ControlStation)ownerDevice.BelridorParent).GetControlStationDevices().Count > 1
                        || ownerDevice.BelridorParent.ObjectType == ObjectType.Enclosure && ((Enclosure)ownerDevice.BelridorParent).GetEnclosureDevices().Count > 1)
                    {
                        toolTip = string.Format("{0} - {1} - {2}", ownerDevice.BelridorParent.Name, ownerDevice.Name, link.GetLinkNumber());
                    }
                    else
                    {
                        toolTip = string.Format("{0} - {1}", ownerDevice.BelridorParent.Name, link.GetLinkNumber());
                    }
                }
            }
            else
            {
                // A wired sensor input on a device, or on an owner with no graphical object,
                // returns "Parent - Input n" at once.
                if (connection.ConnectionOwner.GetAssignedGraphicalObject() == null || connection.ConnectionOwner.GetAssignedGraphicalObject().GraphicalItemType.IsDevice())
                {
                    if (connection is SensorConnection)
                    {
                        if (connection.ConnectionTypes.Any(connType => connType.IsWiredInputConnection()))
                        {
                            uint sensorConnectionNumber = GetConnectionNumberForSensorConnection((SensorConnection)connection);
                            toolTip = string.Format("{0} - Input {1}",
                                ((ProjectDomainObjectBase)connection.ConnectionOwner).BelridorParent.Name,
                                sensorConnectionNumber);
                            return toolTip;
                        }
                    }
                }

                // Any connection that has a PowerOverEthernet type must be a PoEPort, or the cast
                // below throws. The name comes from the port's grandparent.
                if (connection.ConnectionTypes.Any(connType => connType == ConnectionType.PowerOverEthernet))
                {
                    //this is the case of a poe port connection
                    PoEPort poePortConnection = (PoEPort)connection;
                    toolTip = string.Format("{0} - {1}", poePortConnection.BelridorParent.BelridorParent.Name, poePortConnection.DisplayName);
                }
            }
            return toolTip;
        }

        /// <summary>
        /// Gets the sensor connection number shown in the tool tip based on device/group
        ///
        /// Checks below scenarios
        /// 1. If Device is ESN, get Sensor connection number from group
        /// 2. Else, default will be to get the ESN
        /// </summary>
        /// <param name="sensorConnection">sensorConnection to find number for</param>
        private uint GetConnectionNumberForSensorConnection(SensorConnection sensorConnection)
        {
            uint sensorConnectionNumber = sensorConnection.SensorConnectionDetailInfo.SensorConnectionNumber;
            // For an enclosure device whose type IsESNDevice, the group number replaces the
            // connection number.
            if (((ProjectDomainObjectBase)sensorConnection).BelridorParent is EnclosureDevice && ((EnclosureDevice)((ProjectDomainObjectBase)sensorConnection).BelridorParent).EnclosureDeviceType.IsESNDevice())
            {
                sensorConnectionNumber = sensorConnection.SensorConnectionDetailInfo.GroupNumber;
            }

            return sensorConnectionNumber;
        }

        /// <summary>
        /// Create tooltip for DLM and NLIghts fixture assignment assigned to a link
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        internal string GetToolTipForFixtureAssignment(IDrawableShape shape)
        {
            string toolTip = string.Empty;
            // Link counts are shown only while the fixtures layer is in its Normal state.
            var layerInfo = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.Fixtures);

            Link assignedLink = shape.ParentGraphicalItem.GetFirstAssignedBallastLink();
            // The first value is the number of distinct controller devices among the zonables on
            // the link. For example, four zonables on two controllers give 2. It is shown against
            // the link's ballast limit.
            if (layerInfo.LayerState == LayerState.On && assignedLink != null && assignedLink.IsGraphicalLinkColorAssociationRequired())
            {
                // Tool tip will be created only if ballast is complaint
                toolTip = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Mouseover_FixtureAssignmentToolTip, assignedLink.GetAssignedZonablesOnLink()
                    .GroupBy(zonable => zonable.GetControllerDevice()).Count(), GetMaximumNumberOfBallasts(assignedLink));
            }
            else if(shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                // Otherwise a plain fixture assignment shows its load number. A fixture group that
                // misses the first branch gets an empty string.
                toolTip = ((GraphicalFixtureAssignment)shape.ParentGraphicalItem).LoadNumber;
                if (shape.ParentGraphicalItem.IsClearConnectTypeXDevice())
                {
                    // For a ClearConnect Type X device, the first ballast link assigned to the
                    // domain object replaces the load number with the device-count text.
                    assignedLink = ((GraphicalFixtureAssignment)shape.ParentGraphicalItem).AssociatedDomainObject.GetLinksAssignedTo().FirstOrDefault(ln => ln.LinkInfo.LinkType == LinkType.BallastLink);
                    if (assignedLink != null)
                    {
                        toolTip = GetTooltipStringFromPegasusLink(assignedLink);
                    }
                }
            }

            return toolTip;
        }

        /// <summary>
        /// Create tooltip for fixture groups representing smart lamps
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        internal string GetToolTipForSmartLamp(IDrawableShape shape)
        {

            string toolTip = string.Empty;
            var layerInfo = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.SmartLampControl);

            Link assignedLink = shape.ParentGraphicalItem.GetAssignedClearConnectXLink();
            // Counts are shown only when the smart-lamp layer is Normal and the ClearConnect X
            // link needs colour association. Otherwise the lamp's domain object name is used.
            if (layerInfo.LayerState == LayerState.On && assignedLink != null && assignedLink.IsGraphicalLinkColorAssociationRequired())
            {
                toolTip = GetTooltipStringFromPegasusLink(assignedLink);
            }
            else
            {
                toolTip = ((GraphicalSmartLamp)shape.ParentGraphicalItem).AssociatedDomainObject.Name;
            }

            return toolTip;

        }

        /// <summary>
        /// Create a string with fomatted tooltip from a Pegasus menu/power supply/prombox link info
        /// </summary>
        /// <param name="link">The link for which the fomratted tool tip to be returned</param>
        /// <returns>Formatted link tool tip</returns>
        private string GetTooltipStringFromPegasusLink(Link link)
        {
            // Formats the direct device count on the link against its maximum number of link
            // nodes, using the same string key as fixture assignments.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Mouseover_FixtureAssignmentToolTip, link.GetDirectAssignedDevices(false).Count(), link.GetMaximumNumberOfLinkNodes());
        }

        private uint GetMaximumNumberOfBallasts(Link link)
        {
            // Uses the ballasts-per-loop limit from the owner device's model. It falls back to the
            // link's node limit when the link has no owner node or the model reports 0: a model
            // limit of 0 with a node limit of 64 gives 64.
            uint maximumRepetarBallasts = 0;
            LinkNode lockatoNode = link.GetOwnerLinkNode();
            if(lockatoNode != null)
            {
                maximumRepetarBallasts = (uint)((DomainDeviceBase)lockatoNode.BelridorParent).ModelInfo.GetMaximumNumberOfBallastsOnEachLoop();
            }

            if(maximumRepetarBallasts == 0)
            {
                maximumRepetarBallasts = link.GetMaximumNumberOfLinkNodes();
            }

            return maximumRepetarBallasts;
        }

        #endregion ICON MOUSE HOVER TOOLTIPS

        protected override void OnCleanUp()
        {
            // Runs the base cleanup first, then disposes any tooltip and clears the field so a
            // later CreateTooltip starts fresh.
            base.OnCleanUp();

            if (Tooltip != null)
            {
                Tooltip.Dispose();
                Tooltip = null;
            }
        }

    }
}
