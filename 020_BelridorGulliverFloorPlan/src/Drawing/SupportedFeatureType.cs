using System;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     List of features supported by IDrawableShape
    ///     For example:
    ///     If a shape supports transform matrix support, then mark a SuppotedFeatureType as RotationThumb, such shapes
    ///     supports rotation using transform matrix and does not expect loss of resolution, Ex: ConsolIcon
    ///     If a shape does not support transform matrix supprt, then mark a SuppotedFeatureType as DragableThumb, such
    ///     shapes will reformat its data, if we rotate, Ex: Shade arc
    /// </summary>
    [Flags]
    public enum SupportedFeatureType : long
    {
        // Mouse clicks are ignored by the shape
        None = 0,

        // Shape gets selected on click
        Selection = 1 << 0,

        // Context Menu can be brought onto the Shape
        ContextMenu = 1 << 1,

        // Shape geometry can be edited
        Edit = 1 << 2,

        // Shape can be moved
        Move = 1 << 3,

        // This shape can contain child shapes enclosure or may be just device in a light
        Container = 1 << 4,

        // This shape is a gang container, can contain child shapes, applies JobEngine.EnableGangContainerCreation
        GangedContainer = 1 << 5,

        // This shape can exist only within a container shape
        Child = 1 << 6,

        // This shape is a connection point from area to a switchleg, switchleg tap point
        Connection = 1 << 7,

        // This shape can be deleted
        Delete = 1 << 8,

        // This shape can be copied. In some cases Move, container forces us to use this option
        Copy = 1 << 9,

        // This shape is for zoning
        Zoning = 1 << 10,

        // This shape is a daylighting sensor
        Daylight = 1 << 11,

        // This shape supports Transform(Rotation/Scale/Skew) pattern when Mouse movements occur over the tracker
        RotationThumb = 1 << 12,

        // This shape supports Rotation on the shape, if yes then it uses rotate transform on shape
        RotateTransform = 1 << 13,

        // This shape supports ScaleTransform on the shape
        ScaleTransform = 1 << 14,

        // This shape supports TranslateTransform on the shape
        TranslateTransform = 1 << 15,

        // This shape supports TTap feature
        SupportTTap = 1 << 16,

        // This shape supports Edge snapping
        EdgeSnapping = 1 << 17,

        // This shape supports Key Movement
        KeyMovement = 1 << 18,

        // This shape supports middle and center point snapping (eg : CompoistShape, AreaPointShape, DropShape, Loop Shape, Group Name, etc.,)
        MiddleCenterSnapping = 1 << 19,

        // This shape supports tool tip
        ToolTip = 1 << 20,

        // This shape supports perimeter annotation
        PerimeterAnnotation = 1 << 21,

        // This shape is device container shape
        DeviceContainer = 1 << 22,

        // This shape is a selectable child
        SelectableChild = 1 << 23,

        // This shape is a popup shape
        Popup = 1 << 24,

        // This shape is a Cloud Annotation Shape
        CloudAnnotation = 1 << 25,

        // Supports all possible operations for shape using bitwise or of all.
        All = 0x3ffffff,
        // named by the floor plan's own files; numbers not in the first commit
        ConnectCursor = 67108864,
        ContainerDrawing = 134217728,
        DaylightAssignment = 268435456,
        Resize = 536870912,
        ZoneAssignment = 1073741824,
        // members named by 047, written here; numbers not in the first commit (each its own bit: the type is long, as
        // the first 31 bits are taken)
        ShadeBinder = 1L << 34,
        SplineConversion = 1L << 35,
        MenuEditOptions = 1L << 37,
        DefaultArea = 1L << 39,
        Enclosure = 1L << 40,
        AllLegConnections = 1L << 41,
        Pattern = 1L << 42,
        CIRCUIT_BREAKER = 1L << 43,
        EditProperties = 1L << 44,
        // named by 047's EditFixturePopupViewModel (as KeypadButtonFeatureType.SwitchButton, a keypad's switch-button
        // shapes), written here: no shape of the first commit carries it, so the test on it is false
        SwitchButton = 1L << 45,
    }
}
