namespace Belridor.Gulliver.DomainObjects
{
    //Domain objects that represent a component of a CSD
    //All domain objects that represent a cross-connection must implement this interface either directly or through a base type
    //Classes that implement this should be internal. The reason we made this an interface instead of abstract base class is because
    //there is no multiple class inheritence
    internal interface IComponent
    {
        /// <summary>
        /// Calculates component number within the backbox
        /// </summary>
        /// <returns></returns>
        ushort CalculateComponentNumber();

        /// <summary>
        /// Calculates component number within the device that owns this object
        /// </summary>
        /// <returns></returns>
        ushort CalculateComponentNumberInCommunicationsMaster();

        ///<summary>
        ///Gets the device (UHJ, TGRJ, PN-JBOX, RadioRA 2 main repeater, Quantum processor) that owns this component
        ///</summary>
        DomainDeviceBase CommunicationsMasterDevice { get; }
    }
}
