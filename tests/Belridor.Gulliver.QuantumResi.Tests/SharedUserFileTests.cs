using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Main;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Mends of 047's Main folder that a run shows without WPF. Both stores keep every user's records in one
/// shared file; another process holding that file while this one loads it must not cost the other users their records.
/// </summary>
[Collection("Cloud")]
public class SharedUserFileTests
{
    private const string OtherUser = "another.user";

    [Fact]
    public void AnotherUsersAcknowledgmentsStayWhenTheFileWasHeldAtLoadAndTheUserSaves()
    {
        string file = Path.Combine(GulliverCoreConfiguration.Instance.AppCommonLocalApplicationData, "UserAcknowledgementData.json");
        string stored = "[{\"UserName\":\"" + OtherUser + "\",\"Agreements\":[{\"VersionAccepted\":\"1.0\",\"Type\":0}]}]";
        KeepFileAround(file, stored, () =>
        {
            var service = new UserAcknowledgmentDataService();
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.DoesNotContain(service.UserAcknowledgments, acknowledgment => acknowledgment.UserName == OtherUser);
            }

            service.SaveUserAcknowledgments();

            Assert.Equal(stored, File.ReadAllText(file));
        });
    }

    [Fact]
    public void AnotherUsersConsentStaysWhenTheFileWasHeldAtLoadAndTheUserSetsTheirs()
    {
        string file = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData, "UserPrivacySettings.json");
        string stored = "[{\"UserName\":\"" + OtherUser + "\",\"ShareCrashReport\":true,\"ShareUsageData\":true}]";
        KeepFileAround(file, stored, () =>
        {
            // A fresh provider, as the program's Instance is on its first use.
            var provider = (IUserPrivacySettingsProvider)Activator.CreateInstance(typeof(UserPrivacySettingsProvider), nonPublic: true)!;
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.False(provider.UserPrivacySettingsDataExistsForCurrentUser());
            }

            provider.ShareCrashReport = true;

            Assert.Equal(stored, File.ReadAllText(file));
        });
    }

    private static void KeepFileAround(string file, string content, Action test)
    {
        string? before = File.Exists(file) ? File.ReadAllText(file) : null;
        File.WriteAllText(file, content);
        try
        {
            test();
        }
        finally
        {
            if (before is null)
            {
                File.Delete(file);
            }
            else
            {
                File.WriteAllText(file, before);
            }
        }
    }
}
