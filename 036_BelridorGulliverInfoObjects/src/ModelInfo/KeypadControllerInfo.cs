/*
 * Represents a keypad controller model, with its component number and the button action types it
 * supports, tied to a model-info record. Fetch returns the cached instance for an id, or runs
 * sel_KeypadControllerInfo and reads only the first row. The result is cached only when that left
 * a valid id. ComponentType is fixed, so every instance reports KeypadController.
 */
#region Using Statements
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// A Keypad Controller ModelInfo
    /// </summary>
    public class KeypadControllerInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Construct a Keypad Controller ModelInfo object
        /// </summary>
        private KeypadControllerInfo()
            : base(ModelInfoObjectType.KeypadControllerInfo)
        {
        }

        #region Properties

        /// <summary>
        /// Copied from the ComponentNumber column at load; there is no setter.
        /// </summary>
        public uint ComponentNumber
        {
            get
            {
                return componentNumber;
            }
        }

        /// <summary>
        /// None when the row's ButtonActionTypes column was null; otherwise the stored number cast
        /// to the enum.
        /// </summary>
        public ButtonActionTypes SupportedButtonActionTypes
        {
            get
            {
                return supportedButtonActionTypes;
            }
        }

        public override ComponentType ComponentType
        {
            get { return ComponentType.KeypadController; }
        }
        #endregion

        /// <summary>
        /// Create a Keypad Controller ModelInfo object by its unique id.
        /// </summary>
        /// <param name="id">The unique id of the object to fetch</param>
        /// <returns>Kepad Controller modelInfo object</returns>
        public static KeypadControllerInfo Fetch(uint id)
        {
            KeypadControllerInfo keypadcontrollerInfo = (KeypadControllerInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.KeypadControllerInfo, id);

            if (keypadcontrollerInfo == null)
            {
                keypadcontrollerInfo = new KeypadControllerInfo();
                keypadcontrollerInfo.DBFetch(id);
                // An id with no row is dropped and returns null without being cached, so each
                // later call for it queries again.
                if (!keypadcontrollerInfo.HasValidId)
                {
                    keypadcontrollerInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(keypadcontrollerInfo);
                }
            }

            return keypadcontrollerInfo;
        }

        /// <summary>
        /// Fetch the Keypad Controller Info from the database by its unique id.
        /// </summary>
        /// <param name="id">The Unique id of the object to fetch</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_KeypadControllerInfo", true))
            {
                provider.Add("@KeypadControllerInfoId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initialize the object from the data reader.
        /// </summary>
        /// <param name="reader">The reader containing data to initialize the object with</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("KeypadControllerInfoID");
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            
            // The column is first checked as nullable so that a null maps to None. Only a present
            // value goes through GetNotNullUInt32 and the enum cast.
            if (reader.GetUInt32("ButtonActionTypes") == null)
            {
                supportedButtonActionTypes = ButtonActionTypes.None;
            }
            else
            {
                supportedButtonActionTypes = (ButtonActionTypes)reader.GetNotNullUInt32("ButtonActionTypes");
            }
            this.componentNumber = reader.GetNotNullUInt32("ComponentNumber");            
        }

        #region Instance Variables

        /// <summary>
        /// Backing fields set only by InitializeFromDatabase, so they keep their defaults on an
        /// object whose fetch found no row.
        /// </summary>
        private uint componentNumber;
        private ButtonActionTypes supportedButtonActionTypes;
        #endregion //Instance Variables


    }
}
