/*
 * Satisfies the editor's canvas child view provider contract with an implementation that builds
 * nothing. Every popup, call-out and child view request returns null, whatever arguments are
 * passed. The class holds no state, so one instance can serve any number of callers, and its
 * methods may be called in any order.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Callers that use this provider get a null view from every method, because none of them
    /// creates a window or control.
    /// </summary>
    public class MockCanvasChildPopupFactory : ICanvasChildViewProvider
    {
        public ICallOutView GetConnectionPopupView()
        {
            return null;
        }

        public ICallOutView GetZoneSelectionPopupView()
        {
            return null;
        }

        public ICallOutView GetDaylightRowPopupView()
        {
            return null;
        }

        /// <summary>
        /// The areas sequence is never read or enumerated, so a lazy sequence passed here is never
        /// evaluated.
        /// </summary>
        public ICallOutView GetAreaTemplateConfirmationView(IEnumerable<Area> areas)
        {
            return null;
        }

        public ICallOutView GetAreaTemplateWarningsView(Area area)
        {
            return null;
        }

        public ICallOutView GetDevicePropertiesPopupView()
        {
            return null;
        }

        public ICallOutView GetFixturePropertiesPopupView()
        {
            return null;
        }

        /// <summary>
        /// The view type, parent shape and drawing type are all ignored, and nothing is attached to
        /// the parent shape.
        /// </summary>
        public ICanvasChildView GetCanvasChildView(
            ChildViewType viewType,
            IDrawableShape parentShape,
            DrawingType drawingType)
        {
            return null;
        }

        public ICallOutView GetShadePopupView(ShadePopupParameters shadeParameters)
        {
            return null;
        }

        public ICallOutView GetShadeValidationMessagesView(CompositeShape shadeShape)
        {
            return null;
        }

        public ICallOutView GetRFIPopupView(List<Area> areas)
        {
            return null;
        }

        public ICallOutView GetAddRFIPopupView(List<Area> areas)
        {
            return null;
        }

        public ICallOutView GetConnectionConfirmationPopupView(IConnection connection)
        {
            return null;
        }

        public ICallOutView GetWarningsView(string header, IEnumerable<string> warnings)
        {
            return null;
        }

        public ICallOutView GetPasteOptionsView()
        {
            return null;
        }

        public ICallOutView GetDeviceWarningView(ProjectDomainObjectBase template)
        {
            return null;
        }

        public ICallOutView GetRiserConfirmationView(IEnumerable<GraphicalArea> graphicalAreas)
        {
            return null;
        }

        public ICallOutView GetEditConnectionPopupView(ConnectionShape connectionShape)
        {
            return null;
        }
    }
}
