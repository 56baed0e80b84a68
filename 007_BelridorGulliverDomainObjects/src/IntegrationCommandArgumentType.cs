using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    #region IntegrationCommandArgumentType Enumeration Definition
    /// <summary>
    /// identifies the type of argument that is used in the integration command
    /// </summary>
    public enum IntegrationCommandArgumentType
    {
        /// <summary>
        /// property on the device that needs to be replaced
        /// </summary>
        PROPERTY,
        /// <summary>
        /// ID field on the device (also part of property in a way)
        /// </summary>
        ID = 0x01,
        // <summary>
        // Programming model min 
        // </summary>
        ProgrammingModel = 0x03,
        /// <summary>
        /// select option from a property
        /// </summary>
        PROPERTY_SELECTION,

        /// <summary>
        /// Assigned door event
        /// </summary>
        DoorEvent,
        // members named by 014, written here; numbers not in the first commit
        ASCIIString = 0x6,
        Command = 0x7
     
    }

    #endregion
}
