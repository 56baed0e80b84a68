/*
 * Maps a physical keypad's appearance name to a dynamic keypad appearance value, with a static
 * dictionary in front of a scalar database query. Names the query answers are cached for the rest
 * of the process. A null query result returns Unknown without caching, so that name is queried
 * again on the next call.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PhysicalKeypadToDynamicKeypadModelAppearanceMap
    {
        /// <summary>
        /// Example: a cached or queried string that is not a defined DynamicKeypadButtonKits name
        /// gives Unknown. IsDefined is case-sensitive while Parse ignores case, so only exact-case
        /// names reach Parse.
        /// </summary>
        public static ModelAppearanceType.DynamicKeypadButtonKits GetDynamicKeypadAppearanceFromPhysicalKeypad(string ModelAppearanceTypeEnum)
        {
            String dynamicKeypadModelAppearanceType = null;
            if (MappingInfo.ContainsKey(ModelAppearanceTypeEnum))
            {
                dynamicKeypadModelAppearanceType = MappingInfo[ModelAppearanceTypeEnum];
            }
            else
            {
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_CompatibleModelAppearance"))
                {
                    dbProvider.Add("@PhysicalKeypadModelAppearance", ModelAppearanceTypeEnum);
                    var value = dbProvider.ExecuteScalar();

                    if (value != null)
                    {
                        dynamicKeypadModelAppearanceType = value.ToString();
                        // The raw string is cached before the enum check, so a name that does not
                        // match the enum is cached too and keeps giving Unknown with no further
                        // query.
                        MappingInfo.Add(ModelAppearanceTypeEnum, dynamicKeypadModelAppearanceType);
                    }
                    else
                    {
                        return ModelAppearanceType.DynamicKeypadButtonKits.Unknown;
                    }
                }
            }
            
            if (Enum.IsDefined(typeof(ModelAppearanceType.DynamicKeypadButtonKits), dynamicKeypadModelAppearanceType))
            {
                return (ModelAppearanceType.DynamicKeypadButtonKits)Enum.Parse(typeof(ModelAppearanceType.DynamicKeypadButtonKits), dynamicKeypadModelAppearanceType, true);
            }
            else
            {
                return ModelAppearanceType.DynamicKeypadButtonKits.Unknown;
            }
        }

        public static void GetPhysicalKeypadAppearanceFromDynamicKeypad()
        { }

        /// <summary>
        /// Static and shared by every call; entries are only ever added, never removed.
        /// </summary>
        static IDictionary<String, String> MappingInfo = new Dictionary<String, String>();
    }
}
