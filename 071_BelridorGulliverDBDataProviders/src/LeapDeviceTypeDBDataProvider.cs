/*
 * Gives the provider base a reader over the SEL_LEAPDEVICETYPE stored query and turns each row it
 * returns into a LeapDeviceTypeDBData record.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class LeapDeviceTypeDBDataProvider
		: DBDataProviderBase
	{
		protected override IBelridorDataReader GetBelridorDataReader()
		{
			return
				DataAccessManager
					.NewModelInfoProvider("SEL_LEAPDEVICETYPE", true)
					.ExecuteReader();
		}

		protected override DBDataBase GetDBDataObject(IBelridorDataReader dataReader)
		{
			return new LeapDeviceTypeDBData(dataReader);
		}
	}
}
