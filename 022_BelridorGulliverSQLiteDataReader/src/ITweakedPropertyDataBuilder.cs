using Belridor.Gulliver.DBDataProviders;
using System;
namespace Belridor.Gulliver.SQLiteDataReaders
{
    /// <summary>
    /// Builds ModifiedPropertyData object for a ProcessorDBDataBase object
    /// <see cref="Belridor.Gulliver.DBDataProviders.ModifiedPropertyData"/>
    /// <see cref="Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase"/>
    /// </summary>
    public interface ITweakedPropertyDataBuilder : IDisposable
    {
        /// <summary>
        /// Populates the modified property values of the databaseModificationsDBData data structure according to Action
        /// </summary>
        /// <param name="databaseModificationsDBData"></param>
        void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData);
    }
}
