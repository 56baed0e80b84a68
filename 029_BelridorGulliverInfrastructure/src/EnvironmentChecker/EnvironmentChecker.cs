/*
 * Runs the startup check of the configuration file for one application, which is QuantumResi when
 * none is given. Check throws for an unusable config location, for malformed XML or for any vital
 * rule error. Otherwise it repairs missing or invalid keys, loads the I18N reader and reports
 * Success, or Warning when the file is read-only.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
	public class EnvironmentChecker : ICheckSystem
	{
		private GulliverApplicationId currentApplication;
		public EnvironmentChecker()
		{
			currentApplication = GulliverApplicationId.QuantumResi;
		}

		public EnvironmentChecker(GulliverApplicationId currentApplication)
		{
			this.currentApplication = currentApplication;
		}		

		public EnvironmentCheckStatus Check()
		{
		    string configFilePath = GulliverConfiguration.Instance.ConfigAgent.ConfigFilePath;
		    string configFileName = string.Empty;

			// Returned unchanged for any status other than the three handled cases.
			EnvironmentCheckStatus environmentCheckStatus = EnvironmentCheckStatus.Failure;
			ConfigFileStatus status = GulliverConfiguration.Instance.ConfigAgent.ConfigFileStatus;

			switch (status)
			{
				case ConfigFileStatus.fileNotFound:
					{
						throw new InvalidConfigurationLocationException(configFilePath);
					}
				case ConfigFileStatus.environmentalVariableDoesNotExist:
					{
						throw new EnvironmentVariableNotFoundException();
					}
				case ConfigFileStatus.fileOK:
					{
						configFileName = Path.GetFileName(configFilePath);

						var validXml = ConfigAgent.ValidXML(configFilePath);

						if (validXml == null)
						{
							throw new EnvironmentCheckerException("The contents of " + configFileName + " are not well formed XML.");
						}

						var configFile = new ConfigAgent().ConfigurationFile;

						ConfigurationRuleManager configurationRuleManager = new ConfigurationRuleManager(currentApplication);

						// Errors are gathered before any key is fixed, so no Fix can hide a vital
						// error from this check.
						List<string> errors = configurationRuleManager.FindVitalErrors();

						if (errors.Count > 0)
						{
							StringBuilder errorMessage = new StringBuilder();
							// The header comes first and each error follows on its own line, for
							// example a line reading Key - X : Value does not exist.
							errorMessage.Append("The following errors occured:");

							foreach (string error in errors)
							{
								errorMessage.Append(System.Environment.NewLine);
								errorMessage.Append(error);
							}
							throw new EnvironmentCheckerException(errorMessage.ToString());
						}

						configurationRuleManager.FixInvalidAndMissingKeys();
                        IBelridorI18NReader reader = BelridorI18NReader.GetReader();
                        reader.GetInstance();
						environmentCheckStatus = ConfigAgent.IsFileReadOnly ? EnvironmentCheckStatus.ConfigurationFileReadOnly : EnvironmentCheckStatus.Success;

							break;
					}
			}
			return environmentCheckStatus;
		}
	}
}
