namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Any domain object which supports Lamp settings should implement this interface
    /// </summary>
    public interface ILampSettingsContainerOwner
    {
        /// <summary>
        /// The LampSettingsContainer container
        /// </summary>
        LampSettingsContainer LampSettingsContainer { get; }

        /// <summary>
        /// The LampSettingsContainerParent container
        /// </summary>
        ILampSettingsContainerOwner LampSettingsContainerParent { get; }

        /// <summary>
        /// To fire property change notification
        /// </summary>
        /// <param name="propertyName"></param>
        void RaisePropertyChange(string propertyName);
    }
}
