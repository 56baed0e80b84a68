/*
 * Selects, for one application, the rule that governs each app setting, and runs those rules over
 * the current configuration. The constructor fills a private ConfigurationRules registry through
 * AddAllRules, so the rule set is fixed at construction. EnvironmentChecker calls FindVitalErrors
 * first and FixInvalidAndMissingKeys afterwards. Each of these reads the key-value pairs from
 * GulliverConfiguration and hands every rule the stored value, or null when the key is absent.
 * Keys that have no rule for the current application are never visited.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
	public class ConfigurationRuleManager
	{
		/// <summary>
		/// Decides which rule in each key's list is used; it is fixed for the object's life.
		/// </summary>
		private readonly GulliverApplicationId currentApplication;
		private readonly ConfigurationRules configurationRules = new ConfigurationRules();

		public ConfigurationRuleManager(GulliverApplicationId currentApplication)
		{
			this.currentApplication = currentApplication;

			AddAllRules();
		}

		internal List<string> FindVitalErrors()
		{
			List<string> allKeys = AllKeys;
			System.Collections.Generic.Dictionary<string, string> appSettingSection = GulliverConfiguration.Instance.GetConfigFileKeyValueDictionary();
			System.Collections.Generic.List<string> errorList = new System.Collections.Generic.List<string>();

			foreach (string key in allKeys)
			{
				ConfigurationRule rule = this.ConfigurationRuleFor(key, this.currentApplication);
				string actualValue;
				// A missing key yields null, which each rule must handle itself.
				appSettingSection.TryGetValue(key,out actualValue);
				// The rule cannot be null here, because AllKeys has already dropped keys without a
				// rule for this application.
				List<string> theseErrors = rule.FindVitalErrors(key, actualValue);
				if (theseErrors.Count > 0)
				{
					errorList.AddRange(theseErrors);
				}
			}
			return errorList;
		}

		internal void FixInvalidAndMissingKeys()
		{
			List<string> allKeys = AllKeys;
			System.Collections.Generic.Dictionary<string, string> appSettingSection = GulliverConfiguration.Instance.GetConfigFileKeyValueDictionary();

			foreach (string key in allKeys)
			{
				ConfigurationRule rule = this.ConfigurationRuleFor(key, this.currentApplication);
				string actualValue;
				appSettingSection.TryGetValue(key, out actualValue);
				// Fix is called for every applicable key, whether or not it holds an error; each
				// rule decides for itself whether to write a value.
				rule.Fix(key, actualValue);
			}
		}

		private List<string> AllKeys
		{
			get
			{
				List<string> allKeys = new List<string>(configurationRules.Keys);
				// Keeps a key only when its list holds a rule for the current application.
				// RuntimeRemoting, for example, has no rule for DesignAndSetup and is skipped
				// there.
				return allKeys.FindAll( key => ConfigurationRuleFor(key, this.currentApplication) != null);
			}
		}

		private ConfigurationRule ConfigurationRuleFor(string key, GulliverApplicationId application)
		{
			List<ConfigurationRule> rules = configurationRules.Value(key);
			if (rules == null)
				return null;

			// The first matching rule wins. The registration helpers add one rule per application,
			// so each list they build holds at most one rule for any application.
			foreach (ConfigurationRule rule in rules)
				if (rule.AppliesFor(application))
					return rule;

			return null;
		}

		#region Rule Addition
		public const string RadioRA2ToolBoxCategoriesToDisplay =
			"Dimmers/Switches,Keypads,Repeaters,Grafik Eye,Shades,Sensors,Integration,HVAC,Accessories,Demo Products";

	    private const string RadioRA2AutoSaveCommandThreshold = "200";
		private const string RadioRA2AutoSaveDelay = "3000";

		/// <summary>
		/// Every helper adds distinct keys. Because the registry uses Dictionary.Add, reusing a key
		/// in any of them throws during construction.
		/// </summary>
		private void AddAllRules()
		{
            AddConnectionStringRules();
         
            AddAppDataDirectoryRule();
        	AddMiscRules();
			AddRemotingRules();
			AddEngravingOrderFTPUploadRule();
			AddAutoSaveRules();
		}

        private void AddEngravingOrderFTPUploadRule()
        {
			// Only QuantumResi gets these four settings, all vital and with fixed defaults.
			var applications = new[] { 
				GulliverApplicationId.QuantumResi
			};

			configurationRules.AddSimpleRule("EngravingOrderFTPServerLocation", applications, true, "ftp://ftp.engraving.example/HWQS/");
			configurationRules.AddSimpleRule("EngravingOrderFTPServerUserName", applications, true, "<ftp-user-name>");
			configurationRules.AddSimpleRule("EngravingOrderFTPServerPassword", applications, true, "<ftp-password>");
			configurationRules.AddSimpleRule("EngravingOrderMailRecipient", applications, true, "orders@engraving.example");
        }


		private void AddRemotingRules()
		{
			AddRemotingRule("RuntimeRemoting");
			AddRemotingRule("ReportingRemoting");
		}

		private void AddRemotingRule(string key)
		{
			List<ConfigurationRule> runtimeRemotingRules = new List<ConfigurationRule>();
			// Expects True for the logging client, control and monitoring, and both service
			// manager applications, and False for QuantumResi. Fix rewrites any differing value,
			// compared without regard to case.
			runtimeRemotingRules.Add(new AbsoluteValueConfigurationRule(GulliverApplicationId.LoggingClient, true, bool.TrueString));
			runtimeRemotingRules.Add(new AbsoluteValueConfigurationRule(GulliverApplicationId.ControlAndMonitoring, true, bool.TrueString));
			runtimeRemotingRules.Add(new AbsoluteValueConfigurationRule(GulliverApplicationId.ServiceManager, true, bool.TrueString));
			runtimeRemotingRules.Add(new AbsoluteValueConfigurationRule(GulliverApplicationId.ServiceManagerUI, true, bool.TrueString));
			runtimeRemotingRules.Add(new AbsoluteValueConfigurationRule(GulliverApplicationId.QuantumResi, true, bool.FalseString));
			configurationRules.Add(key, runtimeRemotingRules);
		}
        private void AddMiscRules()
		{
			AddNetworkWriterLoggingModeRule();
			AddDelayBetweenCommandsKeyRule();
			configurationRules.AddSimpleRule("DelayToUpdateGUIForTelemetry", ConfigurationRule.allApplications, false, "1000");
			configurationRules.AddSimpleRule("ProductMode", ConfigurationRule.allApplications, false, "Default");
			// Accepts False or True, falls back to False, and is not vital.
			configurationRules.AddListBasedRule("LogMissedOrFailedAcks", ConfigurationRule.allApplications,
				new string[] { bool.FalseString, bool.TrueString }, bool.FalseString, false);
			// Range rules take default, max, min. For example, MaxMRUItems defaults to 15 within 5
			// to 50, and LeapCommunicationResponseWaitTimeout has a default equal to its minimum
			// of 25000.
			configurationRules.AddRangeBasedRule<Int32>("PreferenceManagerConnectionAttemptCount", 6, Int32.MaxValue, 1);
			configurationRules.AddRangeBasedRule<Int32>("ReportingConversionCommandTimeout", 30, Int32.MaxValue, 0);
            configurationRules.AddRangeBasedRule<Int32>("MaxMRUItems", 15, 50, 5);
            configurationRules.AddRangeBasedRule<Int32>("LeapCommunicationResponseWaitTimeout", 25000, 150000, 25000);
			configurationRules.AddRangeBasedRule<Int32>("ProjectConversionCommandTimeout", 60, Int32.MaxValue, 0);
            // Marked vital, unlike the other simple settings in this group.
            configurationRules.AddSimpleRule("AlertNotificationServiceEndpoint", ConfigurationRule.allApplications, true, "net.tcp://127.0.0.1:8090/AlertService");
			configurationRules.AddSimpleRule("MessageQueueScaleFactor", ConfigurationRule.allApplications, false, "16");
        }

		/// <summary>
		/// Builds one DelayBetweenCommandsConfigurationRule per application in allApplications, so
		/// the key is never vital and Fix always runs for these applications.
		/// </summary>
		private void AddDelayBetweenCommandsKeyRule()
		{
			List<ConfigurationRule> rules = new List<ConfigurationRule>();
			foreach (GulliverApplicationId application in ConfigurationRule.allApplications)
			{
				rules.Add(new DelayBetweenCommandsConfigurationRule(application));
			}
			configurationRules.Add("DelayBetweenCommands", rules);
		}

		private void AddNetworkWriterLoggingModeRule()
		{
			List<ConfigurationRule> rules = new List<ConfigurationRule>();
			foreach (GulliverApplicationId application in ConfigurationRule.allApplications)
			{
				rules.Add(new NetworkWriterLoggingModeConfigurationRule(application));
			}
			configurationRules.Add("NetworkWriterLoggingMode", rules);
		}

		private void AddAppDataDirectoryRule()
		{
			// When running as a Windows package, GulliverBinDirectory gets no rule at all, so the
			// data folder and resource checks are skipped.
			if (!CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
			{
                List<ConfigurationRule> appDataDirectoryRules = new List<ConfigurationRule>();
                foreach (GulliverApplicationId application in ConfigurationRule.allApplications)
                {
                    appDataDirectoryRules.Add(new AppDataDirectoryConfigurationRule(application));
                }
			    configurationRules.Add("GulliverBinDirectory", appDataDirectoryRules);
			}
		}

		private void AddAutoSaveRules()
		{
			Dictionary<GulliverApplicationId, string> autoSaveCommandThreshold = new Dictionary<GulliverApplicationId, string>();
			autoSaveCommandThreshold.Add(GulliverApplicationId.RadioRA2Designer, RadioRA2AutoSaveCommandThreshold);
			autoSaveCommandThreshold.Add(GulliverApplicationId.RadioRA2EssentialsInclusive, RadioRA2AutoSaveCommandThreshold);

			Dictionary<GulliverApplicationId, string> autoSaveDelay = new Dictionary<GulliverApplicationId, string>();
			autoSaveDelay.Add(GulliverApplicationId.RadioRA2Designer, RadioRA2AutoSaveDelay);
			autoSaveDelay.Add(GulliverApplicationId.RadioRA2EssentialsInclusive, RadioRA2AutoSaveDelay);
			// 15 * 1000 + "" gives the string "15000", compared with "3000" for the two RadioRA2
			// applications. Applications missing from this table get no AutosaveDelay rule.
			autoSaveDelay.Add(GulliverApplicationId.QuantumResi, 15 * 1000 + "");
			autoSaveDelay.Add(GulliverApplicationId.DesignAndSetup, 15 * 1000 + "");

			configurationRules.AddSimpleRule("AutosaveDelay", autoSaveDelay, false);
		}

		private void AddConnectionStringRules()
		{
		    // The project settings cover allApplications, while the reference and model connection
		    // strings also cover MyRoom, MergedQuantum and StandaloneQS; all of them are vital.
		    configurationRules.AddSimpleRule("CommonProjectConnectionString", ConfigurationRule.allApplications, true, "Server=(localdb)\\BelridorLocalDb2022;Database=Project;Integrated Security=true;Connection Timeout=60;MultipleActiveResultSets=True");
            configurationRules.AddSimpleRule("ProjectDatabaseStorageType", ConfigurationRule.allApplications, true, "SQLServer");
            configurationRules.AddSimpleRule("CommonReferenceInfoConnectionString", ConfigurationRule.allApplicationsIncludingMergedQuantum, true, "Server=(localdb)\\BelridorLocalDb2022;Integrated Security=True;Connection Timeout=60;MultipleActiveResultSets=True");
			configurationRules.AddSimpleRule("CommonModelInfoConnectionString", ConfigurationRule.allApplicationsIncludingMergedQuantum, true, "Server=(localdb)\\BelridorLocalDb2022;Integrated Security=True;Connection Timeout=60;MultipleActiveResultSets=True");
		    // Only these four applications check the global reference data connection string.
		    configurationRules.AddSimpleRule("CommonGlobalReferenceDataSQLConnectionString", new[] { GulliverApplicationId.QuantumResi, GulliverApplicationId.MergedQuantum, GulliverApplicationId.StandaloneQS, GulliverApplicationId.MyRoom }, 
                true, "Server=(localdb)\\MSSQLLocalDB; Integrated Security=True;Connection Timeout=60;MultipleActiveResultSets=True");
        }

		#endregion
	}
}
