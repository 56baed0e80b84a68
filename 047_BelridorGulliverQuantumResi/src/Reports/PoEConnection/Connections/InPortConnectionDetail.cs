/*
 * Ties an owner id to a callback that computes where that owner's connection attaches.
 * GetConnectionPoint passes the stored id to the callback on every call, so the point is worked
 * out fresh each time and never cached. Dispose releases the callback, so every lookup must happen
 * before the object is disposed.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections
{
    /// <summary>
    /// Class representing the connection detail (source)
    /// </summary>
    public class InPortConnectionDetail : IDisposable
                                        
    {
        private ConnectionPointProviderDelegate  connectionPointHandler;

        public InPortConnectionDetail(uint ownerId, ConnectionPointProviderDelegate connectionPointProviderHandler)                                
        {
            // A null callback is rejected here, so GetConnectionPoint can call it without a null
            // check for as long as the object is not disposed.
            if (connectionPointProviderHandler == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentNullException1, "connectionPointProviderHandler");      //Argument is null or in valid
            }

            this.OwnerID = ownerId;               
            this.connectionPointHandler = connectionPointProviderHandler;
        }

        /// <summary>
        /// Gets the owner of the Input Connection Port.
        /// </summary>
        public uint OwnerID { get; private set; }
        public ConnectionPointResult GetConnectionPoint()
        {
            // The handler receives only the owner id, so two details with the same owner get the
            // same computed point.
            return this.connectionPointHandler(this.OwnerID);
        }

        /// <summary>
        /// Only clears the callback reference; the disposing flag is not read, so both disposal
        /// paths behave the same.
        /// </summary>
        protected void Dispose(bool disposing)
        {          
            //Dispose managed resources
            this.connectionPointHandler = null;
        }
        

        #region IDisposable Members

        /// <summary>
        /// Dsipose.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
