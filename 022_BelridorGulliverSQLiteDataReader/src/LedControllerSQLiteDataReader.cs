/*
 * Reads one LED controller row and fills a pending modification with its parent link and, for Edit
 * actions, its timing, intensity and identity settings. Any other action on an existing row is
 * refused with NotImplementedException, while an unknown object id is skipped without error. The
 * builder method is an explicit interface implementation, so it is reachable only through an
 * ITweakedPropertyDataBuilder reference.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    internal class LedControllerSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        public override SQLiteTables SQLiteTable => SQLiteTables.LedController;

        public override IList<string> TableColumns => Enum.GetNames(typeof(LedControllerTableColumns));

        public LedControllerSQLiteDataReader(uint systemId) : base(systemId) { }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new LedControllerDBData(reader);
        }

        /// <summary>
        /// Parent id and type are copied before the action check, so even a rejected Add has
        /// already changed them by the time the exception is thrown.
        /// </summary>
        void ITweakedPropertyDataBuilder.PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is LedControllerDBData ledControllerDBData)
            {
                databaseModificationsDBData.ParentID = ledControllerDBData.ParentID;
                databaseModificationsDBData.ParentType = ledControllerDBData.ParentType;
                if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Update)
                {
                    // Edit sends every editable column, flash on and off times included, under the
                    // plain property ids rather than the TK-style ids other readers use for Add.
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.ExtendedObjectID, ledControllerDBData.ExtendedObjectID);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.SortOrder, ledControllerDBData.SortOrder);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.DefaultNightlightIntensity, ledControllerDBData.DefaultNightlightIntensity);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.DefaultStatusOnIntensity, ledControllerDBData.DefaultStatusOnIntensity);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.FakeFeedbackTime, ledControllerDBData.FakeFeedbackTime);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.FlashOneOffTime, ledControllerDBData.FlashOneOffTime);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.FlashOneOnTime, ledControllerDBData.FlashOneOnTime);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.FlashTwoOffTime, ledControllerDBData.FlashTwoOffTime);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.FlashTwoOnTime, ledControllerDBData.FlashTwoOnTime);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.ModelInfoID, ledControllerDBData.ModelInfoID);
                }
                else
                {
                    // Add, and every other action apart from Edit, ends here; the message names
                    // the action and the object id.
                    throw new NotImplementedException($"This case {databaseModificationsDBData.DatabaseUpdateAction}" +
                        $" is not supported for LedController {databaseModificationsDBData.ObjectID}");
                }
            }
        }
    }
}
