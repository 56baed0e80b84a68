/*
 * Disposable access to the global database. It supplies readers for toolboxes, location cities and
 * preferences, a writer, ID reservation and a database copy. Because it is IDisposable, the caller
 * is responsible for disposing it once the readers are no longer needed.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.GlobalData
{
    /// <summary>
    /// Provides access to the global database data.
    /// </summary>
    public interface IGlobalDBDataManager : IDisposable
    {
        IBelridorDataReader GetDeviceToolboxesForProduct(uint productTypeId);

        IBelridorDataReader GetDeviceToolboxReader(uint id);

        IBelridorDataReader GetLocationCityReader(uint id);

        IBelridorDataReader GetLocationCityReaderForLocationState(uint locationStateID);

        /// <summary>
        /// Takes how many IDs to reserve and returns an int, while the lookups above take uint IDs.
        /// </summary>
        int GetNextObjectID(int numberOfIdsToReserve);

        IBelridorDataReader GetAllPreferences();

        IBelridorDataReader GetPreference(uint id);

        /// <summary>
        /// Writing goes through the returned IWriter rather than through methods on this interface.
        /// </summary>
        IWriter GetDBWriter();

        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        void CopyGlobalDB();
    }
}
