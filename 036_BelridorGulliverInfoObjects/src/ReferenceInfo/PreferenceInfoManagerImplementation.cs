/*
 * Serves the preference definitions tied to the installed product type, loading them from the
 * reference store on first read and keeping them until ClearPreferences drops them. The property
 * getter calls the private loader when the field is null. The loader turns each row into a
 * PreferenceInfo through PreferenceInfo.Fetch with the open reader, which returns the cached
 * instance when one already exists for that id.
 */
#region USING_DIRECTIVES

using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;
/// <summary>Concrete implementation of IPreferenceInfoManager service</summary>
public class PreferenceInfoManagerImplementation : IPreferenceInfoManager
{
    #region PUBLIC_PROPERTIES

    /// <summary>
    /// The Product Specific Preference Infos.
    /// Returns the <see cref="PreferenceInfo"/>objects specific to the product on which this software is installed.
    /// </summary>
    /// <remarks>
    /// The list is loaded on first access and kept until <see cref="ClearPreferences"/> is called.
    /// </remarks>
    /// <value>The product specific preference infos.</value>
    public List<PreferenceInfo> ProductSpecificPreferenceInfos
    {
        get
        {
            // Only null triggers a load, so an empty result is kept as an empty list and is not
            // queried again until cleared.
            if (productSpecificPreferenceInfos == null)
            {
                productSpecificPreferenceInfos = GetAllProductSpecificPreferenceInfos();
            }
            return productSpecificPreferenceInfos;
        }
    }
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Clears the preferences.
    /// </summary>
    public void ClearPreferences()
    {
        if (productSpecificPreferenceInfos != null)
        {
            // The next read of ProductSpecificPreferenceInfos queries the database again.
            productSpecificPreferenceInfos = null;
        }
    }
    #endregion

    #region PRIVATE_MEMBERS

    /// <summary>
    /// Null means not loaded yet or cleared since the last load.
    /// </summary>
    private List<PreferenceInfo> productSpecificPreferenceInfos;

    #endregion

    /// <summary>
    /// Returns a list of Preferences specific to a Product.
    /// </summary>
    /// <returns>A list of Preferences</returns>
    private static List<PreferenceInfo> GetAllProductSpecificPreferenceInfos()
    {
        // Get all of the preferences that are product specific.
        List<PreferenceInfo> listOfProductSpecificPreferences = new List<PreferenceInfo>();
        using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("SEL_AllProdSpecificPrefInfos", true))
        {
            // The configured product type, cast to uint, selects which preferences are returned.
            dataProvider.Add("@InpProductInfoID", (uint)GulliverConfiguration.Instance.ProductType);
            IBelridorDataReader dataReader = dataProvider.ExecuteReader();
            while (dataReader.Read())
            {
                uint preferenceInfoId = dataReader.GetNotNullUInt32("PreferenceInfoID");
                // Passing the reader builds the object from the current row without a second
                // query, and the result is added to the shared cache.
                listOfProductSpecificPreferences.Add(PreferenceInfo.Fetch(preferenceInfoId, dataReader));
            }
        }

        return listOfProductSpecificPreferences;
    }
}
