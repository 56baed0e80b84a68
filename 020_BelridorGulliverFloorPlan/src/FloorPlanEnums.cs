/*
 * The floor-plan enums that the first commit's files name and declare nowhere, written from their
 * callers with the members they name. SnappingBehaviour is a set of flags (callers combine Edge,
 * Angular, MiddleCenter and Length and test EdgeGuide with HasFlag); the others are plain choices.
 */
namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>The snapping a handler applies while a point is placed or a shape is moved.</summary>
    public enum SnappingType
    {
        None = 0,
        NoSnapping = 1,
        AngularSnapping = 2,
        EdgeSnapping = 3,
        LengthSnapping = 4,
        MiddleCenterSnapping = 5,
        SmartSnapping = 6,
    }

    /// <summary>The snapping behaviours switched on, as flags.</summary>
    [Flags]
    public enum SnappingBehaviour
    {
        None = 0,
        Edge = 1,
        Angular = 2,
        MiddleCenter = 4,
        Length = 8,
        Grid = 16,
        EdgeGuide = 32,
    }
}

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>What a shape is drawn for: the canvas, a report, the floor-plan export, a copy or a ghost image.</summary>
    public enum DrawingType
    {
        Drawing = 0,
        DrawingOnCanvas = 1,
        DrawingForCanvas = 2,
        DrawingForFloorPlan = 3,
        DrawingForReport = 4,
        DrawingForGhostImage = 5,
        DrawingForPlatform = 6,
        DrawingOfCopy = 7,
        FloorPlan = 8,
        NormalShade = 9,
        ShowroomMode = 10,
    }

    /// <summary>The tool (handler) the canvas works with.</summary>
    public enum HandlerType
    {
        NONE = 0,
        Pointer,
        Selection,
        AreaSelection,
        AerialSelect,
        AreaRectangle,
        AreaPolygon,
        AreaEllipse,
        AreaTemplate,
        Rectangle,
        PolyLine,
        Perimeter,
        Cloud,
        Note,
        Measurement,
        Scale,
        Cursor,
        Device,
        Fixture,
        SmartLight,
        Stamp,
        StampShade,
        DrawShade,
        Connect,
        CircuitReorder,
        PowerAssignment,
        Riser,
        RFI,
        Zoning,
        Daylighting,
        // members named by 047, written here; numbers not in the first commit
        AreaCopyPaste = 37,
        EditAnchorPoint = 59
    }

    /// <summary>How the switch legs of a zone are drawn.</summary>
    public enum SwitchlegDrawingType
    {
        Undefined = 0,
        Smart,
        NonSmart,
        HVAC,
        Mixed,
        Graphical,
        Oblania,
    }

    /// <summary>The direction of a snapping guide line.</summary>
    public enum SnappingLineOrientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    /// <summary>Whether a child shape lies in its parent shape or directly on the parent's canvas.</summary>
    public enum ChildRelationType
    {
        DirectChild = 0,
        ParentCanvasChild = 1,
    }

    /// <summary>How a selection geometry must meet a shape for the shape to be taken.</summary>
    public enum GeometryIntersectionType
    {
        Intersect = 0,
        FullContains = 1,
        ContainCentroid = 2,
    }

    /// <summary>Whether the connection handler makes a new connection or moves an existing one.</summary>
    public enum ConnectionHandlerMode
    {
        Connect = 0,
        ReConnect = 1,
    }

    /// <summary>The points of a shape that other shapes may snap to.</summary>
    public enum SupportedPointSnappingTypeOnShape
    {
        None = 0,
        All,
        Center,
        Left,
        Right,
        Top,
        Bottom,
    }

    /// <summary>How an area stands to an area template.</summary>
    public enum AreaAndAreaTemplateCompatibiltyState
    {
        Unknown = 0,
        AssignedToSameTemplate,
        CompatibleAndUnassigned,
        CompatibleAndAssignedToAnotherTemplate,
        InCompatibleAndUnassigned,
        InCompatibleAndAssignedToAnotherTemplate,
    }

    /// <summary>The state of a connection being made on the canvas.</summary>
    public enum ConnectionDataState
    {
        InUserInput = 0,
        RequiresConfirmation,
        RequiresCircuitOrderConfirmation,
        RequiresReordering,
        Commited,
        Failed,
    }

    /// <summary>What a daylighting click does.</summary>
    public enum DaylightActions
    {
        Selection = 0,
        OpenPopup,
        SelectionAndOpenPopup,
        RowAssignment,
        SensorAssignment,
    }

    /// <summary>The side of a shape that an anchored element keeps to.</summary>
    public enum AnchorAlignment
    {
        Left = 0,
        Top,
        Right,
        Bottom,
    }
}

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    /// <summary>The result of checking a folder of JSON floor plans before it is imported.</summary>
    public enum FloorPlanJsoanValidationStatus
    {
        Successful = 0,
        JsonFileDoesntExist,
        ImageFolderDoesntExist,
        UnassociatedFloorFound,
        UnassociatedAreaFound,
    }
}
