/*
 * Builds the file extensions and Windows Forms dialog filter strings for project files. Save
 * filters use the configured save extension. Open filters join the open extensions of the
 * configured product, or, for a master product, those of every authorised product type. They add
 * the place-package extension when MyRoom is among the authorised types. The class also maps
 * product types to save extensions and recognises place packages by their extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Extensions methods for reading the file extensions from the config file.
    /// </summary>
    public static class ProjectDatabaseFileExtension
    {
        /// <summary>
        /// Place file extension
        /// </summary>
        public const string PlacePackageExtension = ".pl";

        /// <summary>
        /// Gets the save file extension from core config based on the data storage type
        /// </summary>
        /// <param name="storageType">The type of data Filled in the project file.</param>
        /// <returns>The extension key of the file.</returns>
        public static string GetFileExtensionForStorageType(this DataStorageType storageType)
        {
            return GulliverConfiguration.Instance.SaveFileExtension;
        }

        /// <summary>
        /// Gets the default extension to show in the Dialog based on the data facilty type
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultExtension()
        {
            return GetFileExtensionForStorageType(GulliverConfiguration.Instance.ProjectDatabaseStorageType);
        }

        /// <summary>
        /// Populates the save file extension.
        /// </summary>
        /// <param name="dialogMessage">Localized dialog message.</param>
        /// <returns></returns>
        public static string GetFilterForSaveDialog(string dialogMessage)
        {
            return GetFilterForSaveDialog(dialogMessage, GulliverConfiguration.Instance.SaveFileExtension);
        }

        /// <summary>
        /// Populates the save file extension.
        /// </summary>
        /// <param name="dialogMessage">Localized dialog message.</param>
        /// <param name="saveExtension"></param>
        public static string GetFilterForSaveDialog(string dialogMessage, string saveExtension)
        {
            // The filter is the label with the pattern shown, then '|', then the pattern used. For
            // example, ("Project", ".q") gives "Project (*.q)|*.q". The extension must include its
            // dot.
            return string.Format(I18NManager.CurrentCulture, "{0} (*{1})|*{1}", dialogMessage, saveExtension);
        }

        /// <summary>
        /// Gets all the Open FileExtension defined in the CoreConfig File
        /// </summary>
        /// <param name="dialogMessage">Localized dialog message.</param>
        /// <param name="authorisedProductTypes">Authorised product types</param>
        public static string GetFilterForOpenDialog(string dialogMessage, IList<ProductType> authorisedProductTypes)
        {
            var extensions = GetExtensionsToOpenFromConfigFile(authorisedProductTypes);
            // The joined patterns appear twice, once in the label and once as the filter. For
            // example, "*.q;*.pl" gives "Msg (*.q;*.pl)|*.q;*.pl". With no extensions the result
            // is "Msg ()|".
            return string.Format(I18NManager.CurrentCulture, "{0} ({1})|{1}", dialogMessage, extensions);
        }

        /// <summary>
        /// Gets all the Open FileExtension defined in the CoreConfig File
        /// </summary>
        /// <param name="authorisedProductTypes">Authorised product types</param>
        private static string GetExtensionsToOpenFromConfigFile(IList<ProductType> authorisedProductTypes)
        {
            string extensions = string.Empty;
            foreach (string authorisedProductTypeExtension in GetExtensionsForProductType(authorisedProductTypes))
            {
                // Each extension becomes "*ext;", so [".q", ".hw"] builds "*.q;*.hw;".
                extensions = extensions + "*" + authorisedProductTypeExtension + ";";
            }

            // The place extension comes after the product extensions. For a list containing
            // MyRoom, "*.pl;" is appended.
            string placeExtension = GetPlaceExtension(authorisedProductTypes);

            if (!string.IsNullOrWhiteSpace(placeExtension))
            {
                extensions = extensions + "*" + placeExtension + ";";
            }

            if (extensions != string.Empty)
            {
                // Removes the trailing ';', so "*.q;*.hw;*.pl;" becomes "*.q;*.hw;*.pl". An empty
                // string is skipped, because LastIndexOf would return -1 and Remove would throw.
                extensions = extensions.Remove(extensions.LastIndexOf(';'));
            }

            return extensions;
        }

        /// <summary>
        /// Returns open file extensions of all product types in the given list.
        /// </summary>
        /// <param name="authorisedProductTypes">List of product types whose open file extensions should be returned.</param>
        /// <returns>List of open file extensions of given list of product types.</returns>
        private static IEnumerable<string> GetExtensionsForProductType(IList<ProductType> authorisedProductTypes)
        {
            // authorisedProductTypes is read only for a master product. Otherwise the configured
            // OpenFileExtensions are returned as they are.
            if (GulliverConfiguration.Instance.ProductType == ProductType.MasterProduct)
            {
                // For a master product, typically Studio case, the returned list will include the open
                // file extensions of the product types part of studio but not master product's extensions.
                List<string> extensionsFromAllProductTypes = new List<string>();
                foreach (ProductType authorisedProduct in authorisedProductTypes)
                {
                    extensionsFromAllProductTypes.AddRange(GulliverConfiguration.Instance.GetOpenFileExtensions(authorisedProduct));
                }

                // Distinct removes extensions shared by several product types, so each pattern
                // appears only once in the filter.
                return extensionsFromAllProductTypes.Distinct();
            }
            else
            {
                // For a non-master project, typically ReDesign case, the returned list is the open
                // file extensions of that product type, as the input authorisedProductTypes includes
                // the product type of the current project.
                return GulliverConfiguration.Instance.OpenFileExtensions;
            }
        }

        /// <summary>
        /// Get the save file extension based on the product type.
        /// </summary>
        /// <param name="productType">Product type.</param>
        public static string GetSaveFileExtension(ProductType productType)
        {
            string fileExtension = string.Empty;
            // Product types not listed here, including MasterProduct, get ".lutx".
            switch (productType)
            {
                case ProductType.RadioRA2:
                    fileExtension = ".ra3";
                    break;
                case ProductType.QuantumResi:
                    fileExtension = ".hw";
                    break;
                case ProductType.Quantum:
                    fileExtension = ".q";
                    break;
                case ProductType.StandaloneQS:
                    fileExtension = ".lutd";
                    break;
                case ProductType.MyRoom:
                    fileExtension = ".mrm";
                    break;
                default:
                    fileExtension = ".lutx";
                    break;
            }

            return fileExtension;
        }

        /// <summary>
        /// Check if file is a place file.
        /// </summary>
        /// <param name="filePath">full path of the file.</param>
        /// <returns>If file is a place file or not.</returns>
        public static bool IsPlacePackage(string filePath)
        {
            // The comparison is exact and case-sensitive, so "a.PL" is not a place package. A path
            // with no extension gives an empty string and false.
            return PlacePackageExtension == Path.GetExtension(filePath);
        }

        /// <summary>
        /// Get place extension if any project in whole studio project supports place.(Currently only Myroom)
        /// </summary>
        /// <param name="productTypes">Studio project product types</param>
        /// <returns>Place extension string</returns>
        private static string GetPlaceExtension(IList<ProductType> productTypes)
        {
            var placeExtension = string.Empty;
            // Any MyRoom entry in the list is enough. An empty list gives an empty string, which
            // the caller skips.
            if (productTypes.Any(type => type == ProductType.MyRoom))
            {
                placeExtension = PlacePackageExtension;
            }

            return placeExtension;
        }
    }
}
