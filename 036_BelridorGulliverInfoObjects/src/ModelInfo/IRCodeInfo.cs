/*
 * Represents one infrared code read from the model database, with its name, address, command, hex
 * code and Pronto string as read-only values. Objects are built only through Fetch or CreateNew.
 * Fetch checks the shared model-info cache and otherwise queries by id. CreateNew reuses a row the
 * caller already holds. Both paths end in InitializeFromDatabase, and the built object is added to
 * the cache, so later requests for the same id return that same instance. When the row carried a
 * string id, the name is localized each time it is read.
 */
#region Using Statements
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// This object represents an IR code and is produced by the database.
    /// </summary>
    public class IRCodeInfo : ModelInfoObjectBase
    {
        /// <summary>
        /// Construct an IR code info
        /// </summary>
        private IRCodeInfo()
            : base(ModelInfoObjectType.IRCodeInfo)
        {

        }
        #region Properties

        /// <summary>
        /// Get the name of the IR code
        /// </summary>
        public string Name
        {
            get
            {
                // A string key is present only when the row had a NameStringID. It takes
                // precedence over the stored description, and the lookup runs on every read rather
                // than being kept.
                if (nameStringKey != null)
                {
                    try
                    {
                        return BelridorI18NReader.GetReader().GetInstance().GetString(nameStringKey);
                    }
                    catch (BelridorException e)
                    {
                        // A lookup failure is reported at Fatal severity. If the processor
                        // returns, control falls through to the plain description.
                        ExceptionProcessor.ProcessException("Unable to find name string with StringId = " + nameStringKey, e, ExceptionSeverity.Fatal);
                    }
                }
                return name;
            }
        }

        /// <summary>
        /// Get the device address for the codeset
        /// </summary>
        public int Address
        {
            get
            {
                return address;
            }
        }

        /// <summary>
        /// Get the command
        /// </summary>
        public int Command
        {
            get
            {
                return command;
            }
        }

        /// <summary>
        /// Get the Hex Code for the IR code
        /// </summary>
        public float HexCode
        {
            get
            {
                return hexCode;
            }
        }

        /// <summary>
        /// Returns the Pronto string for the IRCode
        /// </summary>
        public string ProntoString
        {
            get
            {
                return prontoString;
            }
        }

        #endregion

        /// <summary>
        /// Create a new IRCodeInfo object from database reader data. If the object exists
        /// in the cache, then use the cached object
        /// </summary>
        /// <param name="reader">The data reader with the variable data</param>
        /// <returns>An IRCodeInfo object representing the data.</returns>
        internal static IRCodeInfo CreateNew(IBelridorDataReader reader)
        {
            // The cache is keyed by object type and the IRCodeInfoID column of the current row. A
            // row is therefore parsed only the first time its id is seen, and later calls return
            // the existing instance without reading the other columns.
            IRCodeInfo icon = (IRCodeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(
                    ModelInfoObjectType.IRCodeInfo,
                    reader.GetNotNullUInt32("IRCodeInfoID"));

            if (icon == null)
            {
                icon = new IRCodeInfo();
                icon.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(icon);
            }

            return icon;
        }

        /// <summary>
        /// Fetch an IRCodeInfo object from the database by id.
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>The IRCodeInfo object. </returns>
        public static IRCodeInfo Fetch(uint id)
        {
            IRCodeInfo codeInfo = (IRCodeInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.IRCodeInfo, id);
            if (codeInfo == null)
            {
                codeInfo = new IRCodeInfo();
                codeInfo.DBFetch(id);
                // When no row matched, InitializeFromDatabase never ran. An object without a valid
                // id is dropped rather than cached, so the caller gets null and a later call for
                // the same id queries again.
                if (!codeInfo.HasValidId)
                {
                    codeInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(codeInfo);
                }
            }
            return codeInfo;
        }


        /// <summary>
        /// Fetch an IRCodeInfo object from the database by its unique id.
        /// </summary>
        /// <param name="id">The unique id</param>
        protected void DBFetch(uint id)
        {

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_IRCodeInfo", true))
            {
                provider.Add("@IRCodeInfoID", id);
                // Only the first row is used. It is read inside the using block, so the provider
                // is still open while the columns are copied.
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Override the method to initialize the object
        /// </summary>
        /// <param name="reader">the reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("IRCodeInfoID");
            // The description is trimmed and kept as the fallback name, even when a string key is
            // also read.
            this.name = reader.GetNotNullString("Description").Trim();
            // use name from string id first
            if (reader.GetInt32("NameStringID") != null)
            {
                nameStringKey = reader.GetNotNullI18NStringKey("NameStringKey", "NameStringID");
            }
            this.address = reader.GetNotNullInt32("Address");
            this.command = reader.GetNotNullInt32("Command");
            // HexCode is read as a nullable float and unwrapped with Value, so this column must
            // not be null for the row.
            this.hexCode = reader.GetFloat("HexCode").Value;
            this.prontoString = reader.GetNotNullString("ProntoString");
        }

        #region Instance Variables

        /// <summary>
        /// Stays null unless the row had a NameStringID; Name tests it to choose between localized
        /// and plain text.
        /// </summary>
        private I18NStringKey nameStringKey;
        private string name;
        private int address;
        private int command;
        private float hexCode;
        private string prontoString;

        #endregion //Instance Variables

    }
}
