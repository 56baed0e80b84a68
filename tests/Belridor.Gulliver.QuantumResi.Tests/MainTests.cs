using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Main;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>What the shell decides before any window: the agreements a user accepts, and the workflow the user's products lead to.</summary>
public class MainTests
{
    [Fact]
    public void AcceptingTheLicenceAgreementRecordsTheVersionBesideTheProgramAndANewVersionAsksAgain()
    {
        string folder = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, "Agreements");
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, "EulaVersion.txt");
        string? shipped = File.Exists(file) ? File.ReadAllText(file) : null;
        try
        {
            File.WriteAllText(file, "2.1\n");
            var agreement = new Agreement { Type = AgreementType.Eula };
            Assert.True(File.Exists(Path.Combine(folder, "EULA.rtf"))); // the document the licence opens, shipped beside the program
            Assert.False(agreement.IsAccepted);

            agreement.IsAccepted = true;
            Assert.Equal(new Version(2, 1), agreement.VersionAccepted);
            Assert.True(agreement.IsAccepted);

            // A newer licence agreement is not accepted by the acceptance of the older one.
            File.WriteAllText(file, "2.2\n");
            Assert.False(agreement.IsAccepted);

            // Refused: a version file that holds no version reads as no version at all.
            File.WriteAllText(file, "not a version\n");
            Assert.Equal(new Version(), AgreementType.Eula.GetCurrentVersion());
        }
        finally
        {
            if (shipped is null)
            {
                File.Delete(file);
            }
            else
            {
                File.WriteAllText(file, shipped);
            }
        }
    }

    [Fact]
    public void TheUsersProductsChooseTheWorkflowAndAChosenWorkflowDropsTheOtherWorkflowsProducts()
    {
        var controller = new WorkFlowController();

        // Only file-based products: the take-off workflow, nothing removed.
        var takeOffOnly = new List<ProductType> { ProductType.Quantum, ProductType.MyRoom };
        controller.UpdateAvailableProductTypes(ref takeOffOnly);
        Assert.Equal(WorkFlowType.TakeOff, controller.SelectedWorkFlowType);
        Assert.Equal(new[] { ProductType.Quantum, ProductType.MyRoom }, takeOffOnly);

        // The place-first product alone: system design.
        var systemOnly = new List<ProductType> { ProductType.QuantumResi };
        controller.UpdateAvailableProductTypes(ref systemOnly);
        Assert.Equal(WorkFlowType.System, controller.SelectedWorkFlowType);

        // A mixed list keeps the chosen workflow and loses the other workflow's products.
        var mixed = new List<ProductType> { ProductType.Quantum, ProductType.QuantumResi };
        controller.UpdateAvailableProductTypes(ref mixed);
        Assert.Equal(WorkFlowType.System, controller.SelectedWorkFlowType);
        Assert.Equal(new[] { ProductType.QuantumResi }, mixed);

        // Refused: an empty list changes nothing.
        var none = new List<ProductType>();
        controller.UpdateAvailableProductTypes(ref none);
        Assert.Empty(none);
        Assert.Equal(WorkFlowType.System, controller.SelectedWorkFlowType);
    }
}
