/*
 * Exposes a controller's BACnet/IP settings to the user interface: network number, UDP port, and
 * the BBMD address and time-to-live. Each read and write is passed straight to the wrapped
 * BACNetProperties. ProcessorBacNetStatus is the only value held on the model view itself, so it
 * is kept separate from the domain object.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.Net;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Services.Core.LAPFramework;

    /// <summary>
    /// This class represents the model view for BACNet properties.
    /// </summary>
    public class BACNetPropertiesModelView : DomainObjectModelViewBase
    {
        /// <summary>
        /// Gets BACnet properties.
        /// </summary>
        /// <value>
        /// The BACNetProperties.
        /// </value>
        internal BACNetProperties BACNetProperties
        {
            get
            {
                // The cast throws InvalidCastException if the wrapped object is not a
                // BACNetProperties.
                return (BACNetProperties)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets or sets bacnet network number.
        /// </summary>
        /// <value>NetworkNumber value.</value>
        public ushort NetworkNumber
        {
            get { return this.BACNetProperties.NetworkNumber; }
            // The value is limited to 0 through 65535 by its ushort type; no other check is made
            // here.
            set { this.BACNetProperties.NetworkNumber = value; }
        }

        /// <summary>
        /// Gets or sets bacnet port.
        /// </summary>
        /// <value>Port value.</value>
        public ushort Port
        {
            get { return this.BACNetProperties.Port; }
            // Also a ushort, so any port from 0 to 65535 is accepted without checking.
            set { this.BACNetProperties.Port = value; }
        }

        /// <summary>
        /// Gets or sets bacnet BBMD IP address.
        /// </summary>
        /// <value> BBMDIPAddress value. </value>
        public IPAddress BBMDIPAddress
        {
            get { return this.BACNetProperties.BBMDIPAddress; }
            // Whatever IPAddress instance is given, null included, is handed on unchanged.
            set { this.BACNetProperties.BBMDIPAddress = value; }
        }

        /// <summary>
        /// Gets or sets bacnet BBMD time to live.
        /// </summary>
        /// <value> BBMDTimeToLive value. </value>
        public uint BBMDTimeToLive
        {
            get { return this.BACNetProperties.BBMDTimeToLive; }
            // Kept as an unsigned 32-bit value, so it can never be negative.
            set { this.BACNetProperties.BBMDTimeToLive = value; }
        }
        
        /// <summary>
        /// Gets or sets the status of the bacnet settings on the processor.
        /// </summary>
        public BacNetSettingsStatus ProcessorBacNetStatus { get; set; }
    }
}
