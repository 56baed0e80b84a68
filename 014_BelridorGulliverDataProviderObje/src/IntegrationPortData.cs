/*
 * Exposes an integration port's credentials, assigned device serial number, port info and
 * controller for transfer, adding to what PortData already supplies. The user name and password
 * are not sent as strings. They are written into fixed 34-byte ASCII buffers by
 * EncodeStringInAscii, while the linked info and controller objects go out as IDs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// communication between IntegrationPort object and the IntegrationPortEmbeddeds
    /// </summary>
    public class IntegrationPortData : PortData
    {
        private IntegrationPort integrationPort;
        /// <summary>
        /// communication between IntegrationPort object and the IntegrationPortEmbeddeds
        /// </summary>
        /// <param name="domainObject">the actual IntegrationPort object</param>
        public IntegrationPortData(IDomainObject domainObject)
            : base(domainObject)
        {
            // Both this class and PortData keep the object; this typed copy is null unless the
            // object is an IntegrationPort.
            this.integrationPort = domainObject as IntegrationPort;
        }

        #region Processor Properties

        /// <summary>
        /// Processor side property.
        /// </summary>
        public byte[] Login
        {
            get
            {
                // The login always goes out as exactly 34 bytes, zero-padded after the text,
                // whatever the length of the user name.
                return EncodeStringInAscii(integrationPort.UserName);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public byte[] Password
        {
            get
            {
                return EncodeStringInAscii(integrationPort.Password);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public Int64 AssignedDeviceSerialnumber
        {
            get
            {
                // The explicit cast turns the stored serial number into the signed 64-bit value
                // the transfer uses.
                return (Int64)integrationPort.AssignedDeviceSerialNumber;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public Int64 IntegrationPortInfoID
        {
            get
            {
                return GetDefaultID(integrationPort.IntegrationPortInfo);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public Int64 IntegrationPortControllerAssignedToID
        {
            get
            {
                return GetDefaultID(integrationPort.IntegrationPortControllerAssignedTo);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// encoding the passed in string value as ASCII byte
        /// </summary>
        /// <param name="propertyValue">the string value</param>
        /// <returns>byte array in ASCII</returns>

        private byte[] EncodeStringInAscii(String propertyValue)
        {
            // Array creation zero-fills the buffer, so unused trailing bytes are 0. A null or
            // empty value therefore yields 34 zero bytes.
            Byte[] returnValue = new Byte[34];
            if (!String.IsNullOrEmpty(propertyValue))
            {
                // For example, "admin" fills bytes 0 to 4 and leaves bytes 5 to 33 as 0.
                // Encoding.ASCII replaces non-ASCII characters with '?'. A value longer than 34
                // bytes makes CopyTo throw, so credentials must fit in 34 ASCII characters.
                Encoding.ASCII.GetBytes(propertyValue).CopyTo(returnValue, 0);
            }
            return returnValue;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    integrationPort = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
