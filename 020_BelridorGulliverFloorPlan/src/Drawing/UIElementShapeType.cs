namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     Enumerates list of supported ui elements like callout bubbles, reference texts which are not visual
    ///     shape like Group Name and Loop Name and doesn't support other features.
    /// </summary>
    public enum UIElementShapeType
    {
        /// <summary>
        ///     Unknown type
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     Reference Text, specifically used in Line shape.
        /// </summary>
        ReferenceText = 1,

        /// <summary>
        ///     Rotation Anchor
        /// </summary>
        RotationAnchor = 2,

        /// <summary>
        ///     Shade Call Out
        /// </summary>
        ShadeCallOut = 3,
    }
}
