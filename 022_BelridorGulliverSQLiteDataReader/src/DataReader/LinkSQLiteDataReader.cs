/*
 * Reads Link table rows into LinkDBData and fills modification records for links. For every
 * action, PopulatePropertyData copies the link's parent. For an addition only, it also copies the
 * subnet address.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    public class LinkSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Public Properties
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Link; }
        }

        public override IList<string> TableColumns
        {
            // Names of the LinkTableColumns enum members, built anew on each call.
            get { return typeof(SQLiteDBInfo.LinkTableColumns).GetEnumNames(); }
        }
        #endregion

        #region Constructors
        public LinkSQLiteDataReader(uint systemId)
                : base(systemId)
        {
        }
        #endregion

        #region Overridable Functions
        /// <summary>
        /// Method to get processor DB data from the reader
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new LinkDBData(reader);
        }
        #endregion

        #region PopulatePropertyData
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The as cast gives null for a missing row or another data type, and the record is
            // then left untouched.
            LinkDBData projectLinkDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as LinkDBData;
            if (projectLinkDBData != null)
            {
                databaseModificationsDBData.ParentID = projectLinkDBData.ParentID;
                databaseModificationsDBData.ParentType = projectLinkDBData.ParentType;

                // The subnet address id comes from LinkPropertyDefinitions, not from
                // LinkTableColumns. Updates and other actions copy only the parent and never
                // throw.
                if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Insert)
                {
                    //back door way to write to the property table, this mimics how writeback applications have to access property data
                    databaseModificationsDBData.AddProperty((uint)LinkPropertyDefinitions.PROPERTYDEFINITIONS.SUBNETADDRESS, projectLinkDBData.SubnetAddress);
                }
            }
        }
        #endregion
    }
}
