/*
 * Checks that a tutorials file with no XML declaration still yields its tutorial. The test writes
 * that file to a fresh temporary folder and points the shared configuration's private
 * tutorialsFileDirectory field at it by reflection. It then drops the cached SampleTutorialsHelper
 * so the next one reads that folder, and finally restores the field, drops the helper again and
 * deletes the folder.
 */
using System.IO;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Main;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Mends of 047's Main folder that a run shows without WPF.
/// </summary>
[Collection("Cloud")]
public class TutorialsFileTests
{
    [Fact]
    public void ATutorialsFileWithoutAnXmlDeclarationListsItsTutorials()
    {
        // The Help menu's Tutorials list is read from the first .xml file in the TutorialsFileDirectory setting.
        string folder = Directory.CreateTempSubdirectory("quantumresi-tutorials").FullName;
        File.WriteAllText(Path.Combine(folder, "Tutorials.xml"),
            "<SampleTutorials><SampleTutorial Name=\"Getting started\" FilePath=\"GettingStarted.pdf\" /></SampleTutorials>");
        FieldInfo setting = typeof(GulliverCoreConfiguration).GetField("tutorialsFileDirectory", BindingFlags.NonPublic | BindingFlags.Instance)!;
        object? configured = setting.GetValue(GulliverCoreConfiguration.Instance);
        setting.SetValue(GulliverCoreConfiguration.Instance, folder);
        try
        {
            // Without this, Instance could return a helper already built from the configured
            // folder.
            Singleton<SampleTutorialsHelper>.Cleanup();
            ISampleTutorialItem tutorial = Assert.Single(Singleton<SampleTutorialsHelper>.Instance.SampleTutorialItems);
            Assert.Equal("Getting started", tutorial.Name);
        }
        finally
        {
            setting.SetValue(GulliverCoreConfiguration.Instance, configured);
            // Dropping the helper again keeps later tests from reading a list built from the
            // deleted folder.
            Singleton<SampleTutorialsHelper>.Cleanup();
            Directory.Delete(folder, true);
        }
    }
}
