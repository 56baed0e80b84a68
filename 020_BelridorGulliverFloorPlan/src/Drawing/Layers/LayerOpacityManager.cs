/*
 * Keeps one fixed table per editing mode that maps each LayerType to an opacity, and applies those
 * tables to a DrawingCanvas and to single shapes. The constructor fills all eight tables once, and
 * nothing here changes them afterwards, so every later call reads the same values.
 * ApplyLayerOpactiyFor pushes a whole mode's table onto a canvas one layer at a time, then applies
 * a few fixed overrides. SetOpactiyForCurrentMode works on one shape: it starts from the canvas
 * child opacity, asks GetOpactiyForLayerInMode for a mode value, and then chooses which parts of
 * the shape receive it. GetOpactiyForLayerInMode returns NaN when a mode has no value for a layer,
 * and callers treat NaN as "keep the value chosen earlier".
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using HandlerType = Belridor.Gulliver.FloorPlan.Drawing.HandlerType;

namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    /// <summary>
    /// This class maintains the opacity values for all the drawing layers in different modes.
    /// (1) Connection Mode - Only connection endpoints are dark.
    /// (2) Zone Mode - Only zone endpoints are dark and connection lines are highlighted
    /// (3) Power Assignment - Power measurement device highlighted (rectangle and number).
    /// (4) Daylighting Mode - Daylighting mode highlighted, area highlights
    /// (5) default mode or zoom mode - Everything has highlighted.
    /// </summary>
    public class LayerOpacityManager : Singleton<LayerOpacityManager>
    {
        #region Data Members
        /// <summary>
        /// connection mode layer aganist opacity
        /// </summary>
        Dictionary<LayerType, /*opacity*/double> connectionModeOpacityValues;
        /// <summary>
        /// zone mode layer against opacity value
        /// </summary>
        Dictionary<LayerType, double> zoneModeOpacityValues;

        /// <summary>
        /// Power assignment table. Almost every layer is 0.05 and Background is 0.8.
        /// ConnectionPoint at 1 is the only fully opaque layer. Unlike the zoning and daylighting
        /// tables, it also lists BackgroundFigure and EMTemplateFigure, so lookups for those layers
        /// never reach the fallback helpers.
        /// </summary>
        Dictionary<LayerType, double> powerAssignmentModeOpacityValues;

        /// <summary>
        /// Daylighting table. General layers are 0.05 and Background is 0.8, while the pattern
        /// layers and the layers whose names end in Figure2 stay at 1. ApplyLayerOpactiyFor later
        /// raises several of the 0.05 layers to 1 for daylight-capable shapes.
        /// </summary>
        Dictionary<LayerType, double> daylightingModeOpacityValues;

        /// <summary>
        /// Default table. It holds only ConnectionLabel, so any handler type that reaches the
        /// default branch of ApplyLayerOpactiyFor changes that one layer and leaves every other
        /// layer's canvas opacity as it was.
        /// </summary>
        Dictionary<LayerType, double> defaultModeOpacityValues;

         /// <summary>
         /// Area template table, read for both the AreaTemplate and Riser handler types in both
         /// public methods. Its values are 0, 0.6, 0.8 and 1, so some layers are hidden completely
         /// rather than only faded.
         /// </summary>
         Dictionary<LayerType, /*opacity*/double> areaTemplateModeOpacityValues;

        ///OPC: 1427060 - Riser diagram on layer
        Dictionary<LayerType, double> rfiModeOpacityValues;
        /// <summary>
        /// Circuit reorder table. Almost every layer is 0.05, with Background at 0.8, OpenWell at
        /// 0.25 and BaseSheet at 1.
        /// </summary>
        Dictionary<LayerType, double> circuitReOrderModeOpacityValues;
        #endregion
        #region Constructor
        /// <summary>
        /// The constructor has no access modifier, so it is private and no code outside this class
        /// can create an instance with new.
        /// </summary>
        LayerOpacityManager()
        {
            // Each initializer builds a fresh dictionary with Add, so the order of these calls
            // does not matter, but every one of them must run. The public methods index every
            // table without a null check, and a table left unset would throw
            // NullReferenceException on its first use. Adding the same LayerType twice to one
            // table makes Add throw ArgumentException, which makes the constructor fail.
            IntializeConnectionModeValue();
            IntializeZoneModeValue();
            IntializePowerAssignmentMode();
            IntializeDaylightingModeValue();
            InitializeDefaultModeValues();
            InitializeAreaTemplateModeOpacityValues();
            ///OPC: 1427060 - Riser diagram on layer
            InitializeRFIModeOpacityValues();
            IntializeCircuitReOrderMode();
        }
        #endregion
        #region APIs
        /// <summary>
        /// Sets the opacity aganist shape for the currently active mode/handler type(like zone,connection,daylighting,power assignment)
        /// and supported feature type of the shape.
        /// e.g - For rectangle,ellipse,polygons high priority is given to supported feature type while apply opacity and we are not considering
        /// handler type. For text priority is given to handler type while apply opacity like connection,powerassignment,zoning.
        /// </summary>
        public void SetOpactiyForCurrentMode(HandlerType handlerType, IDrawableShape shape)
        {
            // The shape itself must not be null, but its canvas may be. Without a canvas, the
            // table lookup is skipped, opacityToApply stays 1.0, and the switch below still runs
            // with that value.
            DrawingCanvas parentDrawingCanvas = shape.GetParentDrawingCanvas();

            // Bug ID 309614: Apply the default opacity as per Layer- and  Shape- opacity.
            double opacityToApply = 1.0;

            if (parentDrawingCanvas != null)
            {
                // Shapes that do not allow transparency start at full opacity. Other shapes
                // inherit the canvas ChildOpacity. This is the value used when the mode lookup
                // below returns NaN.
                opacityToApply = shape.IsTransparencyAllowed ? parentDrawingCanvas.ChildOpacity : 1.0;

                // opacity for background layer can not be overwritten in layer opacity map
                // it can only be set through layer info manager
                if (shape.LayerType == LayerType.Background)
                    opacityToApply = ((BackgroundLayerInfo)Singleton<LayerInfoManager>.Instance.GetLayerInfo(parentDrawingCanvas.DrawingLayerController.ControllerType, LayerType.Background, null)).LayerOpacity;

                #region layer context
                // The feature-type flags can make this return 1 no matter what the table says. For
                // example, in Zoning mode a Column shape carrying the Zoning flag gets 1, while
                // one without it gets the table's 0.05.
                double layerOpacity = GetOpactiyForLayerInMode(shape.LayerType, handlerType, shape.SupportedFeatureType);

                // IsNaN is required here because NaN never compares equal to itself, so a test
                // written with == double.NaN would always be false. Any real number from the
                // lookup replaces whatever was chosen above.
                if (!double.IsNaN(layerOpacity))
                    opacityToApply = layerOpacity;

                #endregion
            }

            // The handler type decides which parts of the shape receive the value. Full sets the
            // whole shape, while BackgroundFigure shapes have their fill and border set separately
            // through the Background and Border options.
            switch (handlerType)
            {
                // In connect mode, only BackgroundFigure shapes are updated here, and they get
                // fixed values that ignore opacityToApply. All other shapes are left at whatever
                // opacity they already had.
                case HandlerType.Connect:
                    {
                        //Background should always transparent
                        if (shape.LayerType == LayerType.BackgroundFigure)
                        {
                            // The fill is 0.05 and the border is 0.30, the same pair
                            // ApplyLayerOpactiyFor sets on the whole BackgroundFigure layer in
                            // connect mode. A single shape redrawn in this mode therefore matches
                            // its layer.
                            shape.UpdateOpactity(OpacityOptions.Background, 0.05);
                            shape.UpdateOpactity(OpacityOptions.Border, 0.30);
                        }
                        break;
                    }
                // Zoning and power assignment share one rule. BackgroundFigure shapes get only a
                // 0.05 fill and their border is not touched, while every other shape receives the
                // computed value as a whole.
                case HandlerType.Zoning:
                case HandlerType.PowerAssignment:
                    {
                        if (shape.LayerType == LayerType.BackgroundFigure)
                            shape.UpdateOpactity(OpacityOptions.Background, 0.05);
                        else
                            shape.UpdateOpactity(OpacityOptions.Full, opacityToApply);
                        break;
                    }
                // Every other handler type, including Daylighting, AreaTemplate and RFI, lands
                // here and applies the computed value. For example, in Daylighting a
                // BackgroundFigure shape without the Daylight flag is not found in the daylighting
                // table, the daylighting fallback returns 0.05, and both fill and border become
                // 0.05.
                default:
                    {
                        // BackgroundFigure shapes need two calls because the Full option is not
                        // used for them here. Fill and border are set to the same computed value.
                        if (shape.LayerType == LayerType.BackgroundFigure)
                        {
                            shape.UpdateOpactity(OpacityOptions.Background, opacityToApply);
                            shape.UpdateOpactity(OpacityOptions.Border, opacityToApply);
                        }
                        else
                            shape.UpdateOpactity(OpacityOptions.Full, opacityToApply);
                        break;
                    }
            }
        }

        /// <summary>
        /// It applies the layer opactity for the given layer type in the current active mode
        /// </summary>
        public void ApplyLayerOpactiyFor(HandlerType handler, DrawingCanvas canvas)
        {
            // Each case first writes its table to the canvas layer by layer, then makes its fixed
            // overrides. The overrides must come after the loop, because calls for the same layer
            // that run later replace the table value.
            switch (handler)
            {
                case HandlerType.Connect:
                    {
                        // The loop only reads the dictionary while enumerating its keys, so the
                        // dictionary is never changed during enumeration. Layers missing from the
                        // table are not touched.
                        foreach(LayerType layerType in connectionModeOpacityValues.Keys)
                        {
                            canvas.SetLayerOpacity(connectionModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        // BackgroundFigure is not in the connection table, so these two calls are
                        // the only place it is set in this mode. The 0.05 fill and 0.30 border
                        // match the connect case in SetOpactiyForCurrentMode.
                        canvas.SetLayerOpacity(0.05, LayerType.BackgroundFigure, OpacityOptions.Background);
                        canvas.SetLayerOpacity(0.30, LayerType.BackgroundFigure, OpacityOptions.Border);
                        break;
                    }
                // Daylighting writes its table and then raises a fixed list of layers back to 1
                // for the Daylight feature type. This mirrors the lookup rule that any shape with
                // the Daylight flag gets 1.
                case HandlerType.Daylighting:
                    {
                        foreach (LayerType layerType in daylightingModeOpacityValues.Keys)
                        {
                            canvas.SetLayerOpacity(daylightingModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        // Only the BackgroundFigure fill is set, and its border is left as it was.
                        // This matches the Daylighting path in SetOpactiyForCurrentMode, where the
                        // fallback also gives 0.05.
                        canvas.SetLayerOpacity(0.05, LayerType.BackgroundFigure, OpacityOptions.Background);
                        // These eight calls run after the loop that gave the same layers 0.05.
                        // Because they come later, they decide the final value for the Daylight
                        // feature type.
                        canvas.SetLayerOpacity(1, LayerType.Column, OpacityOptions.Full, SupportedFeatureType.Daylight);
                        canvas.SetLayerOpacity(1, LayerType.ConnectionFigure, OpacityOptions.Full, SupportedFeatureType.Daylight);
                        canvas.SetLayerOpacity(1, LayerType.DaylightZone, OpacityOptions.Full, SupportedFeatureType.Daylight);
                        canvas.SetLayerOpacity(1, LayerType.GreenAreaFigure, OpacityOptions.Full, SupportedFeatureType.Daylight);
                        canvas.SetLayerOpacity(1, LayerType.cloudPoly, OpacityOptions.Full, SupportedFeatureType.Daylight);
                        canvas.SetLayerOpacity(1, LayerType.MeasurementPointGroup, OpacityOptions.Full, SupportedFeatureType.Daylight);
                        canvas.SetLayerOpacity(1, LayerType.MeasurementPointGroup2, OpacityOptions.Full, SupportedFeatureType.Daylight);
                        canvas.SetLayerOpacity(1, LayerType.DaylightZone2, OpacityOptions.Full, SupportedFeatureType.Daylight);
                       break;
                    }
                // Zoning follows the same pattern as Daylighting and raises the same eight layers
                // to 1, but passes the Zoning feature type. If one list changes, the other usually
                // needs the same change to keep the two modes consistent.
                case HandlerType.Zoning:
                    {

                        foreach (LayerType layerType in zoneModeOpacityValues.Keys)
                        {
                            canvas.SetLayerOpacity(zoneModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        // This mirrors the zoning case of SetOpactiyForCurrentMode, where a
                        // BackgroundFigure shape gets a 0.05 fill and keeps its border.
                        canvas.SetLayerOpacity(0.05, LayerType.BackgroundFigure, OpacityOptions.Background);
                        canvas.SetLayerOpacity(1, LayerType.Column, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        canvas.SetLayerOpacity(1, LayerType.ConnectionFigure, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        canvas.SetLayerOpacity(1, LayerType.DaylightZone, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        canvas.SetLayerOpacity(1, LayerType.GreenAreaFigure, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        canvas.SetLayerOpacity(1, LayerType.cloudPoly, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        canvas.SetLayerOpacity(1, LayerType.MeasurementPointGroup, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        canvas.SetLayerOpacity(1, LayerType.MeasurementPointGroup2, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        canvas.SetLayerOpacity(1, LayerType.DaylightZone2, OpacityOptions.Full, SupportedFeatureType.Zoning);
                        break;
                    }
                // Power assignment has no feature-type overrides. Its table already lists
                // BackgroundFigure at 0.05.
                case HandlerType.PowerAssignment:
                    {

                        foreach (LayerType layerType in powerAssignmentModeOpacityValues.Keys)
                        {
                            canvas.SetLayerOpacity(powerAssignmentModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        // This call uses the Full option, unlike the Background option used in the
                        // Connect, Daylighting and Zoning branches, so the whole BackgroundFigure
                        // layer is set to 0.05 and not only its fill.
                        canvas.SetLayerOpacity(0.05, LayerType.BackgroundFigure, OpacityOptions.Full);
                        break;
                    }
                // Circuit reorder works like power assignment: it writes the table and then sets
                // BackgroundFigure to 0.05 on the whole layer.
                case HandlerType.CircuitReorder:
                    {
                        foreach (LayerType layerType in circuitReOrderModeOpacityValues.Keys) 
                        {
                            canvas.SetLayerOpacity(circuitReOrderModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        canvas.SetLayerOpacity(0.05, LayerType.BackgroundFigure, OpacityOptions.Full);
                        break;
                    }
                // RFI and AreaSelection share one table and make no overrides, so BackgroundFigure
                // keeps the table's 1.0, and the layers set to 0 there are hidden completely.
                case HandlerType.RFI:
                case HandlerType.AreaSelection:
                    {
                        foreach (LayerType layerType in rfiModeOpacityValues.Keys)
                        {
                            canvas.SetLayerOpacity(rfiModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        break;
                    }
                // AreaTemplate and Riser share one table with no overrides. The lookup method
                // groups the same two handler types in the same way.
                case HandlerType.AreaTemplate:
                case HandlerType.Riser:
                    {
                        foreach (LayerType layerType in areaTemplateModeOpacityValues.Keys)
                        {
                            canvas.SetLayerOpacity(areaTemplateModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        break;
                    }
                // The default branch walks every LayerType value and writes only those the default
                // table contains. Today that means ConnectionLabel is set to 1, and every other
                // layer keeps the opacity it already had on the canvas.
                default:
                    {
                        foreach (LayerType layerType in Enum.GetValues(typeof(LayerType)))
                        {
                            if (defaultModeOpacityValues.ContainsKey(layerType))
                                canvas.SetLayerOpacity(defaultModeOpacityValues[layerType], layerType, OpacityOptions.Full);
                        }
                        break;
                    }

            }

        }

        /// <summary>
        /// Returns layer opacity for the given layer type in the current active mode
        /// </summary>
        public double GetOpactiyForLayerInMode(LayerType layerType, HandlerType handleType, SupportedFeatureType supportedFeatureType)
        {
            // NaN stands for "no value for this layer in this mode". Handler types with no table,
            // such as Perimeter or Cloud, return it unchanged.
            double opacity = double.NaN;
            switch (handleType)
            {
                #region Connect
                // Connect mode has no feature-type shortcut. The table value wins, and only
                // missing layers go to the connection fallback, which gives a value only for
                // BackgroundFigure.
                case HandlerType.Connect:
                    {
                        if (connectionModeOpacityValues.ContainsKey(layerType))
                            opacity = connectionModeOpacityValues[layerType];
                        else//OPC: 1475419 - F4 initial opacity value isn't any different
                            opacity = GetCustomValueForConnectionMode(layerType);
                    }
                    break;
                #endregion
                #region Zoning
                case HandlerType.Zoning:
                    {
                        // This tests the Zoning bit, so a shape may carry several features at
                        // once. A shape flagged Zoning and Daylight gets 1 both here and in
                        // Daylighting mode, whatever its layer.
                        if ((supportedFeatureType & SupportedFeatureType.Zoning) == SupportedFeatureType.Zoning)
                        {
                            opacity = 1;
                        }
                        else
                        {
                            if (zoneModeOpacityValues.ContainsKey(layerType))
                                opacity = zoneModeOpacityValues[layerType];
                            else//OPC: 1475419 - F4 initial opacity value isn't any different
                                opacity = GetCustomValueForZoneMode(layerType);
                        }
                    }
                    break;
                #endregion
                #region PowerAssignment
                case HandlerType.PowerAssignment:
                    {
                         // Power assignment tests the Connection bit, not a power-related one. Its
                         // fallback is the zone helper, which returns exactly what the connection
                         // helper returns.
                         if ((supportedFeatureType & SupportedFeatureType.Connection) == SupportedFeatureType.Connection)
                             opacity = 1;
                        else
                         {
                            if (powerAssignmentModeOpacityValues.ContainsKey(layerType))
                            opacity = powerAssignmentModeOpacityValues[layerType];
                       else//OPC: 1475419 - F4 initial opacity value isn't any different
                          opacity = GetCustomValueForZoneMode(layerType);
                         }
                    }
                    break;
                #endregion
                #region CircuitReorder
                // Circuit reorder has no feature-type shortcut. A missing layer falls back to the
                // connection helper, so BackgroundFigure would get 0.05 and any other missing
                // layer gets NaN.
                case HandlerType.CircuitReorder:
                    {
                        if (circuitReOrderModeOpacityValues.ContainsKey(layerType))
                            opacity = circuitReOrderModeOpacityValues[layerType];
                        else//OPC: 1475419 - F4 initial opacity value isn't any different
                            opacity = GetCustomValueForConnectionMode(layerType);
                    }
                    break;
                #endregion
                #region Daylighting
                case HandlerType.Daylighting:
                    {
                        // Shapes with the Daylight flag always get 1 here. Other shapes use the
                        // daylighting table, and if their layer is missing they use the
                        // daylighting fallback.
                        if ((supportedFeatureType & SupportedFeatureType.Daylight) == SupportedFeatureType.Daylight)
                        {
                            opacity = 1;
                        }
                        else
                        {
                            if (daylightingModeOpacityValues.ContainsKey(layerType))
                                opacity = daylightingModeOpacityValues[layerType];
                            else//OPC: 1475419 - F4 initial opacity value isn't any different
                                opacity = GetCustomValueForDaylightingMode(layerType);
                        }
                    }
                    break;
                #endregion
                #region AreaTemplate
                case HandlerType.AreaTemplate:
                case HandlerType.Riser:
                    {
                        // In AreaTemplate and Riser modes, shapes with the Container flag get 1. A
                        // missing layer uses the area template fallback, which returns 0.05 for
                        // most layers, so unlisted layers fade instead of keeping the canvas
                        // value.
                        if ((supportedFeatureType & SupportedFeatureType.Container) == SupportedFeatureType.Container)
                        {
                            opacity = 1;
                        }
                        else
                        {
                            if (areaTemplateModeOpacityValues.ContainsKey(layerType))
                                opacity = areaTemplateModeOpacityValues[layerType];
                            else//OPC: 1475419 - F4 initial opacity value isn't any different
                                opacity = GetCustomValueForAreaTemplateMode(layerType);
                        }
                    }
                    break;
                #endregion
                #region RFI
               // RFI and AreaSelection have no fallback helper. A layer missing from the RFI table
               // yields NaN, and SetOpactiyForCurrentMode then keeps ChildOpacity, or 1.0 for
               // shapes that do not allow transparency.
               case HandlerType.RFI:
                case HandlerType.AreaSelection:
                    {
                        if (rfiModeOpacityValues.ContainsKey(layerType))
                            opacity = rfiModeOpacityValues[layerType];
                        break;
                    }
                #endregion
                #region Perimeter
                // Perimeter defines no layer values, so the NaN result leaves each shape at its
                // starting opacity.
                case HandlerType.Perimeter:
                    {
                        break;
                    }
                #endregion
                #region DrawShade, StampShade
                // DrawShade and StampShade have empty case labels, so they share the Cloud block
                // below and also return NaN.
                case HandlerType.DrawShade:
                case HandlerType.StampShade:
                #endregion
                #region Cloud
                case HandlerType.Cloud:
                    {
                        break;
                    }
                #endregion
                default:
                    break;
            }
            // The result is either a table value between 0 and 1, the fixed 1 from a feature-type
            // match, a fallback constant, or NaN.
            return opacity;
        }
        #endregion
        #region IntializeValue Per Mode
        /// <summary>
        /// intialize opacity value for all the layer type for connection mode
        /// </summary>
        void IntializeConnectionModeValue()
        {
            // Connection table: Background is 0.8 and every other listed layer is 1. Layers not
            // listed, such as BackgroundFigure, Edge, Symbol or Corridor, go to the connection
            // fallback on lookup, which gives BackgroundFigure 0.05 and all the others NaN.
            connectionModeOpacityValues = new Dictionary<LayerType, double>();
            connectionModeOpacityValues.Add(LayerType.Background, 0.8);
            connectionModeOpacityValues.Add(LayerType.Column, 1);
            connectionModeOpacityValues.Add(LayerType.ConnectionFigure, 1);
            connectionModeOpacityValues.Add(LayerType.FloorCloudFigure, 1);
            connectionModeOpacityValues.Add(LayerType.OffBoardCloudFigure, 1);
            connectionModeOpacityValues.Add(LayerType.CNCFigure, 1);
            connectionModeOpacityValues.Add(LayerType.DaylightZonePattern, 1);
            connectionModeOpacityValues.Add(LayerType.GreenScreenWiRouting, 1);
            connectionModeOpacityValues.Add(LayerType.DaylightZone, 1);
            connectionModeOpacityValues.Add(LayerType.GreenAreaPattern, 1);
            connectionModeOpacityValues.Add(LayerType.FloorCloudPattern2, 1);
            connectionModeOpacityValues.Add(LayerType.FloorCloudPattern, 1);
            connectionModeOpacityValues.Add(LayerType.MeasurementPointGroupFigure, 1);
            connectionModeOpacityValues.Add(LayerType.Room, 1);
            connectionModeOpacityValues.Add(LayerType.cloudPoly, 1);
            connectionModeOpacityValues.Add(LayerType.MeasurementPointGroup, 1);
            connectionModeOpacityValues.Add(LayerType.ConnectionPoint, 1);
            connectionModeOpacityValues.Add(LayerType.FloorCloudFigure2, 1);
            connectionModeOpacityValues.Add(LayerType.OffBoardCloudFigure2, 1);
            connectionModeOpacityValues.Add(LayerType.CNCFigure2, 1);
            connectionModeOpacityValues.Add(LayerType.LegendRectangle, 1);
            connectionModeOpacityValues.Add(LayerType.RoomPseudoFigure, 1);
            connectionModeOpacityValues.Add(LayerType.ControlZonePseudoFigure, 1);
            connectionModeOpacityValues.Add(LayerType.DaylightZonePseudoFigure, 1);
            connectionModeOpacityValues.Add(LayerType.ConnectionsPseudoFigure, 1);
            connectionModeOpacityValues.Add(LayerType.FloorCloudPsuedoFigure, 1);
            connectionModeOpacityValues.Add(LayerType.OpenWell, 1);
            connectionModeOpacityValues.Add(LayerType.ConnectionLabel, 1);
            connectionModeOpacityValues.Add(LayerType.Connectionline, 1);
            connectionModeOpacityValues.Add(LayerType.ControlZone, 1);
            connectionModeOpacityValues.Add(LayerType.GreenAreaFigure, 1);
            connectionModeOpacityValues.Add(LayerType.GreenScreenPowerDistFigure, 1);
            connectionModeOpacityValues.Add(LayerType.ShadeGroupFigure, 1);
            connectionModeOpacityValues.Add(LayerType.cloudLabel, 1);
            connectionModeOpacityValues.Add(LayerType.ShadeFigure, 1);
            connectionModeOpacityValues.Add(LayerType.DaylightZonePattern2, 1);
            connectionModeOpacityValues.Add(LayerType.cloudText, 1);
            connectionModeOpacityValues.Add(LayerType.EnergyReductionFigure, 1);
            connectionModeOpacityValues.Add(LayerType.MeasurementPointGroup2, 1);
            connectionModeOpacityValues.Add(LayerType.DaylightZone2, 1);
        }

        /// <summary>
        /// intialize opacity value for all the layer type for zoning mode
        /// </summary>
        void IntializeZoneModeValue()
        {
            // Zoning table: general layers are faded to 0.05 and Background is 0.8.
            // ApplyLayerOpactiyFor later raises eight of these layers back to 1 for shapes with
            // the Zoning feature type.
            zoneModeOpacityValues = new Dictionary<LayerType, double>();

            zoneModeOpacityValues.Add(LayerType.Background, 0.8);
            zoneModeOpacityValues.Add(LayerType.Column, 0.05);
            zoneModeOpacityValues.Add(LayerType.ConnectionFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.FloorCloudFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.OffBoardCloudFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.CNCFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.DaylightZonePattern, 0.05);
            zoneModeOpacityValues.Add(LayerType.GreenScreenWiRouting, 0.05);
            zoneModeOpacityValues.Add(LayerType.cloudPoly, 0.05);
            zoneModeOpacityValues.Add(LayerType.DaylightZone, 0.05);
            zoneModeOpacityValues.Add(LayerType.MeasurementPointGroup, 0.05);
            zoneModeOpacityValues.Add(LayerType.MeasurementPointGroupFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.Room, 0.05);
            zoneModeOpacityValues.Add(LayerType.ControlZone, 0.05);
            zoneModeOpacityValues.Add(LayerType.Connectionline, 0.05);
            zoneModeOpacityValues.Add(LayerType.LegendRectangle, 0.05);
            zoneModeOpacityValues.Add(LayerType.RoomPseudoFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.ControlZonePseudoFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.DaylightZonePseudoFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.ConnectionsPseudoFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.FloorCloudPsuedoFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.ConnectionPoint, 0.05);
            zoneModeOpacityValues.Add(LayerType.OpenWell, 0.05);
            zoneModeOpacityValues.Add(LayerType.ConnectionLabel, 0.05);
            zoneModeOpacityValues.Add(LayerType.OVSFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.Edge, 0.05);
            zoneModeOpacityValues.Add(LayerType.Symbol, 0.05);
            zoneModeOpacityValues.Add(LayerType.Corridor, 0.05);
            zoneModeOpacityValues.Add(LayerType.powerDistribution, 0.05);
            zoneModeOpacityValues.Add(LayerType.GreenScreenPowerDistFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.ShadeGroupFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.cloudLabel, 0.05);
            zoneModeOpacityValues.Add(LayerType.ShadeFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.DaylightZonePattern2, 0.05);
            zoneModeOpacityValues.Add(LayerType.cloudText, 0.05);
            zoneModeOpacityValues.Add(LayerType.EnergyReductionFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.BackgroundMask, 0.05);
            zoneModeOpacityValues.Add(LayerType.GreenAreaFigure, 0.05);
            zoneModeOpacityValues.Add(LayerType.CNCPattern, 0.05);
            zoneModeOpacityValues.Add(LayerType.CNCPseudoFigure, 0.05);
            // These pattern layers stay at 1 in zoning mode while the surrounding figures fade, so
            // the patterns remain readable.
            zoneModeOpacityValues.Add(LayerType.GreenAreaPattern, 1);
            zoneModeOpacityValues.Add(LayerType.FloorCloudPattern2, 1);
            zoneModeOpacityValues.Add(LayerType.FloorCloudPattern, 1);
            zoneModeOpacityValues.Add(LayerType.MeasurementPointGroup2, 0.05);
            zoneModeOpacityValues.Add(LayerType.DaylightZone2, 0.05);
            // The layers whose names end in Figure2 also stay fully opaque in zoning mode, unlike
            // their counterparts without the suffix, which are set to 0.05 above.
            zoneModeOpacityValues.Add(LayerType.FloorCloudFigure2, 1);
            zoneModeOpacityValues.Add(LayerType.OffBoardCloudFigure2, 1);
            zoneModeOpacityValues.Add(LayerType.CNCFigure2, 1);
        }

        void IntializePowerAssignmentMode()
        {
            // Power assignment table. It is filled like the zoning table, but the pattern and
            // Figure2 layers are faded as well, and ConnectionPoint stays at 1.
            powerAssignmentModeOpacityValues = new Dictionary<LayerType, double>();

            powerAssignmentModeOpacityValues.Add(LayerType.Background, 0.8);
            powerAssignmentModeOpacityValues.Add(LayerType.Column, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.ConnectionFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.FloorCloudFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.OffBoardCloudFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.CNCFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.DaylightZonePattern, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.GreenScreenWiRouting, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.cloudPoly, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.DaylightZone, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.MeasurementPointGroup, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.MeasurementPointGroupFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.Room, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.ControlZone, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.Connectionline, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.LegendRectangle, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.RoomPseudoFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.ControlZonePseudoFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.DaylightZonePseudoFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.ConnectionsPseudoFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.FloorCloudPsuedoFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.OpenWell, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.ConnectionLabel, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.OVSFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.Edge, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.Symbol, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.Corridor, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.powerDistribution, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.GreenScreenPowerDistFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.ShadeGroupFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.cloudLabel, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.ShadeFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.DaylightZonePattern2, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.cloudText, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.EnergyReductionFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.BackgroundMask, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.GreenAreaFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.CNCPattern, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.CNCPseudoFigure, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.GreenAreaPattern, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.FloorCloudPattern2, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.FloorCloudPattern, 0.05);
            //Ticket#1342178: Power assignment mode error after launch tool
            powerAssignmentModeOpacityValues.Add(LayerType.EMTemplateFigure, 0.05);
            // Because BackgroundFigure is listed, GetOpactiyForLayerInMode returns 0.05 from here
            // for non-Connection shapes and does not use the fallback. SetOpactiyForCurrentMode
            // still applies that value only to the fill.
            powerAssignmentModeOpacityValues.Add(LayerType.BackgroundFigure, 0.05);
            // ConnectionPoint is the one layer at full opacity in this table. Shapes flagged
            // Connection get 1 as well through the feature-type check.
            powerAssignmentModeOpacityValues.Add(LayerType.ConnectionPoint, 1);
            powerAssignmentModeOpacityValues.Add(LayerType.MeasurementPointGroup2, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.DaylightZone2, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.FloorCloudFigure2, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.OffBoardCloudFigure2, 0.05);
            powerAssignmentModeOpacityValues.Add(LayerType.CNCFigure2, 0.05);
        }
        /// <summary>
        /// Opacity value in circuite reorder mode.
        /// </summary>
        void IntializeCircuitReOrderMode()
        {
            // Circuit reorder table. It lists the same layers as the power assignment table plus
            // BaseSheet, and differs in ConnectionPoint, which is faded here, and in OpenWell.
            circuitReOrderModeOpacityValues = new Dictionary<LayerType, double>();

            circuitReOrderModeOpacityValues.Add(LayerType.Background, 0.8);
            circuitReOrderModeOpacityValues.Add(LayerType.Column, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.ConnectionFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.FloorCloudFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.OffBoardCloudFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.CNCFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.DaylightZonePattern, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.GreenScreenWiRouting, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.cloudPoly, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.DaylightZone, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.MeasurementPointGroup, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.MeasurementPointGroupFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.Room, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.ControlZone, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.Connectionline, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.LegendRectangle, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.RoomPseudoFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.ControlZonePseudoFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.DaylightZonePseudoFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.ConnectionsPseudoFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.FloorCloudPsuedoFigure, 0.05);
            // OpenWell is 0.25 here, a step above the 0.05 used for the other faded layers.
            circuitReOrderModeOpacityValues.Add(LayerType.OpenWell, 0.25);
            circuitReOrderModeOpacityValues.Add(LayerType.ConnectionLabel, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.OVSFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.Edge, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.Symbol, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.Corridor, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.powerDistribution, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.GreenScreenPowerDistFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.ShadeGroupFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.cloudLabel, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.ShadeFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.DaylightZonePattern2, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.cloudText, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.EnergyReductionFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.BackgroundMask, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.GreenAreaFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.CNCPattern, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.CNCPseudoFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.GreenAreaPattern, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.FloorCloudPattern2, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.FloorCloudPattern, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.EMTemplateFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.BackgroundFigure, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.ConnectionPoint, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.MeasurementPointGroup2, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.DaylightZone2, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.FloorCloudFigure2, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.OffBoardCloudFigure2, 0.05);
            circuitReOrderModeOpacityValues.Add(LayerType.CNCFigure2, 0.05);
            // BaseSheet is listed only in this table and in the area template and RFI tables. In
            // the other modes its lookup falls to a fallback, which returns NaN for it.
            circuitReOrderModeOpacityValues.Add(LayerType.BaseSheet, 1);
            
        }

        void InitializeAreaTemplateModeOpacityValues()
        {
            // Area template table: structural layers such as Column, at 0.6, and Background stay
            // visible, BaseSheet is at 1, and connection, room and zone layers are set to 0.
            areaTemplateModeOpacityValues = new Dictionary<LayerType, double>();
            areaTemplateModeOpacityValues.Add(LayerType.Background, 0.80);

            areaTemplateModeOpacityValues.Add(LayerType.Column, 0.60);
            areaTemplateModeOpacityValues.Add(LayerType.BaseSheet, 1.00);
            areaTemplateModeOpacityValues.Add(LayerType.ConnectionFigure, 0.80);
            areaTemplateModeOpacityValues.Add(LayerType.FloorCloudFigure, 0.80);
            areaTemplateModeOpacityValues.Add(LayerType.OffBoardCloudFigure, 0.80);
            areaTemplateModeOpacityValues.Add(LayerType.CNCFigure, 0.80);
            areaTemplateModeOpacityValues.Add(LayerType.DaylightZonePattern, 0.80);
            areaTemplateModeOpacityValues.Add(LayerType.GreenScreenWiRouting, 0.80);
            areaTemplateModeOpacityValues.Add(LayerType.cloudPoly, 0.80);
            areaTemplateModeOpacityValues.Add(LayerType.DaylightZone, 0.80);
            // The layers at 0 are hidden completely in this mode. Shapes on them with the
            // Container flag still get 1 through the lookup.
            areaTemplateModeOpacityValues.Add(LayerType.MeasurementPointGroup, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.MeasurementPointGroupFigure, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.Room, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.ControlZone, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.Connectionline, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.LegendRectangle, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.RoomPseudoFigure, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.ControlZonePseudoFigure, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.DaylightZonePseudoFigure, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.ConnectionsPseudoFigure, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.FloorCloudPsuedoFigure, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.ConnectionPoint, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.OpenWell, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.ConnectionLabel, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.OVSFigure, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.Edge, 0.00);
            areaTemplateModeOpacityValues.Add(LayerType.Symbol, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.Corridor, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.powerDistribution, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.GreenScreenPowerDistFigure, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.ShadeGroupFigure, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.cloudLabel, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.ShadeFigure, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.DaylightZonePattern2, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.cloudText, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.EnergyReductionFigure, 0.8);
            areaTemplateModeOpacityValues.Add(LayerType.BackgroundMask, 0.8);                //24                      
            //OPC: 1517224 - Corridor markup visible while moving a column in an AT
            areaTemplateModeOpacityValues.Add(LayerType.GreenAreaFigure, 0.8);               //35
          
            areaTemplateModeOpacityValues.Add(LayerType.CNCPattern, 0.8);                    //22
            // CNCPseudoFigure is 0 here, although the CNC pattern and figure layers around it are
            // 0.8.
            areaTemplateModeOpacityValues.Add(LayerType.CNCPseudoFigure, 0.0);               //23
            areaTemplateModeOpacityValues.Add(LayerType.GreenAreaPattern,0.8);               //21
            areaTemplateModeOpacityValues.Add(LayerType.FloorCloudPattern2, 0.8);            //5
            areaTemplateModeOpacityValues.Add(LayerType.FloorCloudFigure2, 0.8);             //64
            areaTemplateModeOpacityValues.Add(LayerType.OffBoardCloudFigure2, 0.8);          //63
            areaTemplateModeOpacityValues.Add(LayerType.CNCFigure2, 0.8);                    //71
            areaTemplateModeOpacityValues.Add(LayerType.FloorCloudPattern, 0.8);             //4

            // BackgroundFigure is listed here, so the lookup returns 0.8 from the table.
            // ApplyLayerOpactiyFor sets it with the Full option because this mode has no
            // BackgroundFigure override.
            areaTemplateModeOpacityValues.Add(LayerType.BackgroundFigure,0.8);             //1          
            
            areaTemplateModeOpacityValues.Add(LayerType.MeasurementPointGroup2, 0.8);       //58 
            areaTemplateModeOpacityValues.Add(LayerType.DaylightZone2, 0.8);                //75 
        }

        /// <summary>
        /// OPC: 1427060 - Riser diagram on layer
        /// </summary>
        void InitializeRFIModeOpacityValues()
        {
            // RFI table, also used for AreaSelection. It lists the same layers as the area
            // template table, with 0.5 in place of most 0.8 values, keeps Background at 0.8,
            // BaseSheet at 1 and the hidden layers at 0, and gives BackgroundFigure 1.0.
            rfiModeOpacityValues = new Dictionary<LayerType, double>();
            rfiModeOpacityValues.Add(LayerType.Background, 0.80);

            rfiModeOpacityValues.Add(LayerType.Column, 0.5);
            rfiModeOpacityValues.Add(LayerType.BaseSheet, 1.0);
            rfiModeOpacityValues.Add(LayerType.ConnectionFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.FloorCloudFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.OffBoardCloudFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.CNCFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.DaylightZonePattern, 0.5);
            rfiModeOpacityValues.Add(LayerType.GreenScreenWiRouting, 0.5);
            rfiModeOpacityValues.Add(LayerType.cloudPoly, 0.5);
            rfiModeOpacityValues.Add(LayerType.DaylightZone, 0.5);
            rfiModeOpacityValues.Add(LayerType.MeasurementPointGroup, 0.00);
            rfiModeOpacityValues.Add(LayerType.MeasurementPointGroupFigure, 0.00);
            rfiModeOpacityValues.Add(LayerType.Room, 0.00);
            rfiModeOpacityValues.Add(LayerType.ControlZone, 0.00);
            rfiModeOpacityValues.Add(LayerType.Connectionline, 0.00);
            rfiModeOpacityValues.Add(LayerType.LegendRectangle, 0.00);
            rfiModeOpacityValues.Add(LayerType.RoomPseudoFigure, 0.00);
            rfiModeOpacityValues.Add(LayerType.ControlZonePseudoFigure, 0.00);
            rfiModeOpacityValues.Add(LayerType.DaylightZonePseudoFigure, 0.00);
            rfiModeOpacityValues.Add(LayerType.ConnectionsPseudoFigure, 0.00);
            rfiModeOpacityValues.Add(LayerType.FloorCloudPsuedoFigure, 0.00);
            rfiModeOpacityValues.Add(LayerType.OpenWell, 0.00);
            rfiModeOpacityValues.Add(LayerType.ConnectionLabel, 0.00);
            rfiModeOpacityValues.Add(LayerType.Edge, 0.00);
            rfiModeOpacityValues.Add(LayerType.CNCPseudoFigure, 0.0);
            rfiModeOpacityValues.Add(LayerType.ConnectionPoint, 0.00);
            rfiModeOpacityValues.Add(LayerType.OVSFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.Symbol, 0.5);
            rfiModeOpacityValues.Add(LayerType.Corridor, 0.5);
            rfiModeOpacityValues.Add(LayerType.powerDistribution, 0.5);
            rfiModeOpacityValues.Add(LayerType.GreenScreenPowerDistFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.ShadeGroupFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.cloudLabel, 0.5);
            rfiModeOpacityValues.Add(LayerType.ShadeFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.DaylightZonePattern2, 0.5);
            rfiModeOpacityValues.Add(LayerType.cloudText, 0.5);
            rfiModeOpacityValues.Add(LayerType.EnergyReductionFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.BackgroundMask, 0.5);
            rfiModeOpacityValues.Add(LayerType.GreenAreaFigure, 0.5);
            rfiModeOpacityValues.Add(LayerType.CNCPattern, 0.5);
            rfiModeOpacityValues.Add(LayerType.GreenAreaPattern, 0.5);
            rfiModeOpacityValues.Add(LayerType.FloorCloudPattern2, 0.5);
            rfiModeOpacityValues.Add(LayerType.FloorCloudFigure2, 0.5);
            rfiModeOpacityValues.Add(LayerType.OffBoardCloudFigure2, 0.5);
            rfiModeOpacityValues.Add(LayerType.CNCFigure2, 0.5);
            rfiModeOpacityValues.Add(LayerType.FloorCloudPattern, 0.5);
            // BackgroundFigure is fully opaque in RFI mode. No override follows in
            // ApplyLayerOpactiyFor, so this value reaches the canvas unchanged.
            rfiModeOpacityValues.Add(LayerType.BackgroundFigure, 1.0);
            rfiModeOpacityValues.Add(LayerType.MeasurementPointGroup2, 0.5);
            rfiModeOpacityValues.Add(LayerType.DaylightZone2, 0.5);
        }

       
        void IntializeDaylightingModeValue()
        {
            // Daylighting table. It fades general layers to 0.05 but keeps CNCPattern, the cloud
            // and green area patterns, and the Figure2 layers at 1.
            daylightingModeOpacityValues = new Dictionary<LayerType, double>();

            daylightingModeOpacityValues.Add(LayerType.Background, 0.8);
            daylightingModeOpacityValues.Add(LayerType.Column, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ConnectionFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.FloorCloudFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.OffBoardCloudFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.CNCFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.DaylightZonePattern, 0.05);
            daylightingModeOpacityValues.Add(LayerType.GreenScreenWiRouting, 0.05);
            daylightingModeOpacityValues.Add(LayerType.cloudPoly, 0.05);
            daylightingModeOpacityValues.Add(LayerType.DaylightZone, 0.05);
            daylightingModeOpacityValues.Add(LayerType.MeasurementPointGroup, 0.05);
            daylightingModeOpacityValues.Add(LayerType.MeasurementPointGroupFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.Room, 0.05);
            daylightingModeOpacityValues.Add(LayerType.LegendRectangle, 0.05);
            daylightingModeOpacityValues.Add(LayerType.RoomPseudoFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ControlZonePseudoFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.DaylightZonePseudoFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ConnectionsPseudoFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.FloorCloudPsuedoFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.OpenWell, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ConnectionPoint, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ConnectionLabel, 0.05);
            daylightingModeOpacityValues.Add(LayerType.OVSFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.Edge, 0.05);
            daylightingModeOpacityValues.Add(LayerType.Symbol, 0.05);
            daylightingModeOpacityValues.Add(LayerType.Corridor, 0.05);
            daylightingModeOpacityValues.Add(LayerType.powerDistribution, 0.05);
            daylightingModeOpacityValues.Add(LayerType.GreenScreenPowerDistFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ShadeGroupFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.cloudLabel, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ShadeFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.DaylightZonePattern2, 0.05);
            daylightingModeOpacityValues.Add(LayerType.cloudText, 0.05);
            daylightingModeOpacityValues.Add(LayerType.EnergyReductionFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.BackgroundMask, 0.05);
            daylightingModeOpacityValues.Add(LayerType.GreenAreaFigure, 0.05);
            daylightingModeOpacityValues.Add(LayerType.ControlZone, 0.05);
            daylightingModeOpacityValues.Add(LayerType.Connectionline, 0.05);
            // CNCPattern is at 1 only in this table. Zoning, power assignment and circuit reorder
            // fade it to 0.05.
            daylightingModeOpacityValues.Add(LayerType.CNCPattern, 1);
            daylightingModeOpacityValues.Add(LayerType.GreenAreaPattern, 1);
            daylightingModeOpacityValues.Add(LayerType.FloorCloudPattern2, 1);
            daylightingModeOpacityValues.Add(LayerType.FloorCloudFigure2, 1);
            daylightingModeOpacityValues.Add(LayerType.OffBoardCloudFigure2, 1);
            daylightingModeOpacityValues.Add(LayerType.CNCFigure2, 1);
            daylightingModeOpacityValues.Add(LayerType.FloorCloudPattern, 1);
            daylightingModeOpacityValues.Add(LayerType.MeasurementPointGroup2, 0.05);
            daylightingModeOpacityValues.Add(LayerType.DaylightZone2, 0.05);

        }
        /// <summary>
        /// initialize default opacity values for limited layer type
        /// may be changed later - as per the requirement.
        /// </summary>
        void InitializeDefaultModeValues()
        {
            // Only ConnectionLabel is listed. Any layer added here will be applied by the default
            // branch of ApplyLayerOpactiyFor, because that branch walks every LayerType and writes
            // the ones found here.
            defaultModeOpacityValues = new Dictionary<LayerType, double>();
            defaultModeOpacityValues.Add(LayerType.ConnectionLabel,1);         
        }

        /// <summary>
        /// Gives custom opactiy for the layer in the connection mode.
        /// there are general layers which exists in all modes with some exception in the opacity like
        /// backgroud layer opacity is calculated on the basis of current opacity and should not changed from the initial value
        /// </summary>
        double GetCustomValueForConnectionMode(LayerType layerType)
        {
            // This fallback gives a value only for BackgroundFigure, at 0.05. Any other missing
            // layer gets NaN, so the caller keeps its starting opacity.
            double opacity = double.NaN;
            if (layerType == LayerType.BackgroundFigure)
                opacity = 0.05;//OPC: 1475419 - F4 initial opacity value isn't any different
            return opacity;
        }

        /// <summary>
        /// Gives custom opactiy for the layer in the zoning mode.
        /// there are general layers which exists in all modes with some exception in the opacity like
        /// backgroud layer opacity is calculated on the basis of current opacity and should not changed from the initial value
        /// </summary>
        double GetCustomValueForZoneMode(LayerType layerType)
        {
            // The zone fallback delegates to the connection fallback, so zoning and power
            // assignment give the same answers as connect mode for layers missing from their
            // tables.
            return GetCustomValueForConnectionMode(layerType);
        }

        /// <summary>
        /// Gives custom opactiy for the layer in the daylighting mode.
        /// there are general layers which exists in all modes with some exception in the opacity like
        /// polygonal layers,daylighting/measurementpointgroup hatching layers and backgroud layer 
        /// </summary>
        double GetCustomValueForDaylightingMode(LayerType layerType)
        {
            // This fallback is used only after the daylighting table has no entry for the layer.
            // It returns 0.05 for BackgroundFigure, 1 for the listed layers, and NaN for
            // everything else.
            double opacity = double.NaN;
            switch (layerType)
            {
                ///OPC: 1475419 - F4 initial opacity value isn't any different
                case LayerType.BackgroundFigure:
                    opacity = 0.05;
                    break;
                // These layers get 1 when they reach this fallback, the same value
                // ApplyLayerOpactiyFor sets for these layers with the Daylight feature type.
                case LayerType.Column://column
                case LayerType.ConnectionFigure:
                case LayerType.DaylightZone:
                case LayerType.cloudPoly:
                case LayerType.MeasurementPointGroup:
                case LayerType.MeasurementPointGroup2:
                case LayerType.DaylightZone2:
                    opacity = 1;
                    break;
                default:
                    break;
            }
            return opacity;
        }
        /// <summary>
        /// It gives custom opacity for the layer in the current active mode(Area template,Riser)
        /// </summary>
        double GetCustomValueForAreaTemplateMode(LayerType layerType)
        {
            // Unlike the other fallbacks, this one defaults to 0.05 instead of NaN, so any layer
            // missing from the area template table is faded rather than left at its canvas value.
            double opacity = double.NaN;
            switch (layerType)
            {
                ///OPC: 1475419 - F4 initial opacity value isn't any different
                // Do not change the base sheet opacity.
                case LayerType.BackgroundFigure:
                // BackgroundFigure and BaseSheetOutline get 0.80, the same value the area template
                // table gives Background.
                case LayerType.BaseSheetOutline:
                    opacity = 0.80;
                    break;
                // The Riser layer returns NaN, so its shapes keep their starting opacity in
                // AreaTemplate and Riser modes.
                case LayerType.Riser:
                    break;
                default:
                    // For example, a Symbol shape would read 0.8 from the table, but a LayerType
                    // listed in none of the area template entries and none of the cases above gets
                    // 0.05 here.
                    opacity = 0.05;
                    break;
            }
            return opacity;
        }
        #endregion

    }
}
