/*
 * Turns floor-plan graphical items and related inputs into drawable canvas shapes, choosing each
 * shape's geometry, drawing strategy, layer and supported editing features.
 * CreateShapeFromGraphicalObject is the main entry point. It switches on the item's graphical type
 * and resolves drawing data from the caller, the item itself, or a report copy. It then derives
 * layer and feature flags from the associated domain objects and model infos, hands off to a
 * specific creator, and finally links the shape back to its item. Device and fixture layers come
 * from GetLayerType and GetLayerTypeForFixture, where later rules override earlier ones. The
 * remaining creators build connections, links, T-taps, labels and callouts on demand, and several
 * of them read sizes and colors from the shared FloorPlanShapeConfigurationManager singleton.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Microsoft.Extensions.Logging;
using PointData = Belridor.Gulliver.DomainObjects.PointData;

/// <summary>
///     Factory to create shapes out of domain objects
/// </summary>
[BelridorLogging]
public static class DrawingShapeCreator
{
    private class LogT { }
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

    /// <summary>
    ///     Create shape for a given <see cref="GraphicalObjectBase"/>
    /// </summary>
    /// <param name="graphicalItem">graphical object to create shape</param>
    /// <param name="drawingData"></param>
    /// <param name="drawingType"></param>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeFromGraphicalObject(GraphicalObjectBase graphicalItem, Belridor.Gulliver.DomainObjects.IDrawingData drawingData = null, DrawingType drawingType = DrawingType.DrawingOnCanvas)
    {
        // graphicalItem is dereferenced here, so a null item throws before any shape work starts.
        Log.LogDebug("Creating shape for object ID:{ObjectId}", graphicalItem.Id);

        // Stays null when the graphical type matches no case below; null is then returned and no
        // parent is set.
        Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape newShape = null;
        // Feature flags gathered per case; only the enclosure, device and sensor cases pass them
        // on, while the other creators set their own features.
        SupportedFeatureType supportedFeatureTypes = SupportedFeatureType.None;

        var graphicalType = graphicalItem.GraphicalItemType;

        switch (graphicalType)
        {
            case GraphicalItemType.Area:
                var areaItem = graphicalItem as GraphicalArea;
                // Caller-supplied drawing data wins; otherwise it is read from the area through
                // GetShapeDrawingData, which hands report drawing a copy and canvas drawing the
                // live data.
                if (drawingData is null)
                {
                    drawingData = GetShapeDrawingData(drawingType, areaItem);
                }

                newShape = CreateShapeFormGraphicalArea(drawingData, areaItem.Name);
                break;

            case GraphicalItemType.Enclosure:
                var lvPanelItem = graphicalItem as GraphicalEnclosure;
                // The ?? keeps any caller-supplied drawing data; the item's own DrawingData is
                // used only when none was passed, the same pattern the later cases follow.
                drawingData = drawingData ?? lvPanelItem.DrawingData;
                // These model infos only decide the layer through GetLayerType. For example, a
                // device container that is not a DIN-rail panel contributes both its own model
                // info and those of every enclosed device.
                var lModelInfo = new List<ModelInfo>();
                IGraphicalDomainObject lvPanelGraphicalObject = graphicalItem as IGraphicalDomainObject;
                // A plain panel is layered by its own model, while DIN-rail panels are layered
                // only by the devices they contain.
                if (!lvPanelGraphicalObject.IsLVOrQSDinRailPanel()) //LVPanel case
                {
                    lModelInfo.Add(lvPanelItem.AssociatedDomainObject.ModelInfo);
                }
                if (lvPanelGraphicalObject.IsLVOrQSDinRailPanel() || lvPanelGraphicalObject.IsDeviceContainer()) // Quicksetter Panel case
                {
                    lModelInfo.AddRange(lvPanelItem.AssociatedDomainObject.ObservableEnclosureDevices.Select(ed => ed.ModelInfo));
                }

                // Connection is granted only to enclosures that are not device containers;
                // containers get ToolTip and DeviceContainer instead.
                if (lvPanelGraphicalObject.IsDeviceContainer())
                {
                    supportedFeatureTypes |= SupportedFeatureType.ToolTip | SupportedFeatureType.DeviceContainer;
                }
                else
                {
                    supportedFeatureTypes |= SupportedFeatureType.Connection;
                }

                // The enclosure draws from a single image, and its layer honors drawingType, so a
                // contained LTE modem can select the report-only LTEModem layer.
                newShape = CreateShapeForGraphicalDevice(
                    drawingData: drawingData,
                    imageSources: new List<CanvasImage> { lvPanelItem.AssociatedDomainObject.GetCanvasImage() },
                    layerType: GetLayerType(lModelInfo, drawingType),
                    graphicalItemType: lvPanelItem.GraphicalItemType,
                    applicableSupportedFeatureType: supportedFeatureTypes,
                    drawingType);
                break;

            case GraphicalItemType.ControlStation:
                var csItem = graphicalItem as GraphicalControlStation;
                drawingData = drawingData ?? csItem.DrawingData;

                // Each feature is added when at least one device at the station qualifies, except
                // Connection, which any single custom device withholds. For example, a station
                // with one gangable device and one custom device gets GangedContainer but not
                // Connection.
                if (csItem.AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd.ModelInfo.ControlStationDeviceInfo.IsGangable))
                {
                    supportedFeatureTypes |= SupportedFeatureType.GangedContainer;
                }

                if (!csItem.AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd.IsCustomDevice))
                {
                    supportedFeatureTypes |= SupportedFeatureType.Connection;
                }

                if (csItem.AssociatedDomainObject.GetReceptacleControlStationDevices().Any(csd => csd.ModelInfo.IsReceptacleLoadDevice))
                {
                    supportedFeatureTypes |= SupportedFeatureType.Zoning;
                }

                if (csItem.AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd.IsDaylightingSensor))
                {
                    supportedFeatureTypes |= SupportedFeatureType.Daylight;
                }

                // One image per control station device is passed, in the order of
                // ObservableControlStationDevices; the layer is computed with the default canvas
                // drawing type because no drawingType is handed to GetLayerType.
                newShape = CreateShapeForGraphicalDevice(
                    drawingData: drawingData,
                    imageSources: csItem.AssociatedDomainObject.ObservableControlStationDevices.Select(csd => csd.GetCanvasImage()).ToList(),
                    layerType: GetLayerType(
                        modelinfos: csItem.AssociatedDomainObject.ObservableControlStationDevices.Select(csd => csd.ModelInfo)),
                    graphicalItemType: csItem.GraphicalItemType,
                    applicableSupportedFeatureType: supportedFeatureTypes,
                    drawingType);
                break;

            case GraphicalItemType.Sensor:
                var sensorItem = graphicalItem as GraphicalSensor;
                drawingData = drawingData ?? sensorItem.DrawingData;
                var sensorModelInfo = sensorItem.AssociatedDomainObject.ModelInfo;
                // Sensors always support Connection; Daylight is added only when the associated
                // sensor is a daylight sensor.
                supportedFeatureTypes |= SupportedFeatureType.Connection;

                if (sensorItem.AssociatedDomainObject.IsDaylightSensor)
                {
                    supportedFeatureTypes |= SupportedFeatureType.Daylight;
                }

                // The layer is computed for canvas drawing whatever drawingType is, so the
                // report-only LTEModem layer is never chosen for sensors.
                newShape = CreateShapeForGraphicalDevice(
                    drawingData: drawingData,
                    imageSources: new List<CanvasImage> { sensorItem.AssociatedDomainObject.GetCanvasImage() },
                    layerType: GetLayerType(modelinfos: new[] { sensorModelInfo }, DrawingType.DrawingOnCanvas),
                    graphicalItemType: sensorItem.GraphicalItemType,
                    applicableSupportedFeatureType: supportedFeatureTypes,
                    drawingType);
                break;

            case GraphicalItemType.FixtureAssignment:
                var fixtureItem = graphicalItem as GraphicalFixtureAssignment;
                drawingData = drawingData ?? fixtureItem.DrawingData;
                // Handed to the switch-leg creator empty; nothing in this method fills it.
                var interfaceImages = new Dictionary<ProjectDomainObjectBase, CanvasImage>();

                // Null here means the fixture gave no layer. The fallback below then tries the
                // parent switch leg, and if that also gives none, CreateShapeForGraphicalSwitchLeg
                // picks Ballast or Luminaire from the switch-leg drawing type.
                var layerType = GetLayerTypeForFixture(fixtureItem.AssociatedFixture);

                if (!layerType.HasValue)
                {
                    layerType = ((SwitchLeg)fixtureItem.AssociatedDomainObject.BelridorParent).IsSmartLoad
                                    ? LayerType.Ballast
                                    : default(LayerType?);
                }

                // The switch-leg drawing type chooses how the strategy renders the fixture and,
                // when no layer was found, also decides the layer.
                var switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(fixtureItem.AssociatedFixture);

                newShape = DrawingShapeCreator.CreateShapeForGraphicalSwitchLeg(
                    drawingData: drawingData,
                    name: fixtureItem.AssociatedFixtureName,
                    interfaceImages: interfaceImages,
                    switchlegDrawingType: switchlegDrawingType,
                    layerType: layerType,
                    drawingType: drawingType,
                    isSupportAutoAddedDevice: fixtureItem.AssociatedFixture.HasIntegratedController);

                // Only a CompositeShape can take the extra length component;
                // CreateShapeForGraphicalSwitchLeg always builds one, so the check guards the
                // cast.
                var compositeShape = newShape as CompositeShape;

                if (compositeShape is not null)
                {
                    // The length component is attached only for these fixture kinds and only when
                    // FixtureSize is not int.MaxValue. It is added as a child of the composite's
                    // drawing strategy, so it is drawn by that strategy along with the switch leg.
                    if (fixtureItem.AssociatedFixture.IsOblaniaLinearOrSmartLampFixture && fixtureItem.AssociatedFixture.FixtureSize != int.MaxValue)
                    {
                        var drawingStrategy = new FixtureLengthShapeComponent(graphicalDomainObject: null, compositeShape);
                        drawingStrategy.SetLength(fixtureItem.AssociatedFixture.FixtureSize);
                        compositeShape.DrawingStrategy.AddChildShapeComponent(drawingStrategy);
                    }
                }

                break;

            case GraphicalItemType.SmartLamp:
                {
                    var smartLampItem = graphicalItem as GraphicalSmartLamp;
                    drawingData = drawingData ?? smartLampItem.DrawingData;
                    // Unlike fixture assignments there is no parent-switch-leg fallback here, so a
                    // null result goes straight to the drawing-type default in
                    // CreateShapeForGraphicalSwitchLeg.
                    var smartLampLayerType = GetLayerTypeForFixture(smartLampItem.AssociatedFixture);

                    var smartLampSwitchleggDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(smartLampItem.AssociatedFixture);
                    // No interface image dictionary is passed here, whereas the fixture and group
                    // cases pass an empty one.
                    newShape = DrawingShapeCreator.CreateShapeForGraphicalSwitchLeg(
                        drawingData: drawingData,
                        name: smartLampItem.AssociatedFixture.Name,
                        interfaceImages: null,
                        switchlegDrawingType: smartLampSwitchleggDrawingType,
                        layerType: smartLampLayerType,
                        drawingType: drawingType,
                        isSupportAutoAddedDevice: smartLampItem.AssociatedFixture.HasIntegratedController);

                    var crateShapeForSmartLamp = newShape as CompositeShape;

                    if (crateShapeForSmartLamp != null)
                    {
                        // Gives smart lamp composites the same ShapeIncludesInBound.Parent setting
                        // that device and cloud composites get.
                        crateShapeForSmartLamp.ShapeIncludesInBound = ShapeIncludesInBound.Parent;
                    }
                }

                break;
            case GraphicalItemType.SwitchLegGroup:
                var fixtureGroupItem = graphicalItem as GraphicalSwitchLegGroup;
                drawingData = drawingData ?? fixtureGroupItem.DrawingData;
                interfaceImages = new Dictionary<ProjectDomainObjectBase, CanvasImage>();
                // For groups, the fallback is Ballast when any associated switch leg is a smart
                // load; for example, a group of three switch legs where only one is a smart load
                // still lands on Ballast.
                var ltype = GetLayerTypeForFixture(fixtureGroupItem.AssociatedFixtureGroup);

                if (!ltype.HasValue)
                {
                    ltype = fixtureGroupItem.AssociatedDomainObject.GetAssociatedSwitchLegs().Any(switchLeg => switchLeg.IsSmartLoad) ? LayerType.Ballast : default(LayerType?);
                }

                var switchlegGroupDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(fixtureGroupItem.AssociatedFixtureGroup);

                newShape = DrawingShapeCreator.CreateShapeForGraphicalSwitchLeg(
                    drawingData: drawingData,
                    name: fixtureGroupItem.AssociatedFixtureGroupName,
                    interfaceImages: interfaceImages,
                    switchlegDrawingType: switchlegGroupDrawingType,
                    layerType: ltype,
                    drawingType: drawingType,
                    isSupportAutoAddedDevice: fixtureGroupItem.AssociatedFixtureGroup.HasIntegratedController);
                break;
            case GraphicalItemType.Line:
                // The annotation cases use hard casts, so an item whose type flag and class
                // disagree throws InvalidCastException instead of yielding null.
                var hostedLineItem = (GraphicalLine)graphicalItem;

                drawingData = drawingData ?? hostedLineItem.DrawingData;
                // The item's template must be a LineAnnotationTemplate, since its color and width
                // style the polyline.
                newShape = CreateShapeForGraphicalLine(
                    drawingData,
                    (LineAnnotationTemplate)hostedLineItem.AssociatedTemplate);
                break;

            case GraphicalItemType.Note:
                var hostedNoteItem = (GraphicalNote)graphicalItem;

                drawingData = drawingData ?? hostedNoteItem.DrawingData;
                newShape = CreateShapeForGraphicalNote(
                    drawingData,
                    hostedNoteItem.Text,
                    (NoteAnnotationTemplate)hostedNoteItem.AssociatedTemplate);
                break;

            case GraphicalItemType.Perimeter:
                var hostedPerimeterItem = (GraphicalPerimeter)graphicalItem;

                drawingData = drawingData ?? hostedPerimeterItem.DrawingData;
                newShape = CreateShapeForGraphicalPerimeter(
                    drawingData,
                    (PerimeterAnnotationTemplate)hostedPerimeterItem.AssociatedTemplate);
                break;

            case GraphicalItemType.Cloud:
                var hostedCloudItem = (GraphicalCloud)graphicalItem;

                drawingData = drawingData ?? hostedCloudItem.DrawingData;

                // Clouds are the only annotation whose creator receives drawingType, which it
                // passes on to the cloud drawing strategy.
                newShape = CreateShapeForGraphicalCloud(
                    drawingData,
                    (CloudAnnotationTemplate)hostedCloudItem.AssociatedTemplate,
                    drawingType);
                break;
            case GraphicalItemType.TLinkNode:
                var hostedTTapItem = (GraphicalTLinkNode)graphicalItem;

                drawingData = drawingData ?? hostedTTapItem.DrawingData;
                // The drawing data resolved above is not used by the T-tap creator; the shape's
                // sizes and stroke come from configuration.
                newShape = CreateShapeForGraphicalTTap(drawingData);
                break;
            case GraphicalItemType.ShadeSwitchLeg:
                var shadeCallOutItem = (GraphicalShadeSwitchLeg)graphicalItem;
                if (drawingData is null)
                {
                    // As for areas, report drawing gets a cloned copy of the callout's shape data,
                    // while canvas drawing uses the live data.
                    drawingData = GetShapeDrawingData(drawingType, shadeCallOutItem);
                }

                // The shade fixture supplies the shade type and fabric; the shape data is cast to
                // IShapeData and becomes null if the drawing data is of another kind.
                var fixture = shadeCallOutItem.AssociatedShadeFixture;
                newShape = CreateShapeForGraphicalShade(
                    new ShadeParameters
                    {
                        ShadeFixture = fixture,
                        ShadeType = fixture.ShadeType,
                        Fabric = fixture.Fabric,
                        ShapeData = drawingData as Belridor.Gulliver.DomainObjects.IShapeData
                    },
                    shadeCallOutItem.IsShadeDrawn,
                    drawingType);
                break;
        }

        // The link back to the source item is made here once for every case, so the individual
        // creators leave ParentGraphicalItem unset.
        if (newShape is not null)
        {
            Log.LogDebug("Parent is set for newly created shape.");
            newShape.ParentGraphicalItem = graphicalItem;
        }

        return newShape;
    }

    private static Belridor.Gulliver.DomainObjects.IDrawingData GetShapeDrawingData(DrawingType drawingType, GraphicalDomainObjectBase graphicalObject)
    {
        // Reads the item's current drawing data; anything that is not IShapeData yields null from
        // both branches.
        Belridor.Gulliver.DomainObjects.IShapeData originalShapeData = (graphicalObject as IGraphicalDomainObject).GetDrawingData() as Belridor.Gulliver.DomainObjects.IShapeData;
        // For reports a clone is returned, so report rendering can change position or style on the
        // copy without touching the live canvas data. The owner is then copied so the clone still
        // reports the same owning graphical object.
        if (DrawingType.DrawingForReport == drawingType
            && originalShapeData is not null)
        {
            Belridor.Gulliver.DomainObjects.IShapeData newShapeData = originalShapeData.Clone();
            newShapeData.OwnerGraphicalObject = originalShapeData.OwnerGraphicalObject;

            return newShapeData;
        }

        // On canvas the item's live data object itself is returned and shared with the shape.
        return originalShapeData;

    }

    public static LayerType? GetLayerTypeForFixture(ProjectDomainObjectBase domainObjectBase)
    {
        // Null means no rule below applied; callers then apply their own fallback.
        LayerType? layerType = default;

        var modelInfos = new List<ModelInfo>();

        // Smart-load fixtures and the LightBarSlim smart lamp type go to Ballast, and other
        // Belridor lights go to Luminaire. Anything else stays null unless a controller model info
        // exists.
        if (domainObjectBase is Fixture fixture)
        {
            if (fixture.IsSmartLoadFixture || fixture.FixtureProductType == SmartLampFixtureType.LightBarSlim)
            {
                layerType = LayerType.Ballast;
            }
            else if (fixture.IsBelridorLight)
            {
                layerType = LayerType.Luminaire;
            }

            // A controller model info, when present, outranks the rules above, because
            // GetLayerType below overwrites the result.
            if (fixture.FixtureControllerModelInfo is not null)
            {
                modelInfos.Add(fixture.FixtureControllerModelInfo);
            }
        }
        else if (domainObjectBase is FixtureGroup fixtureGroup)
        {
            // Breaker groups start on Ballast but, like fixtures, are overridden when any assigned
            // fixture has a controller model info.
            if (fixtureGroup.FixtureGroupType == FixtureGroupType.Breakers)
            {
                layerType = LayerType.Ballast;
            }

            // OfType drops null controller model infos, so fixtures without a controller add
            // nothing to the list.
            modelInfos.AddRange(fixtureGroup.ObservableAssignedFixtures.Select(fix => fix.FixtureControllerModelInfo)
                .OfType<ModelInfo>());
        }

        // For example, a Breakers group whose fixtures have no controllers keeps Ballast, while
        // one with a sensor-coverage controller becomes SensorDevice. Domain objects that are
        // neither fixtures nor groups return null.
        if (modelInfos.Any())
        {
            layerType = GetLayerType(modelInfos);
        }

        return layerType;
    }
    /// <summary>
    ///     Creates a shape for <see cref="Belridor.Gulliver.DomainObjects.IDrawingData"/>
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeFormGraphicalArea(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, string name)
    {
        // The geometry follows the runtime type of drawingData: an ellipse, a self-intersecting
        // polygon, or a rectangle with slightly rounded corners. All three forbid overlap.
        Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape shape = null;
        if (drawingData is EllipseData)
        {
            shape = new Ellipse(drawingData as EllipseData)
            {
                IsOverlappingAllowed = false,
            };
        }
        else if (drawingData is PointData)
        {
            shape = new Polygon(drawingData as PointData)
            {
                IsOverlappingAllowed = false,
                CanSelfIntersect = true,
            };
        }
        else if (drawingData is RectangleData)
        {
            shape = new AreaRectangle(drawingData as RectangleData)
            {
                IsOverlappingAllowed = false,
                CornerRadius = new CornerRadius(0.5),
            };
        }

        // Fill and border colors come from the shared area configuration and are written into the
        // inner shape's data rather than onto the wrapper.
        var shapeData = shape.GetShapeData();

        shapeData.FillColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.ColorName.FillColor;
        shapeData.BorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor;

        // The inner geometry is wrapped in an AreaShape carrying the area name; layer,
        // transparency and features are then set on the wrapper that is returned.
        Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape shapeTobeReturned = new AreaShape(shape, name);
        shapeTobeReturned.LayerType = LayerType.Area;
        shapeTobeReturned.IsTransparencyAllowed = false;
        // Edit, Container and KeyMovement are added to whatever features the AreaShape starts
        // with.
        shapeTobeReturned.SupportedFeatureType |= SupportedFeatureType.Edit
                                                    | SupportedFeatureType.Container
                                                    | SupportedFeatureType.KeyMovement;

        return shapeTobeReturned;
    }

    /// <summary>
    ///     Create shape for a device
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="name"></param>
    /// <param name="interfaceImages"></param>
    /// <param name="switchlegDrawingType"></param>
    /// <param name="layerType"></param>
    /// <param name="drawingType"></param>
    /// <param name="isSupportAutoAddedDevice"></param>
    /// <returns></returns>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalSwitchLeg(
        Belridor.Gulliver.DomainObjects.IDrawingData drawingData,
        string name,
        Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages,
        SwitchlegDrawingType switchlegDrawingType,
        LayerType? layerType = default,
        DrawingType drawingType = DrawingType.DrawingOnCanvas,
        bool isSupportAutoAddedDevice = false)
    {
        // An explicit layer wins. Otherwise Oblania switch legs go to Ballast and every other
        // drawing type to Luminaire; for example, a null layerType with SwitchlegDrawingType.Oblania
        // gives Ballast.
        var effectiveLayerType = layerType.HasValue
            ? layerType.Value
            : (switchlegDrawingType == SwitchlegDrawingType.Oblania) ? LayerType.Ballast : LayerType.Luminaire;

        // drawingData is expected to be SinglePointData; any other kind becomes null here and
        // reaches the composite as null.
        SinglePointData singlePointData = drawingData as SinglePointData;

        // The base rectangle has a transparent border, zero line width and no features, and only
        // carries the layer. The drawing strategy set below renders the visible switch leg.
        var interfacesSwitchleg = new CompositeShape(
            new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle(new RectangleData())
            {
                BorderColor = Colors.Transparent,
                LineWidth = 0,
                LayerType = effectiveLayerType,
                SupportedFeatureType = 0
            },
            singlePointData);

        // Fixtures with an integrated controller use the strategy that also draws the auto-added
        // device; both strategies take the same four inputs.
        if (isSupportAutoAddedDevice)
        {
            interfacesSwitchleg.SetDrawingStrategy(new SwitchLegDeviceCompositeDrawingStrategy(switchlegDrawingType, name, interfaceImages, drawingType), true);
        }
        else
        {
            var drawingStrategy = new SwitchLegDrawingStrategy(switchlegDrawingType, name, interfaceImages, drawingType);
            interfacesSwitchleg.SetDrawingStrategy(drawingStrategy, true);
        }

        // Every switch leg gets the same broad feature set, including all shape transforms, added
        // to whatever the composite already had.
        interfacesSwitchleg.SupportedFeatureType |= SupportedFeatureType.Edit |
            SupportedFeatureType.Child |
            SupportedFeatureType.Connection |
            SupportedFeatureType.Zoning |
            SupportedFeatureType.Daylight |
            SupportedFeatureTypeExtensions.GetAllShapeTransfroms() |
            SupportedFeatureType.MiddleCenterSnapping |
            SupportedFeatureType.KeyMovement |
            SupportedFeatureType.ToolTip;

        // The composite gets the same effective layer as its base rectangle.
        interfacesSwitchleg.LayerType = effectiveLayerType;
        return interfacesSwitchleg;
    }

    /// <summary>
    ///     Create shape for device
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="imageSources"></param>
    /// <param name="layerType"></param>
    /// <param name="graphicalItemType"></param>
    /// <param name="applicableSupportedFeatureType"></param>
    /// <param name="drawingType"></param>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalDevice(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, IEnumerable<CanvasImage> imageSources, LayerType layerType, GraphicalItemType graphicalItemType, SupportedFeatureType applicableSupportedFeatureType, DrawingType drawingType = DrawingType.DrawingOnCanvas)
    {
        // As with switch legs, only SinglePointData positions the composite; any other kind
        // becomes null.
        SinglePointData singlePointData = drawingData as SinglePointData;

        // Same invisible-base pattern as switch legs: the base rectangle draws nothing, and the
        // device strategy renders the images.
        var interfaceDevices = new CompositeShape(
                          new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle(new RectangleData())
                          {
                              BorderColor = Colors.Transparent,
                              LineWidth = 0,
                              LayerType = layerType,
                              SupportedFeatureType = 0
                          },
                          singlePointData);

        // DeviceDrawingStrategy receives all imageSources and the drawingType; no device template
        // is passed.
        interfaceDevices.SetDrawingStrategy(new DeviceDrawingStrategy(GraphicalItemType.SensorDevice, imageSources, drawingType, deviceTemplate: null), true);

        interfaceDevices.LayerType = layerType;

        // Gives device composites the same ShapeIncludesInBound.Parent setting used for smart
        // lamps and clouds.
        interfaceDevices.ShapeIncludesInBound = ShapeIncludesInBound.Parent;

        // These are the base features every device shape has. The caller's flags are OR-ed in
        // afterwards, so they can only add features, never remove these.
        interfaceDevices.SupportedFeatureType |=
            SupportedFeatureType.Child
            | SupportedFeatureTypeExtensions.GetAllShapeTransfroms()
            | SupportedFeatureType.KeyMovement;

        interfaceDevices.SupportedFeatureType |= applicableSupportedFeatureType;

        return interfaceDevices;
    }

    /// <summary>
    ///     Create shape for line with text
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="lineText"></param>
    /// <param name="scaledFontSize"></param>
    /// <param name="scaledTextPadding"></param>
    /// <param name="lineColor"></param>
    /// <returns></returns>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForLineWithText(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, string lineText, double scaledFontSize, double scaledTextPadding, Color lineColor)
    {
        Log.LogDebug("Creating line shape with text.");
        // drawingData must be CompositeShapeData whose first child is the text rectangle and whose
        // main data is the line; a different layout leaves these typed values null.
        CompositeShapeData shapeData = drawingData as CompositeShapeData;
        RectangleData textShapeData = shapeData.ChildShapeDatas[0] as RectangleData;
        LineData lineShapeData = shapeData.ShapeData as LineData;

        // The text box has an opaque white fill over the line and shares its layer. Font size and
        // padding are used as given, already scaled by the caller.
        var textShape = new TextShape(
                            textShapeData,
                            lineText,
                            Colors.Black,
                            new Thickness(scaledTextPadding),
                            scaledFontSize)
        {
            SupportedFeatureType = 0,
            FillBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255)),
            LayerType = LayerType.LineTextSeparator,
            IsTransparencyAllowed = false
        };

        // Neither the line nor the text carries features of its own, and the line is colored by
        // lineColor.
        var compositeShape = new CompositeShape(
                                new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line(lineShapeData)
                                {
                                    BorderColor = lineColor,
                                    LayerType = LayerType.LineTextSeparator,
                                    SupportedFeatureType = 0,
                                    IsTransparencyAllowed = false
                                },
                                new[] { textShape },
                                shapeData);

        compositeShape.LayerType = LayerType.LineTextSeparator;
        return compositeShape;
    }

    /// <summary>
    ///     Create shape for Graphical line
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="annotationTemplate"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalLine(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, LineAnnotationTemplate annotationTemplate)
    {
        // A polyline over the point data, styled from the template and placed on the Markup layer.
        var polyLine = new PolyLine(drawingData as PointData)
        {
            BorderColor = annotationTemplate.LineColor,
            LineWidth = annotationTemplate.LineWidth,
            LayerType = LayerType.Markup,
        };

        return polyLine;
    }

    /// <summary>
    ///     Create shape for GraphicalPerimeter
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="annotationTemplate"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalPerimeter(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, PerimeterAnnotationTemplate annotationTemplate)
    {
        // Perimeters are styled entirely from the template and, unlike areas, may overlap other
        // shapes.
        var polygon = new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Polygon(drawingData as PointData)
        {
            BorderColor = annotationTemplate.LineColor,
            LineWidth = annotationTemplate.LineWidth,
            FillColor = annotationTemplate.FillColor,
        };

        polygon.SupportedFeatureType |= SupportedFeatureType.KeyMovement | SupportedFeatureType.PerimeterAnnotation;
        polygon.IsOverlappingAllowed = true;
        polygon.LayerType = LayerType.GraphicalPerimeter;

        return polygon;
    }

    /// <summary>
    ///     Create shape for graphical cloud
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="annotationTemplate"></param>
    /// <param name="drawingType"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalCloud(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, CloudAnnotationTemplate annotationTemplate, DrawingType drawingType)
    {
        // Hard cast: cloud drawing data must be CompositeShapeData, whose main data holds the
        // outline points.
        var cloudData = (CompositeShapeData)drawingData;
        // The outline polygon has no features of its own and is styled by a PolygonDecorator built
        // from the template's color, width and style.
        var cloudShape = new CompositeShape(
                                        new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Polygon(cloudData.ShapeData as PointData)
                                        {
                                            Decorator = new PolygonDecorator(annotationTemplate.LineColor, annotationTemplate.LineWidth, annotationTemplate.Style),
                                            SupportedFeatureType = 0
                                        },
                                        cloudData);
        cloudShape.ShapeIncludesInBound |= ShapeIncludesInBound.Parent;
        cloudShape.SupportedFeatureType |= SupportedFeatureType.KeyMovement | SupportedFeatureType.CloudAnnotation;
        // The strategy gets the template and drawingType, and RefreshDrawing below renders the
        // cloud as soon as it is created.
        cloudShape.SetDrawingStrategy(new CloudAnnotationDrawingStrategy(annotationTemplate, drawingType), true);
        cloudShape.LayerType = LayerType.CloudAnnotation;
        cloudShape.RefreshDrawing();
        return cloudShape;
    }

    /// <summary>
    ///     Create shape for CreateShapeForGraphicalTTap
    /// </summary>
    /// <param name="drawingData"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalTTap(Belridor.Gulliver.DomainObjects.IDrawingData drawingData)
    {
        // Size and stroke come from the shared T-tap configuration; the shape has no features and
        // sits on the unassociated-tap layer.
        var tLink = Singleton<FloorPlanShapeConfigurationManager>.Instance.TTapShapeConnectionConfiguration;

        return new Belridor.Gulliver.FloorPlan.Drawing.Shapes.TTapShape(new TTapShapeGeometryProvider())
        {
            SupportedFeatureType = 0,
            HorizontalLineLength = tLink.ShapeDimension.HorizontalLineLength,
            VerticalLineLength = tLink.ShapeDimension.VerticalLineLength,
            BorderColor = tLink.Border.BorderColor,
            LineWidth = tLink.Border.BorderWidth,
            LayerType = LayerType.UnAssociatedTap
        };
    }

    /// <summary>
    ///     Create shape for CreateShapeForPowerDirection
    /// </summary>
    /// <param name="parentConnectionShape"></param>
    /// <param name="centerPoint"></param>
    /// <returns></returns>
    internal static LinkDirectionShape GetPowerDirectionShape(ConnectionShape parentConnectionShape, Point centerPoint)
    {
        // The direction marker for a connection supports only a context menu and rotation, and
        // sits on its own layer.
        return new LinkDirectionShape(parentConnectionShape, centerPoint) { LayerType = LayerType.LinkDirectionShape, SupportedFeatureType = SupportedFeatureType.ContextMenu | SupportedFeatureType.RotateTransform };
    }

    /// <summary>
    ///     Gets the connection shape for a connection that will be drawn from Source to Destination
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="connectionSource"></param>
    /// <param name="connectionDestination"></param>
    internal static ConnectionShape GetConnectionShape(IConnection connection = null, Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape connectionSource = null, Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape connectionDestination = null)
    {
        Log.LogDebug("Creating connection shape.");
        // A null style means this connection is not drawn; the method then returns null, so
        // callers must check the result.
        var shapeStyle = DrawingStyleFactory.GetConnectionShapeStyle(connection, connectionDestination, false);
        if (shapeStyle is not null)
        {
            var shape = new ConnectionShape(
                new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line()
                {
                    LineWidth = shapeStyle.LineWidth,
                    DashWidth = shapeStyle.DashWidth,
                    BorderColor = shapeStyle.BorderColor,
                    DashOffset = shapeStyle.DashOffset
                })
            {
                /// Making the connection shape not dependent on its DrawingData so that the 
                /// DrawingData property of connection shape will not return the ShapeData of connection domain object.
                /// Use Case : While Identifying the ShapeData of First and Last Shape of Selected Connection shape
                /// if the call becomes into connection domain object , then it ends up in a deadlock by trying to acquire lock in db and UI which is 
                /// currently handled in a write lock by database
                CanExistWithoutDomainObject = true
            };

            /// The default value of supported feature type need to set based on the connection its type
            if (connection is not null)
            {
                // Features and layer come from the connection's own types. Without a connection,
                // the shape is a preview on the Preview layer and keeps its default features.
                shape.SupportedFeatureType = connection.ConnectionTypes.GetDefaultSupportedFeatureType();
                shape.LayerType = connection.GetDefaultLayerType();
            }
            else
            {
                shape.LayerType = LayerType.Preview;
            }
            // The drawing strategy is attached last, after style, layer and features, and ties the
            // line to its source and destination shapes.
            shape.ConnectionDrawingStrategy = ConnectionDrawingStrategyProvider.GetConnectionDrawingStrategyProvider(shape, connectionSource, connectionDestination);

            return shape;
        }
        else
        {
            return default;
        }
    }

    /// <summary>
    ///     Create shape for new link with TTap
    /// </summary>
    /// <param name="connection"></param>
    /// <returns></returns>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.LinkConnectionShapeBase CreateLinkConnectionShape(IConnection connection)
    {
        Belridor.Gulliver.FloorPlan.Drawing.Shapes.LinkConnectionShapeBase linkConnetionShape = null;
        TLink tlink = null;
        // Only links and power supply outputs can carry a TLink; every other connection kind ends
        // up with the panel shape.
        if (connection is Link link)
        {
            tlink = link.TLink;
        }
        else if (connection is PowerSupplyOutput powerSupplyOutput)
        {
            tlink = powerSupplyOutput.GetPowerSupplyTLink();
        }

        // Both conditions are required. For example, a Link with a TLink in a product without
        // T-tap support still gets PanelLinkConnectionShape.
        if (GulliverConfiguration.Instance.ProductType.IsTTapSupported() && tlink is not null)
        {
            linkConnetionShape = new TTapSupportedLinkConnectionShape(connection, tlink);
        }
        else
        {
            linkConnetionShape = new PanelLinkConnectionShape(connection);
        }

        // Link shapes of either kind have no features, sit on the Link layer and can exist without
        // a domain object.
        linkConnetionShape.CanExistWithoutDomainObject = true;
        linkConnetionShape.SupportedFeatureType = SupportedFeatureType.None;
        linkConnetionShape.LayerType = LayerType.Link;

        return linkConnetionShape;
    }

    /// <summary>
    ///     <para>Creates a shape for Graphical note item</para>
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="text"></param>
    /// <param name="noteAnnotationTemplate"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalNote(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, string text, NoteAnnotationTemplate noteAnnotationTemplate)
    {
        // drawingData is expected to be RectangleData and gives the note's box. Text color and
        // size come from the template, with a fixed padding of 2.
        var textShape = new TextShape(
                                drawingData as RectangleData,
                                text,
                                noteAnnotationTemplate.FontColor,
                                new Thickness(2),
                                noteAnnotationTemplate.FontSize)
        {
            IsEditable = true,
            PropertyNameOfGraphicalItem = "Text",
        };
        // Notes are editable in place and gain rotation and arrow-key movement on top of the text
        // shape's defaults.
        textShape.SupportedFeatureType |= SupportedFeatureType.RotateTransform | SupportedFeatureType.KeyMovement;
        textShape.LayerType = LayerType.Note;

        return textShape;
    }

    /// <summary>
    ///     creates a composite shape for reference text with view model as UIElementShape
    /// </summary>
    /// <param name="singlePointData"></param>
    /// <param name="layerType"></param>
    /// <returns></returns>
    internal static CompositeShape CreateShapeForReferenceText(SinglePointData singlePointData, LayerType layerType = LayerType.ConnectionReferenceText)
    {

        Log.LogDebug("Creating reference text shape.");

        // The composite's base is an invisible rectangle, and the visible content is a WPF view
        // hosted in a UIElementContainerShape.
        CompositeShape compositeShape = new CompositeShape(
                                new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle(new RectangleData())
                                {
                                    BorderColor = Colors.Transparent,
                                    LayerType = layerType,
                                    SupportedFeatureType = 0
                                },
                                singlePointData,
                                UIElementShapeType.ReferenceText);

        // The view is resolved through the service locator for
        // ChildViewType.ReferenceTextView, with the composite as context, and the
        // composite's RefreshDrawing is passed to the container as its callback.
        UIElementContainerShape container = new UIElementContainerShape(
                Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>().GetCanvasChildView(ChildViewType.ReferenceTextView, compositeShape) as UIElement,
                new RectangleData(),
                compositeShape.RefreshDrawing)
        {
            BorderColor = Colors.Transparent,
            LayerType = layerType,
            SupportedFeatureType = 0
        };

        // Remove selection, edit,move, resize features
        compositeShape.SupportedFeatureType &= ~SupportedFeatureType.Selection & ~SupportedFeatureType.Edit & ~SupportedFeatureType.Move & ~SupportedFeatureType.Resize;
        // After selection, edit, move and resize are removed, arrow-key movement is added back.
        compositeShape.SupportedFeatureType |= SupportedFeatureType.KeyMovement;

        // The container becomes a direct child and is drawn through
        // UIElementContainerShapeDrawingStrategy.
        compositeShape.AddShape(container, ChildRelationType.DirectChild);
        compositeShape.SetDrawingStrategy(new UIElementContainerShapeDrawingStrategy());
        compositeShape.LayerType = layerType;
        return compositeShape;
    }

    /// <summary>
    ///     creates shape for area templates list label
    /// </summary>
    /// <param name="label"></param>
    /// <param name="backgroundColor"></param>
    /// <param name="scale"></param>
    /// <param name="isGrayscaleRequired"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForAreaTemplateLabel(string label, string backgroundColor, double scale = 1, bool isGrayscaleRequired = false)
    {
        // In the call below, 11.5 is the height and this value is the width. So a two-character
        // label is 16.5 wide and a one-character label 12 wide, both 11.5 tall at scale 1, with
        // bold black text.
        var height = (!string.IsNullOrEmpty(label) && label.Length > 1) ? 16.5 : 12;
        var shape = CreateShapeForRoundLabelInternal(label, backgroundColor, 11.5, height, 6.6, 6, Colors.Black, scale, isGrayscaleRequired: isGrayscaleRequired, fontWeight: FontWeights.Bold);
        // List labels are display-only and carry no features.
        shape.SupportedFeatureType = SupportedFeatureType.None;
        return shape;
    }

    /// <summary>
    ///     Create shape for area template cursor
    /// </summary>
    /// <param name="label"></param>
    /// <param name="backgroundColor"></param>
    /// <param name="scale"></param>
    /// <param name="applyEmtpyStyle"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForAreaTemplateLabelForCursor(string label, string backgroundColor, double scale = 1, bool applyEmtpyStyle = false)
    {
        // The cursor version is larger: 20 tall, 26 or 20 wide, with font size 16. Move is its
        // only feature.
        double height = (!string.IsNullOrEmpty(label) && label.Length > 1) ? 26 : 20;
        var shape = CreateShapeForRoundLabelInternal(label, backgroundColor, 20, height, 16, 10, Colors.Black, scale, applyEmtpyStyle: applyEmtpyStyle, fontWeight: FontWeights.Bold);
        shape.SupportedFeatureType = SupportedFeatureType.Move;
        return shape;
    }

    /// <summary>
    ///     creates shape for riser list label
    /// </summary>
    /// <param name="label"></param>
    /// <param name="backgroundColor"></param>
    /// <param name="scale"></param>
    /// <param name="applyEmtpyStyle"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForRiserLabel(string label, string backgroundColor, double scale = 1, bool applyEmtpyStyle = false)
    {
        // Same size as the area template list label, but with white normal-weight text and no
        // grayscale option.
        var height = (!string.IsNullOrEmpty(label) && label.Length > 1) ? 16.5 : 12;
        var shape = CreateShapeForRoundLabelInternal(label, backgroundColor, 11.5, height, 6.6, 6, Colors.White, scale, applyEmtpyStyle: applyEmtpyStyle);
        shape.SupportedFeatureType = SupportedFeatureType.None;
        return shape;
    }

    /// <summary>
    ///     Create shape for riser cursor
    /// </summary>
    /// <param name="label"></param>
    /// <param name="backgroundColor"></param>
    /// <param name="scale"></param>
    /// <param name="applyEmtpyStyle"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForRiserLabelForCursor(string label, string backgroundColor, double scale = 1, bool applyEmtpyStyle = false)
    {
        // Same size as the area template cursor, but with font size 11, white text and normal
        // weight.
        double height = (!string.IsNullOrEmpty(label) && label.Length > 1) ? 26 : 20;
        var shape = CreateShapeForRoundLabelInternal(label, backgroundColor, 20, height, 11, 10, Colors.White, scale, applyEmtpyStyle: applyEmtpyStyle);
        shape.SupportedFeatureType = SupportedFeatureType.Move;
        return shape;
    }

    /// <summary>
    ///     Creates a shape for Shade callout domain object
    /// </summary>
    /// <param name="shadeParameters"></param>
    /// <param name="isShadeDrawn"></param>
    /// <returns></returns>
    internal static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForGraphicalShade(ShadeParameters shadeParameters, bool isShadeDrawn, DrawingType drawingType)
    {
        Belridor.Gulliver.FloorPlan.Drawing.Strategies.DrawingStrategyBase strategy;
        // isShadeDrawn chooses between a strategy built from the fixture, for shades already
        // drawn, and the stamping strategy, which takes the full shade parameters.
        if (isShadeDrawn)
        {
            strategy = new ShadeSwitchLegDrawingStrategy(drawingType, shadeParameters.ShadeFixture);
        }
        else
        {
            strategy = new ShadeSwitchLegStampingStrategy(shadeParameters, drawingType);
        }

        var shape = CreateCompositeShapeForShade(shadeParameters.ShapeData, strategy);
        // Scale and translate transforms are added on top of the shade composite's base features.
        shape.SupportedFeatureType |= SupportedFeatureType.ScaleTransform | SupportedFeatureType.TranslateTransform;
        return shape;
    }

    private static CompositeShape CreateCompositeShapeForShade(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, DrawingStrategyBase drawingStratergy)
    {
        // The base rectangle is invisible. drawingData must be IShapeData, and the casts below
        // further require the concrete ShapeData class.
        var shadeShape = new CompositeShape(
                                    new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle()
                                    {
                                        BorderColor = Colors.Transparent,
                                    },
                                    drawingData as Belridor.Gulliver.DomainObjects.IShapeData);
        shadeShape.SupportedFeatureType |= SupportedFeatureType.Edit |
            SupportedFeatureType.Child |
            SupportedFeatureType.Connection |
            SupportedFeatureType.RotateTransform |
            SupportedFeatureType.KeyMovement |
            SupportedFeatureType.MiddleCenterSnapping;

        // The strategy and layer are set, then both line caps are made triangular, before the
        // refresh that renders the shade.
        shadeShape.SetDrawingStrategy(drawingStratergy, true);
        shadeShape.LayerType = LayerType.ShadeSwitchLeg;
        ((Belridor.Gulliver.DomainObjects.ShapeData)shadeShape.ShapeData).StartLineCap = PenLineCap.Triangle;
        ((Belridor.Gulliver.DomainObjects.ShapeData)shadeShape.ShapeData).EndLineCap = PenLineCap.Triangle;
        shadeShape.RefreshDrawing();
        return shadeShape;
    }

    /// <summary>
    ///     create shape for cloud label
    /// </summary>
    /// <param name="labelData"></param>
    /// <param name="template"></param>
    /// <returns></returns>
    internal static CompositeShape CreateShapeForCloudLabel(Belridor.Gulliver.DomainObjects.IShapeData labelData, CloudAnnotationTemplate template)
    {
        // The label anchors at the left-top point of the single point data; .Value throws if that
        // point is absent.
        Point point = (labelData as SinglePointData).GetLeftTopPoint().Value;

        // The apex sits 25 up and left of the anchor. For example, anchor (125,125) gives apex
        // (100,100), base corners (85,120) and (115,120), and text starting at (96,107) for a
        // one-character name or (94,107) otherwise.
        point.X -= 25;
        point.Y -= 25;

        int toTheRight = 15;
        int toTheBottom = 20;
        // Names longer than one character start two units further left.
        int textOffsetLeft = template.Name.Length == 1 ? -4 : -6;
        int textOffsetBottom = 7;

        Belridor.Gulliver.FloorPlan.Drawing.Shapes.Polygon shape = new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Polygon(new PointData()
        {
            Points =
            {
                point,
                new Point(point.X - toTheRight, point.Y + toTheBottom),
                new Point(point.X + toTheRight, point.Y + toTheBottom),
            }
        });
        shape.BorderColor = template.LineColor;
        shape.LineWidth = 1;
        shape.LayerType = LayerType.CloudAnnotation;
        shape.SupportedFeatureType = SupportedFeatureType.None;
        // The composite and its parts have no features, and the composite can exist without a
        // domain object.
        CompositeShape cloudLabelComposite = new CompositeShape(shape, labelData, UIElementShapeType.Unknown)
        {
            SupportedFeatureType = SupportedFeatureType.None,
            CanExistWithoutDomainObject = true,
        };
        // The text uses the template's line color at a fixed size of 10, with no padding.
        var textShape = new TextShape(template.Name, point.X + textOffsetLeft, point.Y + textOffsetBottom, template.LineColor, new Thickness(0), 10);
        textShape.LineWidth = 1;
        textShape.IsOverlappingAllowed = true;
        textShape.IsUsingLabel = true;
        textShape.SupportedFeatureType = SupportedFeatureType.None;
        cloudLabelComposite.AddShape(textShape, ChildRelationType.DirectChild);
        return cloudLabelComposite;
    }

    /// <summary>
    ///     Create shape for Graphical shade callout note
    /// </summary>
    /// <param name="shadeCalloutData"></param>
    /// <param name="parentShadeGDO"></param>
    /// <param name="drawingType"></param>
    /// <returns></returns>
    internal static CompositeShape CreateShapeForShadeCallout(Belridor.Gulliver.DomainObjects.IShapeData shadeCalloutData, GraphicalObjectBase parentShadeGDO, DrawingType drawingType)
    {
        // The composite's base is an invisible rectangle on the ShadeCallOut layer, and the
        // visible content is a hosted WPF view.
        CompositeShape compositeShape = new CompositeShape(
                                new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle(new RectangleData())
                                {
                                    BorderColor = Colors.Transparent,
                                    LayerType = LayerType.ShadeCallOut,
                                    SupportedFeatureType = 0
                                },
                                shadeCalloutData,
                                UIElementShapeType.ShadeCallOut);
        // The parent shade item is attached before the view is requested and detached again near
        // the end, so it is present only while the view is created.
        compositeShape.SetParentGraphicalItem(parentShadeGDO, false);
        // The view is requested for ChildViewType.ShadeCallOutView with the composite and the
        // drawingType.
        UIElementContainerShape container = new UIElementContainerShape(
                Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>().GetCanvasChildView(ChildViewType.ShadeCallOutView, compositeShape, drawingType) as UIElement,
                new RectangleData(),
                compositeShape.RefreshDrawing)
        {
            BorderColor = Colors.Transparent,
            LayerType = LayerType.ShadeCallOut,
            SupportedFeatureType = 0
        };

        compositeShape.AddShape(container, ChildRelationType.DirectChild);
        compositeShape.SetDrawingStrategy(new ShadeUIElementContainerShapeDrawingStrategy());
        // This is an assignment, not an OR: the composite's features are replaced by exactly these
        // four.
        compositeShape.SupportedFeatureType = SupportedFeatureType.Selection
            | SupportedFeatureType.Edit
            | SupportedFeatureType.Move
            | SupportedFeatureType.MiddleCenterSnapping;

        compositeShape.LayerType = LayerType.ShadeCallOut;
        compositeShape.IsTransparencyAllowed = false;
        compositeShape.SetParentGraphicalItem(null, false);
        compositeShape.CanExistWithoutDomainObject = true;

        return compositeShape;
    }

    /// <summary>
    ///     Create shape for Interface FeatureType Highlighted Shape
    /// </summary>
    /// <param name="drawingData"></param>
    /// <param name="borderColor"></param>
    /// <param name="layerType"></param>
    /// <returns></returns>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle CreateBallastHighlightedShape(Belridor.Gulliver.DomainObjects.IDrawingData drawingData, Color borderColor, LayerType layerType = LayerType.LabelShapes)
    {
        // The rectangle is inset by half the border width on each side. For example, a box from
        // (10,20) to (50,60) becomes (10.5,20.5) to (49.5,59.5). The hard cast requires
        // RectangleData.
        var additionalBorderWidth = 1d;
        var rectangleData = (RectangleData)drawingData;
        var left = rectangleData.Left + (additionalBorderWidth / 2);
        var top = rectangleData.Top + (additionalBorderWidth / 2);
        var right = rectangleData.Right - (additionalBorderWidth / 2);
        var bottom = rectangleData.Bottom - (additionalBorderWidth / 2);
        var shape = new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle(left, top, right, bottom);
        // Border color and the 1-unit width are written to the shape's data.
        shape.GetShapeData().BorderColor = borderColor;
        shape.GetShapeData().LineWidth = additionalBorderWidth;
        shape.LayerType = layerType;
        shape.SupportedFeatureType = SupportedFeatureType.RotateTransform;
        return shape;
    }

    public static LayerType GetLayerType(IEnumerable<ModelInfo> modelinfos, DrawingType drawingType = DrawingType.DrawingOnCanvas)
    {
        // This default is kept when no rule below matches, including for an empty sequence.
        LayerType layerType = LayerType.Luminaire;

        // Rules run in order, and later matches override earlier ones: sensor coverage, then
        // digital device or device container, then sensor with ecosystem DALI, then LTE modem in
        // reports.
        bool isSensor = modelinfos.Any(modelInfo => modelInfo.SensorCoverageInfos.Count > 0);
        if (isSensor)
        {
            layerType = LayerType.SensorDevices;
        }

        bool isEcosystemDevice = modelinfos.Any(info => info.IsEcosystemDaliDevice());
        // A digital device replaces SensorDevices with Ballast; the device-container check runs
        // only when no model is digital.
        if (modelinfos.Any(info => info.IsDigitalDevice()))
        {
            layerType = LayerType.Ballast;
        }
        else if (modelinfos.Any(modelInfo => modelInfo.EnclosureInfo != default && modelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer()))
        {
            layerType = LayerType.ControlStation;
        }

        // For example, a model with sensor coverage that is also digital and ecosystem DALI goes
        // SensorDevices, then Ballast, then SensorPlusLogic.
        if (isSensor && isEcosystemDevice)
        {
            layerType = LayerType.SensorPlusLogic;
        }

        // LTEModem applies only to report drawing; on canvas the same models keep the layer chosen
        // above.
        if (modelinfos.Any(modelInfo => modelInfo.IsLTEModem()) && drawingType == DrawingType.DrawingForReport)
        {
            layerType = LayerType.LTEModem;
        }

        return layerType;
    }

    /// <summary>
    ///     creates shape for round labels(single, double character) with padding or empty style.
    /// </summary>
    /// <param name="label"></param>
    /// <param name="backgroundColor"></param>
    /// <param name="height"></param>
    /// <param name="width"></param>
    /// <param name="fontSize"></param>
    /// <param name="cornerRadius"></param>
    /// <param name="textColor"></param>
    /// <param name="scale"></param>
    /// <param name="applyEmtpyStyle"></param>
    /// <param name="isGrayscaleRequired"></param>
    /// <param name="fontWeight"></param>
    /// <returns></returns>
    private static Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape CreateShapeForRoundLabelInternal(
        string label,
        string backgroundColor,
        double height,
        double width,
        double fontSize,
        double cornerRadius,
        Color textColor,
        double scale = 1,
        bool applyEmtpyStyle = false,
        bool isGrayscaleRequired = false,
        FontWeight? fontWeight = default)
    {
        // Sizes, the font and the corner radius are divided by scale; for example, at scale 2 a
        // label 16.5 wide is built 8.25 wide.
        var scaledHeight = height / scale;
        var scaledWidth = width;
        scaledWidth /= scale;
        var backgroundRectangle = new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Rectangle(0, 0, scaledWidth, scaledHeight);
        // The normal style fills with backgroundColor and, for grayscale, adds a thin black
        // border; otherwise the border is transparent. The empty style instead outlines in
        // backgroundColor, 2/scale wide, over a white fill.
        if (!applyEmtpyStyle)
        {
            if (isGrayscaleRequired)
            {
                backgroundRectangle.LineWidth = 0.5;
                backgroundRectangle.BorderColor = Colors.Black;
            }
            else
            {
                backgroundRectangle.BorderColor = Colors.Transparent;
            }

            // backgroundColor must be a string that WPF's ColorConverter accepts, such as a color
            // name or hex value; otherwise the conversion throws.
            backgroundRectangle.FillBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(backgroundColor));
        }
        else
        {
            backgroundRectangle.LineWidth = 2 / scale;
            backgroundRectangle.BorderColor = (Color)ColorConverter.ConvertFromString(backgroundColor);
            backgroundRectangle.FillBrush = new SolidColorBrush(Colors.White);
        }

        backgroundRectangle.CornerRadius = new CornerRadius(cornerRadius / scale);
        backgroundRectangle.SupportedFeatureType = SupportedFeatureType.None;
        // The label composite starts at a default SinglePointData on the LabelShapes layer.
        var roundLabelComposite = new CompositeShape(backgroundRectangle, new SinglePointData(), UIElementShapeType.Unknown) { LayerType = LayerType.LabelShapes };
        // The text is created at the origin, so its Right and Bottom equal its width and height.
        var textShape = new TextShape(label, 0, 0, textColor, new Thickness(0), fontSize / scale) { LineWidth = 0, IsUsingLabel = true, };
        if (fontWeight.HasValue)
        {
            textShape.FontWeight = fontWeight.Value;
        }

        // This centers the text in the rectangle; for example, width 16.5 and text 10 wide gives a
        // horizontal shift of 3.25.
        textShape.Move(((scaledWidth - textShape.Right) / 2), ((scaledHeight - textShape.Bottom) / 2), refreshDrawing: false);
        textShape.SupportedFeatureType = SupportedFeatureType.None;
        roundLabelComposite.AddShape(textShape, ChildRelationType.DirectChild);
        return roundLabelComposite;
    }

    /// <summary>
    ///     Gets the mouse hover T-Tap shape. Applicable only when the co-ordinate is not in sync with associated TTapNode
    /// </summary>
    /// <param name="parentConnectionShape"></param>
    /// <param name="geometryProvider"></param>
    /// <returns></returns>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.TTapShape GetMouseHoverTTapShape(ConnectionShape parentConnectionShape, TTapShapeGeometryProvider geometryProvider)
    {
        // The hover T-tap is sized from its own configuration, supports Connection, sits on the
        // LabelShapes layer and can exist without a domain object.
        var tLink = Singleton<FloorPlanShapeConfigurationManager>.Instance.MouseHoverTTapShapeConnectionConfiguration;

        return new Belridor.Gulliver.FloorPlan.Drawing.Shapes.TTapShape(parentConnectionShape, geometryProvider)
        {
            SupportedFeatureType = SupportedFeatureType.Connection,
            CanExistWithoutDomainObject = true,
            LayerType = LayerType.LabelShapes,
            HorizontalLineLength = tLink.ShapeDimension.HorizontalLineLength,
            VerticalLineLength = tLink.ShapeDimension.VerticalLineLength,
            BorderColor = tLink.Border.BorderColor,
            LineWidth = tLink.Border.BorderWidth
        };
    }

    /// <summary>
    ///     Gets the mouse hover T-Tap shape. Applicable only when the co-ordinate is in sync with T-tap and associated TTapNode
    /// </summary>
    /// <param name="parentConnectionShape"></param>
    /// <param name="geometryProvider"></param>
    /// <returns></returns>
    public static Belridor.Gulliver.FloorPlan.Drawing.Shapes.TTapShape GetDefaultTTapShape(ConnectionShape parentConnectionShape, TTapShapeGeometryProvider geometryProvider)
    {
        // The default T-tap uses a separate configuration and supports only arrow-key movement, on
        // the unassociated-tap layer.
        var tLink = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultTTapShapeConnectionConfiguration;
        return new Belridor.Gulliver.FloorPlan.Drawing.Shapes.TTapShape(parentConnectionShape, geometryProvider)
        {
            SupportedFeatureType = SupportedFeatureType.KeyMovement,
            LayerType = LayerType.UnAssociatedTap,
            HorizontalLineLength = tLink.ShapeDimension.HorizontalLineLength,
            VerticalLineLength = tLink.ShapeDimension.VerticalLineLength,
            BorderColor = tLink.Border.BorderColor,
            LineWidth = tLink.Border.BorderWidth
        };
    }
}
