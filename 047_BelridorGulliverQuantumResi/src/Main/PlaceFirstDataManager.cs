/*
 * Reads and stores the current user's place-first preference through the shared user preference
 * provider. The getter returns false when the user has no preference record. The setter either
 * updates the existing record or appends a new one keyed by the current username. It persists the
 * settings and logs only when something actually changed.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Microsoft.Extensions.Logging;
using static Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging<
	Belridor.Gulliver.QuantumResi.Main.PlaceFirstDataManager.LogT>;

namespace Belridor.Gulliver.QuantumResi.Main;

[BelridorLogging]
static internal partial class PlaceFirstDataManager
{
	internal class LogT { }
	public static bool GetPlaceFirstDataForUser()
	{
		// This default is returned when no preference record exists for the current user.
		bool placeFirstDataForUser = false;
		UserPreferenceData? userPreferenceDataForUser = UserPreferenceProvider.Instance.GetUserPreferenceDataForUser();
		if (userPreferenceDataForUser != null)
		{
			placeFirstDataForUser = userPreferenceDataForUser.IsInPlaceFirstMode;
		}
		return placeFirstDataForUser;
	}

	public static void SetPlaceFirstDataForUser(bool isInPlaceFirstMode)
	{
		UserPreferenceData? userPreferenceDataForUser = UserPreferenceProvider.Instance.GetUserPreferenceDataForUser();
		bool shouldUpdate = false;
		if(userPreferenceDataForUser != null)
		{
			// An existing record is marked dirty only when the flag differs, so setting the same
			// value twice writes nothing.
			if(userPreferenceDataForUser.IsInPlaceFirstMode != isInPlaceFirstMode)
			{
				userPreferenceDataForUser.IsInPlaceFirstMode = isInPlaceFirstMode;
				shouldUpdate = true;
			}
		}
		else
		{
			// When there is no record yet, a new one is added for the current user, and this
			// always counts as a change.
			UserPreferenceProvider.Instance.UserPreferenceDataList.Add(new UserPreferenceData()
			{
				UserName = UserManager.Instance.GetCurrentUser().Username,
				IsInPlaceFirstMode = isInPlaceFirstMode
			});

			shouldUpdate = true;
		}
		
		if(shouldUpdate)
		{
			UserPreferenceProvider.Instance.WriteUserPreferenceSettings();
			Log.LogInformation("Place first mode updated to: {IsInPlaceFirstMode} for User: {Username}", 
				isInPlaceFirstMode, UserManager.Instance.GetCurrentUser().Username);
		}
	}
}
