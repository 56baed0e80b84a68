/*
 * Project-file converter that runs every registered step through the shared database conversion
 * path and records version stamps through the upd_Version procedure. It also lists the domain
 * fix-up routines to run after a conversion. Each version write opens its own project provider,
 * which is disposed when the write finishes. IsProductTypeColumnExists reports whether the
 * sel_Version result carries a ProductType column.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    internal abstract class ProjectDatabaseConverterBase : DatabaseConverterBase
    {
        /// <summary>
        /// Sealed, so every project converter goes through ConvertDatabase and the common algorithm
        /// with this converter's conversion information.
        /// </summary>
        public sealed override void RunConversion(DatabaseVersion fromVersion, DatabaseVersion toVersion)
        {
            this.ConvertDatabase(fromVersion, toVersion);
        }

        internal override void WriteVersion(ApplicationVersion applicationVersion, VersionOperationTypes operataionType)
        {
            using (var provider = DataAccessManager.NewProjectProvider("upd_Version"))
            {

                // Writes both the database and GUI version parts, unlike the base class's
                // WriteDatabaseVersion, which writes only the database numbers.
                provider.Add("@DBMajorVersion", applicationVersion.DBVersion.MajorVersion);
                provider.Add("@DBMinorVersion", applicationVersion.DBVersion.MinorVersion);
                provider.Add("@DBReleaseVersion", applicationVersion.DBVersion.ReleaseVersion);
                provider.Add("@GUIMajorVersion", applicationVersion.GUIVersion.MajorVersion);
                provider.Add("@GUIMinorVersion", applicationVersion.GUIVersion.MinorVersion);
                provider.Add("@GUIReleaseVersion", applicationVersion.GUIVersion.ReleaseVersion);
                // The product type is passed as a nullable int and the operation type as a byte.
                provider.Add("@ProductType", (int?)applicationVersion.VersionProductType);
                provider.Add("@VersionOperationType", (byte)operataionType);

                provider.ExecuteNonQuery();
            }
            
        }
        public override void WriteVersion(ApplicationVersion applicationVersion)
        {
            // The single-argument form always records the write as a Conversion operation.
            this.WriteVersion(applicationVersion, VersionOperationTypes.Conversion);
        }

        protected override void PopulatePostCallbacks()
        {
            // Each entry names an assembly file, a class and its Convert method.
            // RunPostConversionCallbacks calls them with the application id, the product type and
            // the conversion information.
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.ConvertOldQuantumHierarchy", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.UpdateProductTypeAfterConversion", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.UpdateProductTypeForMyRoom", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.AddInterfaceToSwitchLegs", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.UpdateObjectActivationState", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.CorrectPowerInterfacesForAssignedLoads", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.RemoveEcoDaliFromStandAloneLink", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.RemoveDaylightingForMaxSensorLinkAssociations", "Convert");
            AddPostConversionCallback("Belridor.Gulliver.DomainObjects.dll", "Belridor.Gulliver.DomainObjects.Conversion.UnassignGrafikTSliderFromLink", "Convert");

        }

        internal bool IsProductTypeColumnExists
        {
            get
            {
                var result = false;

                using (var provider = DataAccessManager.NewProjectProvider("sel_Version"))
                {
                    var reader = provider.ExecuteReader();
                    // Only the first row is inspected; if sel_Version returns no rows, the result
                    // stays false even when the column exists.
                    if (reader.Read())
                    {
                        result = reader.ColumnExists("ProductType");                        
                    }                    
                }

                return result;
                
            }

        }

    }
}
