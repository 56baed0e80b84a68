/*
 * Holds one row of a CMYK color table: a color name, a row number and four byte channels, with
 * red, green and blue worked out from them on each read. Loading goes through FetchInternal.
 * Deleted IDs give null and cached objects are reused. Otherwise a new instance reads itself from
 * a supplied reader or from its own stored-procedure query, then adds itself to the cache.
 * Property setters hand values to SetProperty, while SetPropertyInternal prevalidates each change,
 * assigns only values that differ and marks the object dirty. WriteProperties exports the row,
 * including a component number looked up by RowNumber in the owning device's model info.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A row's parent is a CyanMagentaYellowKeyColorTable, and that table's parent is cast to
    /// DomainDeviceBase here, so rows must sit under a table owned by a device.
    /// </summary>
    public class CyanMagentaYellowKeyColorTableRow : ProjectDomainObjectBase
    {
        #region classStaticConstructor

        /// <summary>
        /// This static constructor is call the first time the class is accessed.  Use it
        /// for any one time object setup.
        /// </summary>
        static CyanMagentaYellowKeyColorTableRow()
        {
            // Runs once per type: the pattern limits ColorName to 0 to 50 characters of any kind,
            // so an empty name passes and a 51-character name fails with the given error key.
            StringValidationRules.Create(typeof(CyanMagentaYellowKeyColorTableRow), "ColorName", I18NStringKey.DomainObject_Error_56302, "^.{0,50}$");
        }

        #endregion //classStaticConstructor

        #region fields

        string colorName;
        /// <summary>
        /// Used as a zero-based index into the device model's color-table rows; a value outside
        /// that range gives component number 0.
        /// </summary>
        int rowNumber;
        byte cyanValue;
        byte magentaValue;
        byte yellowValue;
        byte keyValue;

        const String CyanMagentaYellowKeyColorTableRowName = "CyanMagentaYellowKeyColorTableRow";

        #endregion //fields

        #region constructors

        /// <summary>
        /// Used only by FetchInternal; every field keeps its default until InitializeFromDatabase
        /// or DBFetch fills it.
        /// </summary>
        private CyanMagentaYellowKeyColorTableRow()
        {
            ObjectType = ObjectType.CyanMagentaYellowKeyColorTableRow;
        }

        /// <summary>
        /// Used by Create for rows made in the designer; colorName starts empty rather than null,
        /// and the channels and row number start at 0.
        /// </summary>
        private CyanMagentaYellowKeyColorTableRow(String name, CyanMagentaYellowKeyColorTable belridorParent)
            : base(ObjectType.CyanMagentaYellowKeyColorTableRow, name, belridorParent)
        {
            colorName = String.Empty;
        }

        #endregion //constructors

        #region properties

        public String ColorName
        {
            get { return colorName; }
            // The string passed to SetProperty must match a case label in SetPropertyInternal, or
            // the change falls through to the base class.
            set { SetProperty( "ColorName", value ); }
        }

        public int RowNumber
        {
            get { return rowNumber; }
            set { SetProperty( "RowNumber", value ); }
        }

        public byte CyanValue
        {
            get { return cyanValue; }
            set { SetProperty( "CyanValue", value ); }
        }

        public byte MagentaValue
        {
            get { return magentaValue; }
            set { SetProperty( "MagentaValue", value ); }
        }

        public byte YellowValue
        {
            get { return yellowValue; }
            set { SetProperty( "YellowValue", value ); }
        }

        public byte KeyValue
        {
            get { return keyValue; }
            set { SetProperty( "KeyValue", value ); }
        }

        /// <summary>
        /// Never stored: computed from cyan and key on every read, and written out only by
        /// WriteProperties.
        /// </summary>
        public byte RedValue
        {
            get { return DomainUtilityFunctions.GetRedFromCK( CyanValue, KeyValue ); }
        }

        public byte GreenValue
        {
            get { return DomainUtilityFunctions.GetGreenFromMK( MagentaValue, KeyValue ); }
        }

        public byte BlueValue
        {
            get { return DomainUtilityFunctions.GetBlueFromYK( YellowValue, KeyValue ); }
        }

        /// <summary>
        /// Walks two levels up, row to table to device; a grandparent that is not a
        /// DomainDeviceBase throws InvalidCastException.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get {
                return (DomainDeviceBase)BelridorParent.BelridorParent; }
        }



        #endregion //properties

        #region methods

        /// <summary>
        /// Gives the same value as GetComponentNumber; WriteProperties writes both.
        /// </summary>
        public UInt16 CalculateComponentNumberInCommunicationsMaster()
        {
            return GetComponentNumber();
        }

        /// <summary>
        /// The steps run in a set order: a pending delete wins over the cache, and the cache wins
        /// over the database. When a reader is given, it must already be on the row for this id.
        /// </summary>
        static CyanMagentaYellowKeyColorTableRow FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.CyanMagentaYellowKeyColorTableRow, id))
            {
                return null;
            }

            //See if the object is already in memory
            CyanMagentaYellowKeyColorTableRow modelObject = (Cache.GetCache().Get(ObjectType.CyanMagentaYellowKeyColorTableRow, id)) as CyanMagentaYellowKeyColorTableRow;

            if (modelObject == null)
            {
                modelObject = new CyanMagentaYellowKeyColorTableRow();

                if (reader == null)
                {
                    // If the query finds no row, the new object stays uninitialized and is not
                    // cached, but it is still passed on.
                    modelObject.DBFetch(id);
                }
                else
                {
                    modelObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(modelObject);
        }

        internal static CyanMagentaYellowKeyColorTableRow Create(String name, CyanMagentaYellowKeyColorTable belridorParent)
        {
            return new CyanMagentaYellowKeyColorTableRow(name, belridorParent);
        }

        /// <summary>
        /// For bulk loaders: the ID comes from the reader's current row, so Read() must already
        /// have returned true.
        /// </summary>
        internal static CyanMagentaYellowKeyColorTableRow CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetCyanMagentaYellowKeyColorTableRowIdFromReader(reader), reader);
        }

        public static CyanMagentaYellowKeyColorTableRow Fetch( UInt32 id )
        {
            return FetchInternal(id, null);
        }

        public static UInt32 GetCyanMagentaYellowKeyColorTableRowIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value, so a null ID column makes .Value throw
            // InvalidOperationException.
            return reader.GetUInt32("CmykColorTableRowID").Value;
        }

        /// <summary>
        /// Only the first row of the result is used; an empty result leaves every field at its
        /// default.
        /// </summary>
        protected void DBFetch(UInt32 id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_CmykColorTableRow"))
            {
                dbProvider.Add("@InpCmykColorTableRowID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Fields are assigned directly, not through the property setters, so loading skips
        /// validation and dirty marking, and SuppressEvent keeps change events quiet until the load
        /// is done.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            //Get the values
            id = GetCyanMagentaYellowKeyColorTableRowIdFromReader(reader);
            UInt32 whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // Called after the template IDs are read, with the where-used ID taken from the same
            // row.
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            colorName = reader.GetString("ColorName");
            rowNumber = reader.GetNotNullInt32("RowNumber");
            cyanValue = reader.GetByte("CyanValue");
            magentaValue = reader.GetByte("MagentaValue");
            yellowValue = reader.GetByte("YellowValue");
            keyValue = reader.GetByte("KeyValue");

            //Set Parent

            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentCmykColorTableID"), CyanMagentaYellowKeyColorTable.Fetch));

            // Marks the object as loaded rather than new, then caches it so later Fetch calls for
            // this ID reuse this instance.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Copies through the public setters, so each value on the target goes through
        /// prevalidation and change events; a target of any other type throws InvalidCastException.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            CyanMagentaYellowKeyColorTableRow cmykTableRow = (CyanMagentaYellowKeyColorTableRow)target;
            cmykTableRow.ColorName = this.ColorName;
            cmykTableRow.RowNumber = this.RowNumber;
            cmykTableRow.CyanValue = this.CyanValue;
            cmykTableRow.MagentaValue = this.MagentaValue;
            cmykTableRow.YellowValue = this.YellowValue;
            cmykTableRow.KeyValue = this.KeyValue;
        }

        #region ModelObject Overrides

        /// <summary>
        /// Each case records the old value, and it assigns and raises a change only when the value
        /// differs, so setting an equal value leaves the object clean. Names not listed go to the
        /// base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object propertyOldValue;
            switch (propertyName)
            {
                case "ColorName":
                    propertyOldValue = ColorName;
                    // Strings compare by value; a value that is not a string throws
                    // InvalidCastException on the cast.
                    if (colorName != (String) propertyValue)
                    {
                        colorName = (String)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ColorName");
                    }
                    break;
                case "RowNumber":
                    propertyOldValue = RowNumber;
                    // A direct unbox: a boxed long or short throws InvalidCastException even if it
                    // would fit in an int.
                    if (rowNumber != (int)propertyValue)
                    {
                        rowNumber = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("RowNumber");
                    }
                    break;
                case "CyanValue":
                    propertyOldValue = CyanValue;
                    // Convert.ToByte accepts any numeric type: an int 128 stores 128, while 300 or
                    // -1 throws OverflowException before any field changes.
                    if (cyanValue != Convert.ToByte(propertyValue))
                    {
                        cyanValue = Convert.ToByte(propertyValue);
                        RaisePropertyChangeAndMarkDirty("CyanValue");
                    }
                    break;

                case "MagentaValue":
                    propertyOldValue = MagentaValue;
                    if (magentaValue != Convert.ToByte(propertyValue))
                    {
                        magentaValue = Convert.ToByte(propertyValue);
                        RaisePropertyChangeAndMarkDirty("MagentaValue");
                    }
                    break;

                case "YellowValue":
                    propertyOldValue = YellowValue;
                    if (yellowValue != Convert.ToByte(propertyValue))
                    {
                        yellowValue = Convert.ToByte(propertyValue);
                        RaisePropertyChangeAndMarkDirty("YellowValue");
                    }
                    break;

                case "KeyValue":
                    propertyOldValue = KeyValue;
                    if (keyValue != Convert.ToByte(propertyValue))
                    {
                        keyValue = Convert.ToByte(propertyValue);
                        RaisePropertyChangeAndMarkDirty("KeyValue");
                    }
                    break;

                default:
                    propertyOldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return propertyOldValue;
        }


        /// <summary>
        /// Decides, by configured product type, between mapping this row's Id directly and the base
        /// compile.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //For RA3 projects the object is mapped directly, otherwise the base compile is used
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The Id is always written; a deleted row writes nothing more.
            writer.Write("Id", (Id));
            if (IsDeleted)
                return;

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Must run before the template IDs below are written, so they reflect the parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            writer.Write("ObjectType", (UInt16)ObjectType);
            // Needs a loaded parent; a null BelridorParent throws NullReferenceException.
            writer.Write("ParentCyanMagentaYellowKeyColorTableID", BelridorParent.Id);
            writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
            // The design revision is always written as 1.
            UInt16 designRev = 1;
            writer.Write("DesignRevision", designRev);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);                         
            
            writer.Write("Name", Name);

            //Write number andd CommunicationsMaster        
            writer.Write("ComponentNumber", GetComponentNumber());
            writer.Write("ComponentNumberInCommunicationsMaster", CalculateComponentNumberInCommunicationsMaster());
            // Needs the table's parent to be a device, or the cast throws.
            writer.Write("CommunicationsMasterDeviceID", CommunicationsMasterDevice.Id);

            //Write remaining values
            writer.Write("ColorName", ColorName);
            writer.Write("RowNumber", RowNumber);
            writer.Write("CyanValue", CyanValue);
            writer.Write("MagentaValue", MagentaValue);
            writer.Write("YellowValue", YellowValue);
            // The RGB values are derived from the CMYK bytes at write time, so they always match
            // the stored channels.
            writer.Write("RedValue", RedValue);
            writer.Write("GreenValue", GreenValue);
            writer.Write("BlueValue", BlueValue);
            // The key channel goes out under CMYK_KeyValue, not KeyValue.
            writer.Write("CMYK_KeyValue", KeyValue);
        }

        /// <summary>
        /// A row has no child objects, so deleting it has nothing to cascade.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        #endregion //ModelObject Overrides

        /// <summary>
        /// Reads every row of every result set. For example, two result sets of 3 and 2 rows give
        /// five fetches, and rows already cached are reused rather than rebuilt.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader, ObjectType objectType)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_Error_722, "reader");

            while (true)
            {
                while (reader.Read())
                {
                    CyanMagentaYellowKeyColorTableRow.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

                // The outer loop ends only when the reader has no further result set.
                if (!reader.NextResult())
                    break;
            } //end while true
        }

        /// <summary>
        /// Four separate setter calls, so each can raise its own change. The key value comes from
        /// GetKeyColor and does not depend on the inputs.
        /// </summary>
        public void SetFromRedGreenBlue(byte redValue, byte greenValue, byte blueValue)
        {
            CyanValue = DomainUtilityFunctions.GetCyanFromRed(redValue);
            MagentaValue = DomainUtilityFunctions.GetMagentaFromGreen(greenValue);
            YellowValue = DomainUtilityFunctions.GetYellowFromBlue(blueValue);
            KeyValue = DomainUtilityFunctions.GetKeyColor();
        }
        public UInt16 GetComponentNumber()
        {
            // RowNumber picks the model-info row. For example, with 3 model rows, RowNumber 1
            // returns Rows[1].ComponentNumber, while RowNumber 3 or -1 returns 0.
            int colorModelIndex = (int)this.RowNumber;
            CyanMagentaYellowKeyColorTableInfo colorTableModelInfo = ((DomainDeviceBase)BelridorParent.BelridorParent).ModelInfo.CyanMagentaYellowKeyColorTableInfo;
            if (colorModelIndex < 0 || (colorModelIndex >= colorTableModelInfo.Rows.Count))
                return 0;
            return colorTableModelInfo.Rows[(colorModelIndex)].ComponentNumber;
        }
        #endregion //methods
    }
}
