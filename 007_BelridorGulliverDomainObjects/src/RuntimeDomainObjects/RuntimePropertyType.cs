namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Specifies the runtime property tyoe.
    /// </summary>
    public enum RuntimePropertyType : ushort
    {
        /// <summary>
        /// Used to send a command to the master device.
        /// </summary>
        Controllable = 0,
        /// <summary>
        /// Used to registers a ID for tracking a component in live view.
        /// </summary>
        Montiorable,
        /// <summary>
        /// Both Controllable and Montiorable
        /// </summary>
        Both,
    }
}
