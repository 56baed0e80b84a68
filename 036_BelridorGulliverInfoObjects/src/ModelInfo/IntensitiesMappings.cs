/*
 * Loads a table that maps each intensity contrast byte to a minimum status intensity and a
 * backlight intensity offset. IntensityContrastManagaer derives from Singleton and has a private
 * constructor. The IntensityContrastMap getter creates the dictionary on first access and fills it
 * from Sel_IntensityContrastMap, and later accesses return the same dictionary.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public struct IntensityParameters
    {       
        public UInt16 MinStatusIntensityWithDbm;
        public UInt16 BacklightIntensityOffsetWithDBM;       

        public IntensityParameters( UInt16 minStatusIntensityWithDbm, UInt16 backlightIntensityOffsetWithDBM )
        {
            MinStatusIntensityWithDbm = minStatusIntensityWithDbm;
            BacklightIntensityOffsetWithDBM = backlightIntensityOffsetWithDBM;           
        }
    }

    public class IntensityContrastManagaer : Singleton<IntensityContrastManagaer>
    {
        private Dictionary<byte, IntensityParameters> intensityContrastMap;

        public Dictionary<byte, IntensityParameters> IntensityContrastMap
        {

            get
            {
                // The field is assigned before filling. If the query fails part way, the field
                // is cleared again so a later access reloads.
                if (intensityContrastMap == null)
                {
                    intensityContrastMap = new Dictionary<byte, IntensityParameters>();
                    try
                    {
                        PopulateIntensityContrastMap();
                    }
                    catch
                    {
                        intensityContrastMap = null;
                        throw;
                    }
                }

                return intensityContrastMap;
            }
        }

        private IntensityContrastManagaer()
        {
        }

        private void PopulateIntensityContrastMap()
        {
            using (IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider("Sel_IntensityContrastMap", true))
            {
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                while (reader.Read())
                {
                    byte intensityContrast = reader.GetByte("IntensityContrast");
                    ushort minStatusIntensityWithDbm = reader.GetNotNullUInt16("MinStatusIntensityWithDbm");
                    ushort backlightIntensityOffsetWithDBM = reader.GetNotNullUInt16("BacklightIntensityOffsetWithDBM");                    

                    // Dictionary.Add throws ArgumentException if two rows share an
                    // IntensityContrast value.
                    intensityContrastMap.Add(intensityContrast, new IntensityParameters(minStatusIntensityWithDbm, backlightIntensityOffsetWithDBM));
                }
            }
        }
    }
}
