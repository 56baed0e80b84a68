/*
 * Gives the provider base a reader over the SEL_TBLModelInfoLeapDeviceTypeMap stored query and
 * turns each row it returns into a ModelInfoDBData record.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class ModelInfoDBDataProvider
		: DBDataProviderBase
	{
		protected override IBelridorDataReader GetBelridorDataReader()
		{
			return
				DataAccessManager
					.NewModelInfoProvider("SEL_TBLModelInfoLeapDeviceTypeMap", true)
					.ExecuteReader();
		}

		protected override DBDataBase GetDBDataObject(IBelridorDataReader dataReader)
		{
			return new ModelInfoDBData(dataReader);
		}
	}
}
