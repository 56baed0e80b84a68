/*
 * Runs the 1.108 project conversion steps, and each step acts only for its configured product
 * line. For RadioRa3 products, the 1.108.01 step reads the project's voltage preference and passes
 * it to its script as @voltage. For QuantumResi products, the 1.108.08 step runs a script and,
 * when that script returns true, stores an informational message for the user. Both steps report
 * completion whatever the product line, and a failure in the 1.108.01 step is logged rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
	[BelridorLogging]
	internal static class ConversionsFor_1_108
	{
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }

		internal static void PerformProjectConversion1_108_0To1_108_01(IDBConversionInformation sqlConversionInformation)
		{
			string initialURI = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_108._01.";

			if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product()) 
			{
				try
				{
					// The voltage lookup sits inside the try block, so a failed read is also
					// logged, and in that case the script never runs.
					uint commonVoltageOfProject = GetCommonVoltageOfProject();
					KeyValuePair<string, object>[] parameters = [new KeyValuePair<string, object>("@voltage", DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(commonVoltageOfProject))];
					ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, initialURI + "Synchronization.sql", parameters);
				}
				catch (Exception ex)
				{
					Log.LogError(ex, "Error occurred while updating the voltage for the fixture during conversion version 1.108.01.");

				}

			}

			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

		private static uint GetCommonVoltageOfProject()
		{
			string voltageFromProject = string.Empty;
			uint voltageValue = 0;
			using (var provider = DataAccessManager.NewProjectProvider("sel_ProjPreference"))
			{
				provider.Add("PreferenceID", (ushort)PreferenceID.Voltage);

				var reader = provider.ExecuteReader();
				if (reader.Read())
				{
					voltageFromProject = reader.GetNotNullString("PreferenceValue");
				}
			}
			// Enum.TryParse accepts member names and numeric text, so the text "2" yields 2 even
			// when no member has that value. When no row is found or the text cannot be parsed,
			// the method returns 0.
			if (Enum.TryParse(voltageFromProject, out Belridor.Gulliver.Infrastructure.DomainObjectFramework.VoltageTypes voltageEnumValue))
			{
				voltageValue = (uint)voltageEnumValue;
			}

			return voltageValue;
		}

		internal static void PerformProjectConversion1_108_07To1_108_08(IDBConversionInformation sqlConversionInformation)
		{
			string initialURI = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_108._08.";

			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
			{
				// The message is added only when the script reports true, and exceptions from this
				// call are not caught here.
				if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, initialURI + "Synchronization.sql"))
				{
					var messageParameters = new Dictionary<string, object>
					{
						{ "1.108.03", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StrProjectConversion_ConvertToRQRProject, null) }
					};

					DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.AdditionalInformation, messageParameters);

				}
			}
			DatabaseVersionManager.OnConversionStepCompletedInternal();
		}

		
	}
}
