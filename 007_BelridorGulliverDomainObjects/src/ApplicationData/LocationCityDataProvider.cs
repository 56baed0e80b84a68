/*
 * Opens readers on the global location database for one city by id or for all cities of a state,
 * and owns the global database manager that those readers come from. Each call obtains a new
 * manager and stores it in the field. Dispose releases the stored manager once, guarded by
 * isDisposed, so callers use the provider in a using block, as LocationCity.DBFetch does.
 */
using Belridor.Gulliver.DomainObjects.GlobalData;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;


namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    internal class LocationCityDataProvider : IDisposable
    {
        #region Fields
        private IGlobalDBDataManager globalDBDataManager;
        private bool isDisposed;
        #endregion

        #region Functions
        internal IBelridorDataReader GetLocationCityReader(uint id)
        {
            // Replaces any manager obtained by an earlier call on this provider.
            globalDBDataManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager();
            return globalDBDataManager.GetLocationCityReader(id);
        }

        internal IBelridorDataReader GetLocationCityReaderForLocationState(uint locationStateID)
        {
            globalDBDataManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager();
            return globalDBDataManager.GetLocationCityReaderForLocationState(locationStateID);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // The manager is null when neither reader method was called, so the
                    // null-conditional call skips disposal.
                    globalDBDataManager?.Dispose();
                }
                isDisposed = true;
            }
        }
        #endregion
    }
}
