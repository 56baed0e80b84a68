/*
 * Keeps each user's crash-report and usage-data consent in one JSON array file in the
 * application-independent common data folder, with one record per username. The file is read once,
 * lazily, into an in-memory list that then serves all reads. Each change updates the current
 * user's record, rewrites the whole file, switches the matching monitoring service on or off and
 * raises PropertyChanged. One shared instance is reached through Instance.
 */
using Belridor.AppMonitorServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Main
{
	[BelridorLogging]
	public class UserPrivacySettingsProvider : INotifyPropertyChanged, IUserPrivacySettingsProvider
	{
		private class UserPrivacySettingsData
		{
			public string UserName { get; set; }
			public bool ShareCrashReport { get; set; }
			public bool ShareUsageData { get; set; }
		}

		private const string userPrivacySettingsFileName = "UserPrivacySettings.json";
		private readonly string privacySettingsFilePath;
		/// <summary>
		/// Null until first access through UserPrivacySettingsDataList. After that it is never
		/// null, even when the file is missing or unreadable.
		/// </summary>
		private List<UserPrivacySettingsData> userPrivacySettingsDataList;

		private bool userPrivacySettingsReadFailed;

		public event PropertyChangedEventHandler PropertyChanged;

		private static IUserPrivacySettingsProvider instance = null;
		private static readonly object lockvariable = new object();
		private UserPrivacySettingsProvider()
		{
			privacySettingsFilePath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData, userPrivacySettingsFileName);
		}

		/// <summary>
		/// Created on first access under a lock, with a second null check inside so concurrent
		/// first callers share one instance.
		/// </summary>
		public static IUserPrivacySettingsProvider Instance
		{
			get
			{
				if (instance == null)
				{
					lock (lockvariable)
					{
						if (instance == null)
						{
							instance = new UserPrivacySettingsProvider();
						}
					}
				}
				return instance;
			}
		}
		private List<UserPrivacySettingsData> UserPrivacySettingsDataList
		{
			get
			{
				if (userPrivacySettingsDataList == null)
				{
					try
					{
						FetchAllUserPrivacySettings();
					}
					catch (JsonException)
					{

					}
				}

				return userPrivacySettingsDataList;
			}
		}

		public bool ShareCrashReport
		{
			get
			{
				// Reads false both when the user declined and when no record exists;
				// UserPrivacySettingsDataExistsForCurrentUser tells these apart.
				var userPrivacySettingsData = GetReportingAndAnalyticsDataForUser();
				return userPrivacySettingsData != null && userPrivacySettingsData.ShareCrashReport;
			}
			set
			{
				// Keeps the stored usage flag as it is. With no record yet, that flag reads false,
				// so setting this to true creates a record with crash reports on and usage data
				// off. A later ShareUsageData set then updates the same record.
				SetUserPrivacySettingsData(value, ShareUsageData);
				// The ?. skips the call when no crash reporting service is returned, and the
				// returned task is not awaited.
				DaldeVoContainer.GetBelridorCrashReporting()?.SetEnableAsync(value);

				OnPropertyChanged(nameof(ShareCrashReport));
			}
		}

		public bool ShareUsageData
		{
			get
			{
				var userPrivacySettingsData = GetReportingAndAnalyticsDataForUser();
				return userPrivacySettingsData != null && userPrivacySettingsData.ShareUsageData;
			}
			set
			{
                var currentUser = UserManager.Instance.GetCurrentUser();
				SetUserPrivacySettingsData(ShareCrashReport, value);
                DaldeVoContainer.GetBelridorAnalytics()?.SetEnableAsync(value, DaldeVoUtilities.GetUserInfo(currentUser));

				OnPropertyChanged(nameof(ShareUsageData));
			}
		}

		public bool UserPrivacySettingsDataExistsForCurrentUser()
		{
			return GetReportingAndAnalyticsDataForUser() != null;
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// The file is rewritten only when a new record is added or a stored flag actually changes.
		/// Setting an unchanged value still switches the services and raises PropertyChanged in the
		/// calling setters.
		/// </summary>
		private void SetUserPrivacySettingsData(bool shareCrashReport, bool shareUsageData)
		{
			var dataFetchedForUser = GetReportingAndAnalyticsDataForUser();

			bool userCloudSettingsUpdated = false;
			if (dataFetchedForUser != null)
			{
				if (dataFetchedForUser.ShareCrashReport != shareCrashReport || dataFetchedForUser.ShareUsageData != shareUsageData)
				{
					dataFetchedForUser.ShareCrashReport = shareCrashReport;
					dataFetchedForUser.ShareUsageData = shareUsageData;
					userCloudSettingsUpdated = true;
				}
			}
			else
			{
				var user = UserManager.Instance.GetCurrentUser();
				UserPrivacySettingsDataList.Add(new UserPrivacySettingsData
				{
					UserName = user.Username,
					ShareUsageData = shareUsageData,
					ShareCrashReport = shareCrashReport
				});
				userCloudSettingsUpdated = true;
			}

			if (userCloudSettingsUpdated)
			{
				WriteUserPrivacySettings();
			}
		}

		private void FetchAllUserPrivacySettings()
		{
			// The list is assigned before reading, so a missing, empty or unparsable file leaves
			// an empty list rather than null.
			userPrivacySettingsDataList = new List<UserPrivacySettingsData>();
			if (File.Exists(privacySettingsFilePath))
			{
				try
				{
					// A null result, such as from an empty file, adds nothing.
					var savedUserPrivacyData = JsonConvert.DeserializeObject<List<UserPrivacySettingsData>>(File.ReadAllText(privacySettingsFilePath));
					if (savedUserPrivacyData != null)
					{
						userPrivacySettingsDataList.AddRange(savedUserPrivacyData);
					}
				}
				catch (JsonException ex)
				{
					Log.LogError(ex);
				}
				catch (Exception ex)
				{
					// Any other read failure is logged and the list stays empty. The file is then
					// not written, so other users' records in it are kept.
					Log.LogError(ex);
					userPrivacySettingsReadFailed = true;
				}
			}
		}

		private void WriteUserPrivacySettings()
		{
			if (userPrivacySettingsReadFailed)
			{
				return;
			}
			if (!File.Exists(privacySettingsFilePath))
			{
				File.Create(privacySettingsFilePath).Close();
			}
			var userPrivacySettingsDataJson = JsonConvert.SerializeObject(UserPrivacySettingsDataList);
			try
			{
				File.WriteAllText(privacySettingsFilePath, userPrivacySettingsDataJson);

			}
			catch (Exception ex)
			{
				Log.LogError(ex, "Exception occured while writing the data");
			}
		}

		private UserPrivacySettingsData GetReportingAndAnalyticsDataForUser()
		{
			// Matching is an ordinal, case-sensitive comparison of usernames, and the first
			// matching record wins.
			return UserPrivacySettingsDataList.FirstOrDefault(userPrivacySettingsData => UserManager.Instance.GetCurrentUser().Username == userPrivacySettingsData.UserName);
		}
		private static ILogger<UserPrivacySettingsProvider> Log { get { return BelridorLogging<UserPrivacySettingsProvider>.Log; } }
	}
}
