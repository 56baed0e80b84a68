/*
 * Keeps every user's agreement acknowledgments in one JSON file under local application data. The
 * list is loaded on first access to UserAcknowledgments and then cached. At load time the current
 * user gets an entry if none exists, with one unaccepted Agreement for each AgreementType.
 * SaveUserAcknowledgments writes the whole cached list back, and Clear drops the cache so the next
 * access reloads it for whoever is logged in then.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Main
{
	[BelridorLogging]
	public class UserAcknowledgmentDataService : IUserAcknowledgmentDataService
	{
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }

		private const string userAcknowledgmentFileName = "UserAcknowledgementData.json";
		private readonly string userAcknowledgmentDataFilePath;

		private List<UserAcknowledgment> userAcknowledgements;

		private bool userAcknowledgmentsReadFailed;

		public UserAcknowledgmentDataService()
		{
			userAcknowledgmentDataFilePath = Path.Combine(GulliverCoreConfiguration.Instance.AppCommonLocalApplicationData, userAcknowledgmentFileName);
		}

		public IList<UserAcknowledgment> UserAcknowledgments
		{
			get
			{
				if (userAcknowledgements==null)
				{
					// Loading happens lazily, so the first read after construction or Clear reads
					// the file.
					FetchUserAcknowledgments();
				}

				return userAcknowledgements;
			}
		}

		private void FetchUserAcknowledgments()
		{
			// The list is created before the read, so a missing or unreadable file leaves an empty
			// list rather than null.
			userAcknowledgements = new List<UserAcknowledgment>();
			userAcknowledgmentsReadFailed = false;

			try
			{
				if (File.Exists(userAcknowledgmentDataFilePath))
				{
					userAcknowledgements.AddRange(JsonConvert.DeserializeObject<List<UserAcknowledgment>>(File.ReadAllText(userAcknowledgmentDataFilePath)));
				}
			}
			catch (Exception e)
			{
				userAcknowledgmentsReadFailed = e is IOException || e is UnauthorizedAccessException;
				Log.LogError(e, "Failed to de-serialize user's acknowledgments from {UserAcknowledgmentDataFilePath}", userAcknowledgmentDataFilePath);
			}

			User user = UserManager.Instance.GetActualCurrentUser();
			// An entry already loaded for this user is kept as it is and is not extended with
			// agreement types it lacks.
			if (user != null && !userAcknowledgements.Any(agreement => user.Username == agreement.UserName))
			{
				UserAcknowledgment userAcknowledgment = new UserAcknowledgment
				{
					UserName = user.Username,
					Agreements = new List<Agreement>()
				};

				foreach (AgreementType item in Enum.GetValues(typeof(AgreementType)))
				{
					// VersionAccepted starts null, so each new agreement reports IsAccepted as
					// false.
					userAcknowledgment.Agreements.Add(new Agreement { Type = item });
				}

				userAcknowledgements.Add(userAcknowledgment);
			}
		}

		public void SaveUserAcknowledgments()
		{
			try
			{
				// If nothing was ever loaded, the cache was cleared, or the file could not be read,
				// nothing is written.
				if (userAcknowledgements != null && !userAcknowledgmentsReadFailed)
				{
					string serializedData = JsonConvert.SerializeObject(userAcknowledgements);
					File.WriteAllText(userAcknowledgmentDataFilePath, serializedData);
				}
			}
			catch (Exception e)
			{
				Log.LogError(e, "Failed to save current user's acknowledgments at {UserAcknowledgmentDataFilePath}", userAcknowledgmentDataFilePath);
			}
		}

		public bool IsCurrentUserAcknowlegmentRequired()
		{
			UserAcknowledgment userAcknowledgment = UserAcknowledgments.FirstOrDefault(ack => UserManager.Instance.GetActualCurrentUser().Username == ack.UserName);
			// A user with no entry counts as needing acknowledgment, and otherwise a single
			// unaccepted agreement is enough to require it.
			return userAcknowledgment?.Agreements.Any(agr => !agr.IsAccepted) ?? true;
		}

		public void Clear()
		{
			if (userAcknowledgements != null)
			{
				userAcknowledgements.Clear();
				// The cache is set to null as well as emptied, so the next access reloads from the
				// file.
				userAcknowledgements = null;
			} 
			
			// The stored file is removed only in test mode, and normal runs keep it.
			if(UtilityFunctions.IsInTestMode)
			{
				if(File.Exists(userAcknowledgmentDataFilePath))
				File.Delete(userAcknowledgmentDataFilePath);
			}
		}
	}
}
