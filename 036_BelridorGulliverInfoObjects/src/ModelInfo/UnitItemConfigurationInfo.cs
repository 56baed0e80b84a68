/*
 * Holds one unit item configuration row: the owning model id and a string-to-string settings map
 * parsed from the row's JSON text.
 */
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class UnitItemConfigurationInfo
    {

        #region Properties

        private uint modelInfoID;

        private Dictionary<string,string> configuration;

        public ModelInfo ModelInfo
        {
            get
            {
                // Nothing is cached, so each read asks the controller again for the model with
                // this id.
                return InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(modelInfoID);
            }
        }

        private UnitItemConfigurationInfo()
        {
        }

        #endregion

        #region Methods

        internal static UnitItemConfigurationInfo Create(IBelridorDataReader reader)
        {
            var info = new UnitItemConfigurationInfo();
            info.InitializeFromDatabase(reader);
            return info;
        }

        private void InitializeFromDatabase(IBelridorDataReader reader)
        {
            modelInfoID = reader.GetNotNullUInt32("ModelInfoId");
            // A stored JSON null produces a null dictionary, which GetConfiguration then returns.
            configuration = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.GetString("Configuration"));
        }

        public Dictionary<string, string> GetConfiguration()
        {
            // Returns the stored dictionary itself, so edits by a caller are shared.
            return configuration;
        }

        #endregion
    }
}
