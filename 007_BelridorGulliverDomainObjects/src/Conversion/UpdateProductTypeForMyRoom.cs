/*
 * When a project saved as a Quantum product is opened by a build configured as MyRoom, runs the
 * UpdateProductTypeToMyRoom.sql resource script. It then calls upd_Version with the current
 * software's DB and GUI versions, the configured product type and operation type 1. It follows the
 * same steps as UpdateProductTypeAfterConversion but replaces no devices.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
	/// <summary>
	/// Database Version is forced upgraded except in cases where Product Type changes as well
	/// In such project the original version has to be key.
	/// Eg: .lidf converted to MyRoom we need to up Product Type GUI and DB both from .lidf to MyRoom.
	/// </summary>
    internal class UpdateProductTypeForMyRoom
    {
		// The Quantum/StandAlone product management is maintained across some 3 places AND it uses switch statements without default conditions
		// Therefore any change of a ProductType enum value from one category to another (Quantum->StandAlone, or LiDF->Quantum) will lead
		// to a product crash without a big number of specific handling/changes in several places
		// At this moment QS traverses towards reduction of product types (merging two into one) only and therefore we need the below conversion
		// But if at any time QS product devision splits or changes - the below will have to be modified
		private const string SQLSERVER_SCRIPT_PATH = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.PostConversionScripts.";
		/// <summary>
		/// File name appended to SQLSERVER_SCRIPT_PATH to form the resource name.
		/// </summary>
		private const string UpdateProductType = "UpdateProductTypeToMyRoom.sql";
		private const byte ForcedUpdateOperationType = 1;
		public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
		{
			// Only an exact MyRoom configuration qualifies, and the stored product type must be
			// Quantum.
			if (dbProductType.IsQuantumProduct() && GulliverConfiguration.Instance.ProductType == ProductType.BelridorMyRoom)
			{
				// The script's connection is disposed before the version update opens its own
				// provider.
				using (dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
				{
					ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, SQLSERVER_SCRIPT_PATH + UpdateProductType);
				}

				// The project is stamped with the running software's DB and GUI versions and the
				// configured product type as an int.
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("upd_Version"))
				{
					provider.Add("@DBMajorVersion", DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.MajorVersion);
					provider.Add("@DBMinorVersion", DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.MinorVersion);
					provider.Add("@DBReleaseVersion", DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.ReleaseVersion);
					provider.Add("@GUIMajorVersion", DatabaseVersionManager.CurrentSoftwareVersion.GUIVersion.MajorVersion);
					provider.Add("@GUIMinorVersion", DatabaseVersionManager.CurrentSoftwareVersion.GUIVersion.MinorVersion);
					provider.Add("@GUIReleaseVersion", DatabaseVersionManager.CurrentSoftwareVersion.GUIVersion.ReleaseVersion);
					provider.Add("@ProductType", (int)GulliverConfiguration.Instance.ProductType);
					provider.Add("@VersionOperationType", ForcedUpdateOperationType);
					provider.ExecuteNonQuery();
				}
			}
		}
	}
}
