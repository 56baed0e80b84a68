/*
 * Provides a process-wide list of backlight, status and text intensity triples read from
 * Sel_BacklightStatusAndTextIntensitiesMapping. The static property loads the list on first access
 * and returns the same List instance afterwards, so every caller shares it and any change made
 * through it is seen by all.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public struct IntensityMapping
    {
        public byte BacklightIntensity { get; private set; }
        public byte StatusIntensity { get; private set; }
        public byte TextIntensity { get; private set; }
        
        
        /// <summary>
        /// Chaining to this() zero-initializes the struct before the three properties are set.
        /// </summary>
        public IntensityMapping(byte backlightIntensity, byte statusIntensity, byte textIntensity) 
            : this()
        {
            this.BacklightIntensity = backlightIntensity;
            this.StatusIntensity = statusIntensity;
            this.TextIntensity = textIntensity;
        }
    }

    public class IntensityMappingInfo
    {
        private static List<IntensityMapping> backlightStatusAndTextIntensitiesMapping;

        public static List<IntensityMapping> BacklightStatusAndTextIntensitiesMapping
        {
            get
            {
                // Rows are appended in reader order and duplicates are kept. An empty result
                // leaves an empty list that is never reloaded, because the field is already
                // non-null.
                if (backlightStatusAndTextIntensitiesMapping == null)
                {
                    List<IntensityMapping> mapping = new List<IntensityMapping>();
                    using (IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider("Sel_BacklightStatusAndTextIntensitiesMapping", true))
                    {
                        IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                        while (reader.Read())
                        {
                            byte backlightIntensity = reader.GetByte("BacklightIntensity");
                            byte statusIntensity = reader.GetByte("StatusIntensity");
                            byte textIntensity = reader.GetByte("TextIntensity");
                            mapping.Add(new IntensityMapping(backlightIntensity, statusIntensity, textIntensity));
                        }
                    }
                    backlightStatusAndTextIntensitiesMapping = mapping;
                }

                return backlightStatusAndTextIntensitiesMapping;
            }
        }

    }
}
