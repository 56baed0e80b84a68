/*
 * Keeps one handler instance per HandlerType and hands out configured editing tools. GetHandler
 * creates each handler on first request and caches it in a dictionary keyed by the enum's integer
 * value. Every later request for the same type therefore returns the same object, with whatever
 * settings earlier calls left on it. The public GenerateHandler overloads all funnel into
 * GenerateHandlerInternal, which fetches the cached handler, pushes the template or annotation
 * that type uses, and applies type, text, scale and opacity to shape handlers. CleanUp tears every
 * cached handler down and empties the cache, so the next request builds fresh instances.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Handler Management.
    /// </summary>
    public static class HandlerFactory
    {
        /// <summary>
        /// The cache is created once, before any member of the class is first used.
        /// </summary>
        static HandlerFactory()
        {
            handlers = new Dictionary<int, IHandler>();
        }

        /// <summary>
        /// Keyed by (int)HandlerType; it holds only handlers that GetHandler actually created,
        /// never null entries.
        /// </summary>
        private static Dictionary<int, IHandler> handlers;

        /// <summary>
        /// Get Pointer Handler as Deafult Handler.
        /// </summary>
        public static IHandler Default
        {
            // Returns the cached pointer handler, creating it on first use; unlike
            // GenerateHandler, no scale, opacity or template is applied.
            get { return HandlerFactory.GetHandler(HandlerType.Pointer); }
        }

        /// <summary>
        /// This method cleans up from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        public static void CleanUp()
        {
            // Each handler's CleanUp is called with null and true before the cache is cleared;
            // afterwards, a handler reference kept elsewhere is no longer the instance the factory
            // returns.
            foreach (var obj in handlers.Values)
            {
                obj.CleanUp(null, true);
            }

            handlers.Clear();
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type)
        {
            // Configures with no template or annotation, a scale level of 100 and full opacity,
            // and passes no canvas.
            return HandlerFactory.GenerateHandlerInternal(type, null, string.Empty, null, 100.0, null, 1.0);
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="canvas"></param>
        /// <param name="scalelevel"></param>
        /// <param name="opacity"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type, DrawingCanvas canvas, double scalelevel, double opacity)
        {
            // Same as the plain overload, but the given scale level, opacity and canvas reach
            // HandleCanvasStateChange.
            return HandlerFactory.GenerateHandlerInternal(type, null, string.Empty, null, scalelevel, null, opacity, canvas);
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="scalelevel"></param>
        /// <param name="opacity"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type, double scalelevel, double opacity)
        {
            // Applies scale and opacity without a canvas, so HandleCanvasStateChange receives null
            // for it.
            return HandlerFactory.GenerateHandlerInternal(type, null, string.Empty, null, scalelevel, null, opacity);
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="template"></param>
        /// <param name="scalelevel"></param>
        /// <param name="opacity"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type, ProjectDomainObjectBase template, double scalelevel, double opacity, DrawingCanvas canvas = null)
        {
            // The domain object travels as template, which the Device, AreaTemplate, RFI,
            // AreaSelection, PowerAssignment and Riser cases each read as their own type.
            return HandlerFactory.GenerateHandlerInternal(type, template, string.Empty, null, scalelevel, null, opacity, canvas);
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="device"></param>
        /// <param name="scalelevel"></param>
        /// <param name="opacity"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type, AnnotationTemplate device, double scalelevel, double opacity)
        {
            // The annotation travels apart from template and is read only by the PolyLine, Note,
            // Perimeter and Cloud cases.
            return HandlerFactory.GenerateHandlerInternal(type, null, string.Empty, null, scalelevel, device, opacity);
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="shadeParameters"></param>
        /// <param name="scalelevel"></param>
        /// <param name="opacity"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type, ShadeParameters shadeParameters, double scalelevel, double opacity, DrawingCanvas canvas = null)
        {
            // Shade parameters are read by the DrawShade and StampShade cases.
            return HandlerFactory.GenerateHandlerInternal(type, shadeParameters, string.Empty, null, scalelevel, null, opacity, canvas);
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fixtureParameters"></param>
        /// <param name="scalelevel"></param>
        /// <param name="opacity"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type, FixtureStampParameters fixtureParameters, double scalelevel, double opacity, DrawingCanvas canvas = null)
        {
            // Read by the Fixture case, which also sets the handler's interface images to null,
            // because no overload passes images.
            return HandlerFactory.GenerateHandlerInternal(type, fixtureParameters, string.Empty, null, scalelevel, null, opacity, canvas);
        }

        /// <summary>
        /// This method generates handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="selectedSmartLightLoadType"></param>
        /// <param name="scalelevel"></param>
        /// <param name="opacity"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static IHandler GenerateHandler(HandlerType type, LoadType selectedSmartLightLoadType, double scalelevel, double opacity, DrawingCanvas canvas = null)
        {
            // The load type is boxed into template and unboxed again by the SmartLight case.
            return HandlerFactory.GenerateHandlerInternal(type, selectedSmartLightLoadType, string.Empty, null, scalelevel, null, opacity, canvas);
        }

        /// <summary>
        /// From the public overloads, text always arrives as an empty string and images as null.
        /// </summary>
        private static IHandler GenerateHandlerInternal(HandlerType type, object template,
                                                        string text,
                                                        Dictionary<ProjectDomainObjectBase, CanvasImage> images,
                                                        double scalelevel,
                                                        AnnotationTemplate annotation,
                                                        double opacity,
                                                        DrawingCanvas canvas = null)
        {
            // The handler comes from the cache, so settings applied below persist on the shared
            // instance until a later call overwrites them.
            IHandler h = HandlerFactory.GetHandler(type);

            // Types without a case here get no template setup, only the shape-handler settings
            // further down.
            switch (type)
            {
                case HandlerType.Device:

                    var deviceHandler = h as DeviceHandler;

                    // The device template is replaced only when a DeviceTemplateReadOnly is given;
                    // otherwise the previous one stays in place.
                    if (deviceHandler != null && template is DeviceTemplateReadOnly)
                    {
                        deviceHandler.DeviceTemplate = template as DeviceTemplateReadOnly;
                    }

                    break;

                case HandlerType.Fixture:

                    var fixtureHandler = h as FixtureHandler;

                    if (fixtureHandler != null)
                    {
                        fixtureHandler.InterfaceImages = images;
                        fixtureHandler.SetSelectedFixtureTemplate(template as FixtureStampParameters);
                    }

                    break;

                case HandlerType.SmartLight:

                    var smartLightStampHandler = h as SmartLightStampHandler;

                    if (smartLightStampHandler != null)
                    {
                        smartLightStampHandler.SetSelectedSmartLightTemplate((LoadType)template);
                    }

                    break;

                case HandlerType.PolyLine:

                    var polyLineHandler = h as PolyLineHandler;

                    if (polyLineHandler != null)
                    {
                        // The as casts here and in the Note, Perimeter and Cloud cases yield null
                        // for an annotation of another kind, which clears any template set
                        // earlier.
                        polyLineHandler.LineTemplate = annotation as LineAnnotationTemplate;
                    }

                    break;

                case HandlerType.Note:

                    var noteHandler = h as NoteHandler;

                    if (noteHandler != null)
                    {
                        noteHandler.NoteTemplate = annotation as NoteAnnotationTemplate;
                    }

                    break;

                case HandlerType.Perimeter:

                    var perimeterHandler = h as PerimeterHandler;

                    if (perimeterHandler != null)
                    {
                        perimeterHandler.PerimeterTemplate = annotation as PerimeterAnnotationTemplate;
                    }

                    break;
                case HandlerType.Cloud:

                    var cloudHandler = h as CloudHandler;

                    if (cloudHandler != null)
                    {
                        cloudHandler.CloudTemplate = annotation as CloudAnnotationTemplate;
                    }

                    break;

                case HandlerType.AreaTemplate:

                    var areaTemplateHandler = h as AreaTemplateHandler;
                    
                    if (areaTemplateHandler != null)
                    {
                        areaTemplateHandler.TemplateToBeAssigned = template as AreaTemplate;
                    }

                    break;
                // Drawing and stamping shades share ShadeHandlerBase, so both take the shade
                // parameters in the same way.
                case HandlerType.DrawShade:
                case HandlerType.StampShade:
                    var shadeHandlerBase = h as ShadeHandlerBase;

                    if (shadeHandlerBase != null)
                    {
                        shadeHandlerBase.SelectedShadeParameter = template as ShadeParameters;
                    }

                    break;

                case HandlerType.RFI:

                    var rfiHandler = h as RFIHandler;

                    if (rfiHandler != null)
                    {
                        rfiHandler.SelectedRFI = template as RFI;
                    }

                    break;

                case HandlerType.AreaSelection:

                    var areaSelectionHandler = h as AreaSelectionHandler;

                    if (areaSelectionHandler != null)
                    {
                        areaSelectionHandler.SelectedObject = template as ProjectDomainObjectBase;
                    }

                    break;

                case HandlerType.PowerAssignment:

                    var powerAssignmentHandler = h as PowerAssignmentHandler;

                    if(powerAssignmentHandler != null)
                    {
                        powerAssignmentHandler.SelectedPowerSupplyDevice = template as DomainDeviceBase;
                    }

                    break;
                case HandlerType.Riser:

                    var riserHandler = h as RiserHandler;
                    var riserValue = template as DomainObjects.Riser;

                    // Unlike most cases, a missing or non-Riser template leaves the previous riser
                    // assignment in place.
                    if (riserHandler != null && riserValue != null)
                    {
                        riserHandler.RiserToBeAssigned = riserValue;
                    }

                    break;

            }

            // Shape handlers also get their type, the text and the canvas state; scalelevel is
            // divided by 100 first, so a scale level of 150 becomes 1.5.
            if (h is ShapeHandlerBase)
            {
                ((ShapeHandlerBase)h).Type = type;
                ((ShapeHandlerBase)h).Text = text;
                ((ShapeHandlerBase)h).HandleCanvasStateChange(scalelevel / 100, opacity, canvas);
            }

            return h;
        }

        /// <summary>
        /// This method gets generated handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IHandler GetGeneratedHandler(HandlerType type)
        {
            // Looks only in the cache and never creates anything; returns null for a type not yet
            // requested, or for any type after CleanUp.
            IHandler h = null;

            if (HandlerFactory.handlers.ContainsKey((int)type))
            {
                h = HandlerFactory.handlers[(int)type];
            }

            return h;
        }

        /// <summary>
        /// This method gets handler from FloorPlan\Drawing\HandlerFactory.cs.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static IHandler GetHandler(HandlerType type)
        {
            // Types missing from the switch produce null, which is returned without being cached,
            // so each request for them reaches the switch again.
            IHandler h = null;

            if (HandlerFactory.handlers.ContainsKey((int)type))
            {
                h = HandlerFactory.handlers[(int)type];
            }
            else
            {
                switch (type)
                {
                    case HandlerType.Pointer:
                        h = new PointerHandler();
                        break;

                    case HandlerType.Rectangle:
                        h = new RectangleHandler();
                        break;

                    case HandlerType.Device:
                        h = new DeviceHandler();
                        break;
                    case HandlerType.Fixture:
                        h = new FixtureHandler();
                        break;
                    case HandlerType.SmartLight:
                        h = new SmartLightStampHandler();
                        break;

                    case HandlerType.DrawShade:
                        h = new ShadeDrawHandler();
                        break;

                    case HandlerType.StampShade:
                        h = new ShadeStampHandler();
                        break;

                    case HandlerType.AreaPolygon:

                        // Test mode is read only when the handler is first created; the chosen
                        // variant stays cached until CleanUp, even if the mode changes later.
                        if (UtilityFunctions.IsInTestMode)
                        {
                            h = new TestAreaPolygonHandler();
                        }
                        else
                        {
                            h = new AreaPolygonHandler();
                        }

                        break;
                    case HandlerType.AreaRectangle:

                        if (UtilityFunctions.IsInTestMode)
                        {
                            h = new TestAreaRectangleHandler();
                        }
                        else
                        {
                            h = new AreaRectangleHandler();
                        }

                        break;

                    case HandlerType.AreaEllipse:
                        h = new AreaEllipseHandler();
                        break;

                    case HandlerType.Scale:
                        h = new ScaleHandler();
                        break;

                    case HandlerType.AerialSelect:
                        h = new AerialHandler();
                        break;

                    case HandlerType.Measurement:
                        h = new MeasurementHandler();
                        break;

                    case HandlerType.PolyLine:
                        h = new PolyLineHandler();
                        break;

                    case HandlerType.Stamp:
                        h = new StampHandler();
                        break;

                    case HandlerType.Note:
                        h = new NoteHandler();
                        break;

                    case HandlerType.Connect:
                        h = new ConnectionHandler();
                        break;
                    case HandlerType.CircuitReorder:
                        h = new CircuitReorderHandler();
                        break;
                    case HandlerType.Zoning:
                        h = new ZoningHandler();
                        break;
                    case HandlerType.Daylighting:
                        h = new DaylightHandler();
                        break;

                    case HandlerType.Perimeter:
                        h = new PerimeterHandler();
                        break;
                    case HandlerType.Cloud:
                        h = new CloudHandler();
                        break;

                    case HandlerType.AreaTemplate:
                        h = new AreaTemplateHandler();
                        break;
                    case HandlerType.RFI:
                        h = new RFIHandler();
                        break;
                    case HandlerType.AreaSelection:
                        h = new AreaSelectionHandler();
                        break;
                    case HandlerType.PowerAssignment:
                        h = new PowerAssignmentHandler();
                        break;
                    case HandlerType.Riser:
                        h = new RiserHandler();
                        break;
                }

                // Only created handlers are added, and the key is known to be absent at this
                // point, so Add cannot meet a duplicate.
                if (h != null)
                {
                    HandlerFactory.handlers.Add((int)type, h);
                }
            }

            return h;
        }
    }
}
