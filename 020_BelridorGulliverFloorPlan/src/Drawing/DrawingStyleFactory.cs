/*
 * Builds the WPF transforms that animate floor-plan shapes, and the line styles used to draw
 * connections, snapping lines and reference-text lines. Scale effects pair a ScaleTransform about
 * the origin with a TranslateTransform that moves the shape's centre back, so the shape seems to
 * scale in place. GetShapeScaleAnimation builds that pair, the move update rewrites an existing
 * pair in place for new bounds, and the grow-to-original method builds a fresh pair that animates
 * back to scale 1 and zero offset. Connection styling first picks a LineConfig by connection kind
 * in GetConnectionConfiguration, then copies its colour, width and dashes into a new LineData. All
 * configuration is read from the single FloorPlanShapeConfigurationManager instance.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.FloorPlan.Drawing;

/// <summary>
/// Keep the style of generating the selection around each shape.
/// </summary>
public static class DrawingStyleFactory
{
    /// <summary>
    /// The duration for the transform animation.
    /// </summary>
    private static readonly Duration animationDuration = new Duration(TimeSpan.FromMilliseconds(100));

    /// <summary>
    /// Will represent selecting a shape.
    /// </summary>
    private const double shrinkScaleValue = 0.8;

    /// <summary>
    /// Will represent selecting a shape.
    /// </summary>
    private const double originalScaleValue = 1.0;

    /// <summary>
    /// Will represent selecting a shape.
    /// </summary>
    private const double growScaleValue = 1.2;

    /// <summary>
    /// Will represent shade shape.
    /// </summary>
    private const double shadeShrinkScaleValue = 0.5;


    /// <summary>
    /// Gets the shape shrink animation.
    /// </summary>
    /// <param name="shapeBounds">The shape bounds.</param>
    /// <returns></returns>
    public static Transform GetShapeShrinkAnimation(RectangleData shapeBounds)
    {
        // Animates both axes from 1.0 to 0.8 over the shared 100 ms. The start value is always
        // 1.0, the base value of the new ScaleTransform, whatever scale the shape shows at the
        // time.
        return GetShapeScaleAnimation(shapeBounds, originalScaleValue, originalScaleValue, shrinkScaleValue, shrinkScaleValue);
    }

    /// <summary>
    /// Gets the shape grow animation.
    /// </summary>
    /// <param name="shapeBounds">The shape bounds.</param>
    /// <returns></returns>
    public static Transform GetShapeGrowAnimation(RectangleData shapeBounds)
    {
        // Same pattern as the shrink, but ending at 1.2. For bounds centred at (150,100) the
        // offset ends at (150−180, 100−120) = (−30,−20), which pulls the enlarged shape back over
        // its own centre.
        return GetShapeScaleAnimation(shapeBounds, originalScaleValue, originalScaleValue, growScaleValue, growScaleValue);
    }

    /// <summary>
    /// Gets the shade shrink animation.
    /// </summary>
    /// <param name="rectangleData">The rectangle data.</param>
    /// <returns></returns>
    public static Transform GetShadeShrinkAnimation(RectangleData rectangleData)
    {
        // Only Y changes, from 1.0 to 0.5, so the shape is squashed to half height and keeps its
        // width. The X offset therefore ends at c.X − c.X×1 = 0, and only Y gets a real shift of
        // c.Y × 0.5.
        return GetShapeScaleAnimation(rectangleData, originalScaleValue, originalScaleValue, originalScaleValue, shadeShrinkScaleValue);
    }

    /// <summary>
    /// Shapes the shrink animation on move.
    /// </summary>
    /// <param name="shapeBounds">The shape bounds.</param>
    /// <param name="shapeTransform">The shape transform.</param>
    /// <returns></returns>
    public static Transform UpdateShrinkAnimationOnMove(RectangleData shapeBounds, Transform shapeTransform)
    {
        // Used while a shrunk shape is dragged. It sets the scale straight to 0.8 with no
        // animation and recomputes the centring offset for the moved bounds.
        return UpdateShrinkAnimationOnMoveInternal(shapeBounds, shapeTransform, shrinkScaleValue, shrinkScaleValue);
    }

    /// <summary>
    /// Shapes the shrink animation on move.
    /// </summary>
    /// <param name="shapeBounds">The shape bounds.</param>
    /// <param name="shapeTransform">The shape transform.</param>
    /// <returns></returns>
    public static Transform UpdateShadeShrinkAnimationOnMove(RectangleData shapeBounds, Transform shapeTransform)
    {
        // Keeps X at 1.0 and Y at 0.5, matching the state GetShadeShrinkAnimation ends in, so a
        // dragged shade stays squashed.
        return UpdateShrinkAnimationOnMoveInternal(shapeBounds, shapeTransform, originalScaleValue, shadeShrinkScaleValue);
    }

    /// <summary>
    /// Shapes the shrink animation on move.
    /// </summary>
    /// <param name="shapeBounds">The shape bounds.</param>
    /// <param name="shapeTransform">The shape transform.</param>
    /// <param name="shrinkScaleValueX">The X value for scaling.</param>
    /// <param name="shrinkScaleValueY">The Y value for scaling.</param>
    /// <returns></returns>
    private static Transform UpdateShrinkAnimationOnMoveInternal(RectangleData shapeBounds, Transform shapeTransform, double shrinkScaleValueX, double shrinkScaleValueY)
    {
        // Only group transforms are being used.
        if (shapeTransform is TransformGroup transformGroup)
        {
            // Try to get the scale transform from the transform group.
            // The first scale transform is being used for the shrink effect.
            if (transformGroup.Children.FirstOrDefault(transform => transform is ScaleTransform) is ScaleTransform scaleTransform)
            {
                // Stop the animation and set the scale value.
                scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null, HandoffBehavior.SnapshotAndReplace);
                scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null, HandoffBehavior.SnapshotAndReplace);
                // The animations must be removed first: a held animation outranks a local value in
                // WPF, so without the two calls above these assignments would not show.
                scaleTransform.ScaleX = shrinkScaleValueX;
                scaleTransform.ScaleY = shrinkScaleValueY;

                // Try to get the translate transform from the transform group.
                // The first translate transform is being used to recenter the shape for the scale effect.
                if (transformGroup.Children.FirstOrDefault(transform => transform is TranslateTransform) is TranslateTransform translateTransform)
                {
                    // Store the value of the original center point.
                    Point originalCenterPoint = new Point((shapeBounds.Right - shapeBounds.Left) / 2 + shapeBounds.Left, (shapeBounds.Bottom - shapeBounds.Top) / 2 + shapeBounds.Top);

                    // Store the value of the new center point.
                    Point newCenterPoint = new Point(originalCenterPoint.X * shrinkScaleValueX, originalCenterPoint.Y * shrinkScaleValueY);

                    // Store the point which contains the translation values to re-centeralize the shape so the shape doesn't appear to move.
                    Vector newTransformPoint = originalCenterPoint - newCenterPoint;

                    // Stop the animation and set the values.
                    translateTransform.BeginAnimation(TranslateTransform.XProperty, null, HandoffBehavior.SnapshotAndReplace);
                    translateTransform.BeginAnimation(TranslateTransform.YProperty, null, HandoffBehavior.SnapshotAndReplace);
                    // The offset is recomputed from the new bounds rather than shifted, because c
                    // − c×s depends on the centre c. For example, a 100×100 shape at scale 0.8
                    // moved from centre (150,100) to (250,100) has its X offset change from 30 to
                    // 250 − 200 = 50.
                    translateTransform.X = newTransformPoint.X;
                    translateTransform.Y = newTransformPoint.Y;
                }
            }

            // The same group object comes back, changed in place. A group without a ScaleTransform
            // is returned untouched, and its translation is not updated either.
            return transformGroup;
        }

        // Transforms that are not groups are returned as given, with no change.
        return shapeTransform;
    }

    /// <summary>
    /// Gets the shape scale animation.
    /// </summary>
    /// <param name="shapeBounds">The shape bounds.</param>
    /// <param name="oldScaleValueX">The old scale value of the X coordinate.</param>
    /// <param name="oldScaleValueY">The old scale value of the Y coordinate.</param>
    /// <param name="newScaleValueX">The new scale value of the X coordinate.</param>
    /// <param name="newScaleValueY">The new scale value of the Y coordinate.</param>
    private static Transform GetShapeScaleAnimation(RectangleData shapeBounds, double oldScaleValueX, double oldScaleValueY, double newScaleValueX, double newScaleValueY)
    {
        // Make up a transform group to hold the translation and the scale transform
        // The order of the transform can't be changed. Otherwise the animation won't work properly.
        TransformGroup transformGroup = new TransformGroup();

        // Make up a scale transform and add the scale animation on it.
        ScaleTransform scaleTransform = new ScaleTransform(oldScaleValueX, oldScaleValueY);

        // Make up the DoubleAnimation.
        DoubleAnimation scaleAnimation = new DoubleAnimation(newScaleValueX, animationDuration, FillBehavior.HoldEnd);

        // Apply the scale animation.
        scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
        // A separate DoubleAnimation is built for Y because the two axes can have different
        // targets, as in the shade shrink (1.0 and 0.5).
        scaleAnimation = new DoubleAnimation(newScaleValueY, animationDuration, FillBehavior.HoldEnd);
        scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnimation);

        // Add the scale animation on transform group.
        transformGroup.Children.Add(scaleTransform);

        // Calculate the original center point coordinate.
        Point originalCenterPoint = new Point((shapeBounds.Right - shapeBounds.Left) / 2 + shapeBounds.Left, (shapeBounds.Bottom - shapeBounds.Top) / 2 + shapeBounds.Top);

        // Calculate the new center point coordinate.
        Point newCenterPoint = new Point(originalCenterPoint.X * newScaleValueX, originalCenterPoint.Y * newScaleValueY);

        // Calculate the distance between original center point and new center point.
        Vector newTransformPoint = originalCenterPoint - newCenterPoint;

        // Make up a Translate transform.
        TranslateTransform translateTransform = new TranslateTransform();

        // Apply the X coordinate translation animation.
        DoubleAnimation translateAnimation = new DoubleAnimation(newTransformPoint.X, animationDuration, FillBehavior.HoldEnd);
        // The TranslateTransform starts at zero offset, so the offset animates from 0 to c − c×s
        // in step with the scale. For example, L=100, R=200, T=50, B=150 give c=(150,100); at 0.8
        // the centre lands at (120,80), so the offset ends at (30,20).
        translateTransform.BeginAnimation(TranslateTransform.XProperty, translateAnimation);

        // Apply the Y coordinate translation animation.
        translateAnimation = new DoubleAnimation(newTransformPoint.Y, animationDuration, FillBehavior.HoldEnd);
        translateTransform.BeginAnimation(TranslateTransform.YProperty, translateAnimation);

        // Add the transform animation to the shape being selected.
        transformGroup.Children.Add(translateTransform);

        // WPF applies a group's children in order, scale then translate, so the offset is in
        // unscaled units. Reversed, the offset would itself be scaled and the centre would drift.
        return transformGroup;
    }


    /// <summary>
    /// Gets the shape grow to original animation.
    /// </summary>
    /// <param name="shapeBounds">The shape bounds.</param>
    /// <param name="previousTransform">The previous transform.</param>  
    /// <param name="tranformCompletionCallback">Callback to be called when the animation is completed.</param>    
    public static Transform GetShapeGrowToOriginalAnimation(RectangleData shapeBounds, Transform previousTransform, Action tranformCompletionCallback)
    {
        // Stays null when previousTransform is not a TransformGroup, so the caller gets null in
        // that case.
        TransformGroup transforms = null;

        if (previousTransform is TransformGroup transformGroup)
        {
            transforms = new TransformGroup();

            Transform previousScaleTransform = transformGroup.Children.FirstOrDefault(transform => transform is ScaleTransform);
            // Value is the transform's current matrix, which includes a running or held animation,
            // so M11 and M22 give the scale the shape shows now. For a ScaleTransform without a
            // centre these equal ScaleX and ScaleY, and the new animation, which has only a
            // target, starts from them.
            if (previousScaleTransform != null)
            {
                // Make up a scale transform and add the scale animation on it.
                ScaleTransform scaleTransform = new ScaleTransform(previousScaleTransform.Value.M11, previousScaleTransform.Value.M22);

                DoubleAnimation scaleAnimationObj = new DoubleAnimation(originalScaleValue, animationDuration, FillBehavior.HoldEnd);
                // The callback is hooked only to the X scale animation, so it is never called when
                // the group has no ScaleTransform. The Y axis uses its own animation object.
                scaleAnimationObj.Completed += (sender, e) => tranformCompletionCallback();

                // Apply the scale animation.
                scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimationObj);
                scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(originalScaleValue, animationDuration, FillBehavior.HoldEnd));

                // Add the scale animation on transform group.
                transforms.Children.Add(scaleTransform);
            }

            Transform previousTranslateTransform = transformGroup.Children.FirstOrDefault(transform => transform is TranslateTransform);
            if (previousTranslateTransform != null)
            {
                // Starts from the current offset, read as OffsetX and OffsetY of the matrix, and
                // animates both to 0. This undoes the centring shift as the scale returns to 1.
                TranslateTransform translateTransform = new TranslateTransform(previousTranslateTransform.Value.OffsetX, previousTranslateTransform.Value.OffsetY);

                DoubleAnimation translateAnimation = new DoubleAnimation(0, animationDuration, FillBehavior.HoldEnd);
                translateTransform.BeginAnimation(TranslateTransform.XProperty, translateAnimation);

                // Apply the Y coordinate translation animation.
                translateAnimation = new DoubleAnimation(0, animationDuration, FillBehavior.HoldEnd);
                translateTransform.BeginAnimation(TranslateTransform.YProperty, translateAnimation);

                // Add the transform animation to the shape being selected.
                transforms.Children.Add(translateTransform);
            }
        }

        // A fresh group is returned and the previous group is left unchanged. A group with neither
        // kind of child yields an empty group.
        return transforms;
    }

    /// <summary>
    /// Gets the shape rotation transform.
    /// </summary>
    /// <param name="rotationAngle">The rotation angle.</param>
    /// <param name="centerPoint">The center point of the rotation.</param>
    /// <returns></returns>
    public static Transform GetShapeRotationTransform(double rotationAngle, System.Windows.Point centerPoint)
    {
        // Add the shape rotation transform on transform group.
        return new RotateTransform(rotationAngle, centerPoint.X, centerPoint.Y);
    }

    /// <summary>
    /// Gets the moving transform.
    /// </summary>
    /// <param name="fromValue">The start point.</param>
    /// <param name="toValue">The end point.</param>
    /// <param name="tranformCompletionCallback">Callback to be called when the animation is completed.</param>
    /// <returns></returns>
    internal static Transform GetMovingTransform(System.Windows.Point fromValue, System.Windows.Point toValue, Action tranformCompletionCallback)
    {
        // The transform starts offset by from − to and slides to zero, so a shape drawn at toValue
        // appears to move from fromValue. For example, from (10,10) to (40,30) starts at
        // (−30,−20).
        var transform = new TranslateTransform(fromValue.X - toValue.X, fromValue.Y - toValue.Y);

        // This move uses 500 ms instead of the shared 100 ms. No FillBehavior is given, so the
        // default HoldEnd keeps the final zero offset.
        DoubleAnimation animation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(500));
        animation.Completed += (sender, e) => tranformCompletionCallback();
        transform.BeginAnimation(TranslateTransform.XProperty, animation);
        transform.BeginAnimation(TranslateTransform.YProperty, animation);

        return transform;
    }

    /// <summary>
    /// Gets the connection shape style.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="connectionDestination">The connection destination.</param>
    /// <param name="forSelected">if set to <c>true</c> [for selected].</param>
    /// <returns></returns>
    public static IShapeData GetConnectionShapeStyle(IConnection connection, IDrawableShape connectionDestination, bool forSelected = false)
    {
        // A null config means this kind of connection is not drawn. An unselected line then gets
        // no style at all, while a selected one falls back to the default config so the selection
        // can still be shown.
        var lineConfig = GetConnectionConfiguration(connection);
        if (lineConfig == null)
        {
            if (!forSelected)
            {
                return null;
            }
            else
            {
                lineConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfiguration;
            }
        }

        // Update the config for the connection from repeater on QSLink.
        if (connectionDestination?.ParentGraphicalItem?.IsFirstRepeaterOnCCALink(connection) == true)
        {
            // This check runs after the fallback and overrides any config chosen, the default
            // included. A null destination or parent skips it, because a null result compared with
            // true is false.
            lineConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.QsLinkConnectionConfiguration;
        }

        IShapeData shapeData = new LineData();

        // When there is no destination this is null, so the non-Oblania branch below cannot be
        // taken.
        var outputDeviceOblaniaCableInfo = connectionDestination?.ParentGraphicalItem?.GetOblaniaCableData();

        // Precedence is fixed. The selection colour and width win; then comes the non-Oblania cable
        // colour, when the destination has cable data but no OblaniaCableInfo; otherwise the
        // config's own colour. The non-Oblania case still uses the config's normal width.
        if (forSelected)
        {
            shapeData.BorderColor = lineConfig.Border.SelectionBorderColor;
            shapeData.LineWidth = lineConfig.Border.SelectionBorderWidth;

        }
        else if (outputDeviceOblaniaCableInfo != null && outputDeviceOblaniaCableInfo.OblaniaCableInfo == null)
        {
            shapeData.BorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.NonOblaniaCableColorConfiguration.BorderColor;
            shapeData.LineWidth = lineConfig.Border.BorderWidth;
        }
        else
        {
            shapeData.BorderColor = lineConfig.Border.BorderColor;
            shapeData.LineWidth = lineConfig.Border.BorderWidth;
        }

        // Dash values are copied only when the config has a ShapeDimension; otherwise they stay as
        // a new LineData sets them.
        if (lineConfig.ShapeDimension != null)
        {
            shapeData.DashWidth = lineConfig.ShapeDimension.DashWidth;
            shapeData.DashOffset = lineConfig.ShapeDimension.DashOffset;
        }

        return shapeData;
    }

    /// <summary>
    /// Gets the connection configuration based on connection type.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns></returns>
    private static LineConfig GetConnectionConfiguration(IConnection connection)
    {
        // A null connection gets the default config rather than null, so it is still drawn.
        if (connection == null)
        {
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfiguration;
        }

        // Only the first connection type decides the style; First throws when ConnectionTypes is
        // empty.
        var deviceConnection = connection.ConnectionTypes.First() as InfoObjects.ModelInfo.ConnectionType;

        if (deviceConnection is InputConnection inputConnection)
        {
            // Wireless and RF temperature sensors get the wireless input style; every other input
            // connection gets the wired input style.
            if (inputConnection.SensorTypes.IsWirelessOrRFTemperatureSensor())
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.WirelessInputConnectionConfiguration;
            }
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.WiredInputConnectionConfiguration;
        }

        if (deviceConnection is OutputConnection outputConnection)
        {
            // Returning null hides the line unless it is selected. This applies to outputs on
            // smart-load zones and to switch legs owned by receptacle control stations.
            if (connection is ZoneControlUI zoneControlUi && zoneControlUi.AssignedZone.IsSmartLoadZone())
            {
                return null;
            }

            if (connection is SwitchLegController && connection.ConnectionOwner is ReceptacleControlStationDevice)
            {
                return null;
            }

            // These switch-leg checks run before the power-supply checks, so a switch leg on a
            // Oblania-node enclosure always gets the Oblania wired style.
            if (connection is SwitchLegController && connection.ConnectionOwner is EnclosureDevice enclosureDevice && enclosureDevice.ModelInfo.IsOblaniaNode())
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.OblaniaWiredOutputConnectionConfiguration;
            }

            if (outputConnection == OutputConnection.ShadePowerSupplyOutput)
            {
                // A shade power supply output whose parent has assigned links takes the style of
                // the first link, by calling this method again on it. If there are no links, or
                // the parent is not a DomainDeviceBase, it gets the standalone QSLink style.
                if (connection is PowerSupplyOutput powerSupplyOutput && powerSupplyOutput.BelridorParent is DomainDeviceBase powerSupplyOutputParent && powerSupplyOutputParent.GetLinksAssignedTo().Any())
                {
                    return GetConnectionConfiguration(powerSupplyOutputParent.GetLinksAssignedTo().First());
                }
                else
                {
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.StandAloneQSLinkConnectionConfiguration;
                }
            }

            if (outputConnection == OutputConnection.PowerSupplyOutput)
            {
                if (connection is PowerSupplyOutput powerSupplyOutput)
                {
                    // When RequiresTTapLink is set and the parent has a link to its communications
                    // master, that link's style is used through a recursive call. If any part of
                    // the test fails, the code falls through to the wired output style.
                    if (powerSupplyOutput.RequiresTTapLink && powerSupplyOutput.BelridorParent is DomainDeviceBase belridorParent && belridorParent.LinkToCommunicationsMasterDevice != null)
                    {
                        return GetConnectionConfiguration(belridorParent.LinkToCommunicationsMasterDevice);
                    }
                }
            }
            // Every other output ends here, including those above whose extra tests failed.
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.WiredOutputConnectionConfiguration;
        }
        if (deviceConnection is LinkConnection)
        {
            LinkConnection linkConnection = deviceConnection as LinkConnection;
            // The EcoLoad LinkConnection itself is matched before the switch and gets the wired
            // output style. Any other link connection whose LinkType is EcoLoad reaches the switch
            // and gets the wired input style.
            if (linkConnection == LinkConnection.EcoLoad)
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.WiredOutputConnectionConfiguration;
            }

            switch (linkConnection.LinkType)
            {
                case LinkType.CCO:
                case LinkType.CCX:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.QsLinkConnectionConfiguration;
                case LinkType.Circuit:
                case LinkType.PdX:
                case LinkType.WirelessCircuit:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.PowerPanelLinkConnectionConfiguration;
                case LinkType.DMX512_Generic:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.StandAloneQSLinkConnectionConfiguration;
                case LinkType.Guestroom:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.MyRoomPlusLinkConnectionConfiguration;
                case LinkType.DigitalThermostatNetwork:
                case LinkType.Thermostat:
                case LinkType.StandaloneAnalogThermostatNetwork:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.ThermostatLinkConnectionConfiguration;
                case LinkType.Roomview:
                case LinkType.WirelessRoomview:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.RfLinkConnectionConfiguration;
                case LinkType.EcoLoad:
                    return Singleton<FloorPlanShapeConfigurationManager>.Instance.WiredInputConnectionConfiguration;

            }
            // Link types not listed in the switch get null, so such links are drawn only when
            // selected.
            return null;
        }
        // Connection types that are not input, output or link are matched against the Daylight and
        // PowerOverEthernet values; anything else gets the default style.
        if (deviceConnection == InfoObjects.ModelInfo.ConnectionType.Daylight)
        {
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.DaylightConnectionConfiguration;
        }
        if (deviceConnection == InfoObjects.ModelInfo.ConnectionType.PowerOverEthernet)
        {
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.PoEConnectionConfiguration;
        }
        return Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfiguration;
    }

    /// <summary>
    /// Gets the snapping line style.
    /// </summary>
    /// <returns></returns>
    public static IShapeData GetSnappingLineStyle()
    {
        IShapeData shapeData = new LineData();

        // Snapping lines have one fixed style from DefaultShapeConfigurationValues, with no
        // selected variant.
        var lineStyle = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingLineConfiguration;

        shapeData.LineWidth = lineStyle.Border.BorderWidth;
        shapeData.BorderColor = lineStyle.Border.BorderColor;

        if (lineStyle.ShapeDimension != null)
        {
            shapeData.DashWidth = lineStyle.ShapeDimension.DashWidth;
            shapeData.DashOffset = lineStyle.ShapeDimension.DashOffset;
        }

        return shapeData;
    }

    /// <summary>
    /// Gets the reference text connection line style.
    /// </summary>
    /// <returns></returns>
    public static IShapeData GetReferenceTextConnectionShapeStyle(bool forSelected = false)
    {
        IShapeData shapeData = new LineData();

        // Width and colour switch for the selected state. Unlike connection lines, dash values are
        // never copied, so they stay as a new LineData sets them.
        var lineConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.ReferenceTextConnectionConfiguration;

        if (forSelected)
        {
            shapeData.LineWidth = lineConfig.Border.SelectionBorderWidth;
            shapeData.BorderColor = lineConfig.Border.SelectionBorderColor;
        }
        else
        {
            shapeData.LineWidth = lineConfig.Border.BorderWidth;
            shapeData.BorderColor = lineConfig.Border.BorderColor;
        }

        return shapeData;
    }
}
