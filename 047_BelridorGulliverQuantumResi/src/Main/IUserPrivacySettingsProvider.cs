/*
 * The signed-in user's privacy choices, as UserPrivacySettingsProvider.Instance hands them out
 * (written from its callers; the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public interface IUserPrivacySettingsProvider
    {
        bool ShareCrashReport { get; set; }

        bool ShareUsageData { get; set; }

        bool UserPrivacySettingsDataExistsForCurrentUser();
    }
}
