/*
 * Chooses the colours and shape configurations used to draw one graphical object's labels on the
 * floor plan. The constructor reads the object's first assigned ballast link and the interface
 * flag once. From these it fixes every configuration property, taking each from the shared
 * FloorPlanShapeConfigurationManager. Each Get...Style method then picks colours in priority
 * order. When the drawing type preserves connections and the zoning layer for the controller type
 * is on, zone colours are used, or grey when there is no zone colour. Otherwise the colours of an
 * associated link that needs colour association are used, and failing that, a fixed default.
 * Colour strings from zones and links are parsed by StringToColor.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class SwitchLegStyleProvider
    {
        /// <summary>
        /// Captured once at construction. When layerControllerType is null, every zoning-layer
        /// check below is false, so the layer-dependent style methods never return zone colours.
        /// </summary>
        private GraphicalObjectBase graphicalObject;
        private LayerControlerType? layerControllerType;
        private DrawingType drawingType;

        /// <summary>
        /// The order matters. Fixture configs are set first from the ballast link, then the
        /// interface-dependent configs, which may be overridden for white-tuning objects. A later
        /// change in assignment is not picked up, because all properties are set only here; a new
        /// provider is needed.
        /// </summary>
        public SwitchLegStyleProvider(GraphicalObjectBase graphicalObject, LayerControlerType? layerControllerType, DrawingType drawingType, bool isInterfaceOrElcdAssigned )
        {
            this.graphicalObject = graphicalObject;
            this.layerControllerType = layerControllerType;
            this.drawingType = drawingType;
            SetupConfigsDependingOnFixtureAssignedOnLoop();
            SetupConfigsDependingOnInterfaceAssigned(isInterfaceOrElcdAssigned);
            DaylightRowConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.DaylightRowConfiguration;
            UndefinedFixtureNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.UndefinedFixtureRectangleConfiguration;
        }

        /// <summary>
        /// These configs come from the shared configuration manager and stay fixed for the
        /// provider's lifetime, since their setters are private and used only during construction.
        /// </summary>
        public FixtureShapeConfiguration UndefinedFixtureNameConfig { get; private  set; } 
        public FixtureShapeConfiguration FixtureNameConfig { get; private set; } 

        public FixtureShapeConfiguration FixtureQuantityConfig { get; private set; }

        /// <summary>
        /// Always the on-fixture ballast number configuration, whatever the interface flag.
        /// BallastNumberConfig is the one that follows the interface assignment.
        /// </summary>
        public FixtureShapeConfiguration FixtureLoadNumberConfig { get; private set; }

        public FixtureShapeConfiguration BallastNumberConfig { get; private set; } 
        public FixtureShapeConfiguration LoopNameConfig { get; private set; }

        public FixtureShapeConfiguration DaylightRowConfig { get; private set; } 

        /// <summary>
        /// Chooses the on-interface or on-fixture variant for both the loop name and the ballast
        /// number, driven by the caller's flag.
        /// </summary>
        private void SetupConfigsDependingOnInterfaceAssigned(bool isInterfaceOrElcdAssigned)
        {
            if (isInterfaceOrElcdAssigned)
            {
                LoopNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.LoopNameOnInterfaceConfiguration;
                BallastNumberConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.BallastNumberOnInterfaceConfiguration;
            }
            else
            {
                LoopNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.LoopNameOnFixtureConfiguration;
                BallastNumberConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.BallastNumberOnFixtureConfiguration;
            }

            // White-tuning objects always get the on-fixture ballast number config. For example,
            // with isInterfaceOrElcdAssigned true, LoopNameConfig stays on-interface but
            // BallastNumberConfig is switched back to on-fixture.
            if(graphicalObject != null && graphicalObject.IsWhiteTuningGraphicalObject())
            {
                BallastNumberConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.BallastNumberOnFixtureConfiguration;
            }
        }

        /// <summary>
        /// Uses the loop-assigned rectangle and quantity variants only when a first ballast link
        /// exists and it requires graphical colour association. A missing link, or a link not
        /// needing association, gives the plain variants.
        /// </summary>
        private void SetupConfigsDependingOnFixtureAssignedOnLoop()
        {
            Link link = this.graphicalObject.GetFirstAssignedBallastLink();
            if (this.graphicalObject != null && link != null)
            {
                if (link.IsGraphicalLinkColorAssociationRequired(false))
                {
                    FixtureNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureRectangleAssignedOnLoopConfiguration;
                    FixtureQuantityConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureQuantityAssignedOnLoopConfiguration;
                }
                else
                {
                    FixtureNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureRectangleConfiguration;
                    FixtureQuantityConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureQuantityConfiguration;
                }
            }
            else
            {
                FixtureNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureRectangleConfiguration;
                FixtureQuantityConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureQuantityConfiguration;

            }
            // The load number config does not depend on the link branch above; it is set the same
            // way in every case.
            FixtureLoadNumberConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.BallastNumberOnFixtureConfiguration;

        }

        /// <summary>
        /// Priority order for the fixture name colours. Zoning layer on: zone colours, or a grey
        /// pair when zoneColorInfo is null, and link colours are then never consulted. Otherwise a
        /// link needing colour association supplies all three colours. Only if neither applies does
        /// the HVAC drawing type or the fixed default decide. For example, a preserving drawing
        /// with the zoning layer off and no link, drawn as HVAC, gets GetHVACStyle.
        /// </summary>
        public SwitchLegStyleVO GetFixtureNameStyle(ZoneColorInfo zoneColorInfo, SwitchlegDrawingType switchlegDrawingType)
        {
            if (drawingType.PreserveConnections())
            {
                if (layerControllerType.HasValue && Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControllerType.Value, DomainObjects.FloorPlan.LayerType.ZoningLayer, null).LayerState == DomainObjects.FloorPlan.LayerState.On)
                {
                    if (zoneColorInfo != null)
                    {
                        // The background comes from the zone-mode configuration, not from the zone
                        // colour. Only the emergency background and font colour come from the
                        // zone's fixture colour.
                        return new SwitchLegStyleVO { Background = Singleton<FloorPlanShapeConfigurationManager>.Instance.BackgroundColorInZoneModeConfiguration.ColorName.BackgroundColor, EmergencyBackground = StringToColor(zoneColorInfo.FixtureColor.EmergencyColor), Foreground = StringToColor(zoneColorInfo.FixtureColor.FontColor) };
                    }
                    else
                    {
                        return new SwitchLegStyleVO { Background = Color.FromRgb(178, 178, 178), EmergencyBackground = Color.FromRgb(210, 210, 210), Foreground = this.FixtureNameConfig.ColorName.ForegroundColor };
                    }
                }
                // Fixtures should only display the colors for the assigned ballast link if they do not have a zone color
                Link link = this.graphicalObject.GetFirstAssignedBallastLink();
                // The link is looked up again here, not cached from the constructor, so the
                // current link's colour info is used at draw time.
                if (link != null && link.IsGraphicalLinkColorAssociationRequired(false))
                {
                    return new SwitchLegStyleVO { Background = StringToColor(link.LinkColorInfo.BackgroundColor), EmergencyBackground = StringToColor(link.LinkColorInfo.EmergencyColor), Foreground = StringToColor(link.LinkColorInfo.FontColor) };
                }
            }

            // Reached only when no zone or link colour applied, or when the drawing type does not
            // preserve connections.
            if (switchlegDrawingType == SwitchlegDrawingType.HVAC)
            {
                return GetHVACStyle();
            }

            return new SwitchLegStyleVO { Background = Color.FromRgb(8, 188, 255), EmergencyBackground = Color.FromRgb(192, 192, 192), Foreground = this.FixtureNameConfig.ColorName.ForegroundColor };
        }
        /// <summary>
        /// Fixed HVAC colours, independent of zones, links and configuration.
        /// </summary>
        internal SwitchLegStyleVO GetHVACStyle()
        {
            return new SwitchLegStyleVO { Background = Color.FromRgb(168, 32, 110), EmergencyBackground = Color.FromRgb(192, 192, 192), Foreground = System.Windows.Media.Colors.White };
        }
        /// <summary>
        /// Resolves the link used for colouring in this order. A SwitchLeg uses its own ballast
        /// link. An Emitter whose parent is a SmartLamp uses the lamp's first assigned link, and
        /// any other Emitter uses its own ballast link. If still null, the first link of the
        /// auto-associated controller device is used, but only when that device's model is a
        /// ClearConnect type X device. EmergencyBackground is never set, so it is left at the
        /// default Color.
        /// </summary>
        public SwitchLegStyleVO GetBallastNumberAndLoopNameStyle(IZonable zonable)
        {
            SwitchLeg switchLeg = zonable as SwitchLeg;
            Emitter emitter = zonable as Emitter;
            Link link = null;

            if (drawingType.PreserveConnections())
            {
                if (layerControllerType.HasValue && Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControllerType.Value, DomainObjects.FloorPlan.LayerType.ZoningLayer, null).LayerState == DomainObjects.FloorPlan.LayerState.On)
                {
                    Zone zone = zonable.AssociatedZone;
                    // A zone whose colour is not supported is drawn grey, the same as no zone at
                    // all.
                    if (zone != null && zone.IsZoneColorSupported)
                    {
                        return new SwitchLegStyleVO { Background = StringToColor(zone.ZoneColor.FixtureColor.BackgroundColor), Foreground = StringToColor(zone.ZoneColor.FixtureColor.FontColor) };
                    }
                    else
                    {
                        return new SwitchLegStyleVO { Background = Color.FromRgb(178, 178, 178), Foreground = this.FixtureNameConfig.ColorName.ForegroundColor };
                    }
                }
                if (switchLeg != null)
                {
                    link = switchLeg.AssociatedBallastLink;
                }
                else if (emitter != null)
                {
                    SmartLamp smartLamp = emitter.BelridorParent as SmartLamp;
                    if (smartLamp != null)
                    {
                        link = smartLamp.GetLinksAssignedTo().FirstOrDefault();
                    }
                    else
                    {
                        link = emitter.AssociatedBallastLink;
                    }
                }
                // The auto-associated device is fetched a second time on the following lines
                // instead of reusing controllerDevice.
                if (link == null)
                {
                    DomainDeviceBase controllerDevice = zonable.GetAutoAssociatedControllerDevice();
                    if (controllerDevice != null && controllerDevice.ModelInfo.IsClearConnectTypeXDevice())
                    {
                        link = zonable.GetAutoAssociatedControllerDevice().GetLinksAssignedTo().FirstOrDefault();
                    }
                }

                if (link != null && link.IsGraphicalLinkColorAssociationRequired(false))
                {
                    return new SwitchLegStyleVO { Background = StringToColor(link.LinkColorInfo.BackgroundColor), Foreground = StringToColor(link.LinkColorInfo.FontColor) };
                }
            }

            return new SwitchLegStyleVO { Background = Color.FromRgb(8, 188, 255), Foreground = this.FixtureNameConfig.ColorName.ForegroundColor };
        }

        /// <summary>
        /// Unlike the name and ballast styles, no link colours are considered here. Outside the
        /// zoning layer, the quantity label always gets the fixed default background.
        /// </summary>
        public SwitchLegStyleVO GetFixtureQuantityStyle(ZoneColorInfo zoneColor)
        {
            if (drawingType.PreserveConnections())
            {
                if (layerControllerType.HasValue && Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControllerType.Value, DomainObjects.FloorPlan.LayerType.ZoningLayer, null).LayerState == DomainObjects.FloorPlan.LayerState.On)
                {
                    if (zoneColor != null)
                    {
                        return new SwitchLegStyleVO { Background = StringToColor(zoneColor.FixtureColor.BackgroundColor), Foreground = StringToColor(zoneColor.FixtureColor.FontColor) };
                    }
                    else
                    {
                        return new SwitchLegStyleVO { Background = Color.FromRgb(178, 178, 178), Foreground = this.FixtureNameConfig.ColorName.ForegroundColor };
                    }
                }
            }

            return new SwitchLegStyleVO { Background = Color.FromRgb(237, 125, 15), Foreground = this.FixtureNameConfig.ColorName.ForegroundColor };
        }

        /// <summary>
        /// This method does not check PreserveConnections, and it does not check
        /// IsZoneColorSupported. Any associated zone's fixture colours are used whenever the zoning
        /// layer is on. A null zonable or a missing zone falls through to the fixed default with
        /// black text.
        /// </summary>
        public SwitchLegStyleVO GetDaylightRowStyle(IZonable zonable)
        {
            if (layerControllerType.HasValue && Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControllerType.Value, DomainObjects.FloorPlan.LayerType.ZoningLayer, null).LayerState == DomainObjects.FloorPlan.LayerState.On)
            {
                if (zonable != null)
                {
                    Zone zone = zonable.AssociatedZone;
                    if (zone != null)
                    {
                        return new SwitchLegStyleVO { Background = StringToColor(zone.ZoneColor.FixtureColor.BackgroundColor), Foreground = StringToColor(zone.ZoneColor.FixtureColor.FontColor) };
                    }
                }
                
            }
            return new SwitchLegStyleVO { Background = Color.FromRgb(255, 97, 30), Foreground = System.Windows.Media.Colors.Black };
        }


        /// <summary>
        /// Uses the zone colour's own background and font colours rather than its FixtureColor.
        /// There is no layer or drawing-type check: any non-null zoneColor wins.
        /// </summary>
        public SwitchLegStyleVO GetZoneNameStyle(ZoneColorInfo zoneColor)
        {
            if (zoneColor != null)
            {
                return new SwitchLegStyleVO { Background = StringToColor(zoneColor.BackgroundColor), Foreground = StringToColor(zoneColor.FontColor) };
            }
            else
            {
                return new SwitchLegStyleVO { Background = Color.FromRgb(8, 188, 255), Foreground = System.Windows.Media.Colors.Black };
            }
        }

        /// <summary>
        /// ColorConverter accepts named colours and hex strings; a string it cannot recognise makes
        /// the conversion throw instead of returning a fallback.
        /// </summary>
        private System.Windows.Media.Color StringToColor(string colorStringValue)
        {
            return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorStringValue);
        }
    }
}
