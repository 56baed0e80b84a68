/*
 * Written from its callers (DrawingShapeCreator, 047's floor-plan view models and action handlers) and implementers
 * (047's CanvasChildPopupFactory, MockCanvasChildPopupFactory): the host's factory of the views that the canvas shows in
 * call-out popups and as shapes' child views. The host registers it with the service locator.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public interface ICanvasChildViewProvider
    {
        ICallOutView GetConnectionPopupView();

        ICallOutView GetZoneSelectionPopupView();

        ICallOutView GetDaylightRowPopupView();

        ICallOutView GetAreaTemplateConfirmationView(IEnumerable<Area> areas);

        ICallOutView GetAreaTemplateWarningsView(Area area);

        ICallOutView GetDevicePropertiesPopupView();

        ICallOutView GetFixturePropertiesPopupView();

        ICanvasChildView GetCanvasChildView(ChildViewType viewType, IDrawableShape parentShape, DrawingType drawingType = DrawingType.Drawing);

        ICallOutView GetShadePopupView(ShadePopupParameters shadeParameters);

        ICallOutView GetShadeValidationMessagesView(CompositeShape shadeShape);

        ICallOutView GetRFIPopupView(List<Area> areas);

        ICallOutView GetAddRFIPopupView(List<Area> areas);

        ICallOutView GetConnectionConfirmationPopupView(IConnection connection);

        ICallOutView GetWarningsView(string header, IEnumerable<string> warnings);

        ICallOutView GetPasteOptionsView();

        ICallOutView GetDeviceWarningView(ProjectDomainObjectBase template);

        ICallOutView GetRiserConfirmationView(IEnumerable<GraphicalArea> graphicalAreas);

        ICallOutView GetEditConnectionPopupView(ConnectionShape connectionShape);
    }
}
