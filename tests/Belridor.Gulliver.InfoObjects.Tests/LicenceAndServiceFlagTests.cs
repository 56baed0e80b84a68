using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// The licences and services a project holds are flag sets; what the program adds to one must leave
/// the others as they were, and no appended member may read as held from the bits of another.
/// </summary>
public class LicenceAndServiceFlagTests
{
    /// <summary>The licences the program adds to a project (the licence manager, fixtures, servers, the processors' BACnet switch).</summary>
    private static readonly RentaTiawareLicenseType[] Added =
    [
        RentaTiawareLicenseType.Lights, RentaTiawareLicenseType.Shades, RentaTiawareLicenseType.DaliEmergency, RentaTiawareLicenseType.PersonnaPC,
        RentaTiawareLicenseType.PMS, RentaTiawareLicenseType.MyRoomVue, RentaTiawareLicenseType.GraphicalFloorPlan, RentaTiawareLicenseType.FixturesOnFloorPlan,
        RentaTiawareLicenseType.SpaceUtilization, RentaTiawareLicenseType.EnterpriseVue, RentaTiawareLicenseType.ViveVue,
        RentaTiawareLicenseType.Biometrics, RentaTiawareLicenseType.BiometricsMyRoom,
    ];

    [Fact]
    public void AddingALicenceKeepsTheOthersAndMakesNoOtherLicenceReadAsHeld()
    {
        RentaTiawareLicenseType held = RentaTiawareLicenseType.Reporting | RentaTiawareLicenseType.HotSOS;
        foreach (RentaTiawareLicenseType added in Added)
        {
            // As the licence manager adds one (SelectedRentaTiawareLicenses |= license) and tests each with a full mask.
            RentaTiawareLicenseType licences = held | added;
            Assert.Equal(held, licences & held);
            Assert.True(licences.HotSOSLicenseExist());
            Assert.Equal(added == RentaTiawareLicenseType.MyRoomVue, licences.MyRoomVueLicenseExist());
            Assert.False(licences.IsObsoleteLicensesSelected());
            RentaTiawareLicenseType[] readAsHeld = Enum.GetValues<RentaTiawareLicenseType>()
                .Where(licence => licence != RentaTiawareLicenseType.None && (licences & licence) == licence).Distinct().ToArray();
            Assert.Equal(new[] { RentaTiawareLicenseType.Reporting, RentaTiawareLicenseType.HotSOS, added }.Order(), readAsHeld.Order());
        }
    }

    [Fact]
    public void NoLicenceTheProgramAddsCarriesABitOfAnother()
    {
        // Bits 27 and 28 are the two appended licences the program adds; every member tested with != 0, walked or removed
        // (the GPD licences, the remote and vue licences) is made of bits 29 to 31 only, which nothing adds.
        RentaTiawareLicenseType all = Added.Aggregate(RentaTiawareLicenseType.Reporting, (set, licence) => set | licence);
        foreach (RentaTiawareLicenseType licence in new[] { RentaTiawareLicenseType.GPD, RentaTiawareLicenseType.GPDWithAmazonAlexa, RentaTiawareLicenseType.GPDWithGoogleMatter,
                     RentaTiawareLicenseType.GPDWithGoogleMatterAndAmazonAlexa, RentaTiawareLicenseType.QuantumRemoteExcludingMobility, RentaTiawareLicenseType.QuantumVue,
                     RentaTiawareLicenseType.Floorplan, RentaTiawareLicenseType.MobileProgrammingLargeSystem, RentaTiawareLicenseType.PremiumVuePlus })
        {
            Assert.Equal(RentaTiawareLicenseType.None, all & licence);
            // Removing it (license &= ~x) clears no held licence.
            Assert.Equal(all, all & ~licence);
        }
        Assert.Equal(Added.Length, Added.Distinct().Count());
        Assert.Equal(Added.Aggregate(0L, (sum, licence) => sum + (long)licence), (long)Added.Aggregate(RentaTiawareLicenseType.None, (set, licence) => set | licence));
    }

    [Fact]
    public void TheProjectsServiceWalkKeepsTheServicesTheProjectIsAllowed()
    {
        // Project.UpdateAddOnServiceTypeIfRequired clears, for every member the project is not allowed, the bits it shares
        // with the selection: 0x109 (training visit, aim and focus, on-site prewire visit) stays 0x109.
        AddOnServiceType selected = AddOnServiceType.TrainingVisit | AddOnServiceType.AimAndFocus | AddOnServiceType.OnSitePrewireVisit;
        AddOnServiceType[] allowed = [AddOnServiceType.TrainingVisit, AddOnServiceType.AimAndFocus, AddOnServiceType.OnSitePrewireVisit];
        AddOnServiceType kept = selected;
        foreach (AddOnServiceType service in Enum.GetValues<AddOnServiceType>().Where(service => !allowed.Contains(service) && (kept & service) != AddOnServiceType.None))
        {
            kept &= ~service;
        }
        Assert.Equal((AddOnServiceType)0x109, kept);

        // The one-line report's services read as held only when the one-line bits are.
        Assert.NotEqual(AddOnServiceType.VolumeLicensing, selected & AddOnServiceType.VolumeLicensing);
        AddOnServiceType oneLine = AddOnServiceType.HostedPanelOption | AddOnServiceType.FullSystemCommissioningSupport;
        Assert.Equal(AddOnServiceType.InstallationSupportServiceMyRoom, oneLine & AddOnServiceType.InstallationSupportServiceMyRoom);
    }
}
