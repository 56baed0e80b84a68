using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A report request's parameters, typed as the catalogue types them, reach the accessors that read them; a
/// natural light optimizer's privacy stage, as the stage and the screens name it, gets the privacy tilt as its default.
/// </summary>
[Collection("Configured")]
public class ReportParameterAndPrivacyStageTests
{
    [Fact]
    public void RequestParametersOfTheCataloguesTypesAreRead()
    {
        Assert.Equal("Lobby", new ReportRequestParameterValue(ReportFunctionParameterType.Name, "Lobby").GetValueAsName());
        Assert.Equal(new uint[] { 3, 9 }, new ReportRequestParameterValue(ReportFunctionParameterType.ListOfSubsystemIDs, "3,9").GetValueAsSubsystemIDs());
        Assert.Equal(new uint[] { 12 }, new ReportRequestParameterValue(ReportFunctionParameterType.ListOfDomainObjects, "12").GetValuesAsIds());
    }

    [Fact]
    public void APrivacyStageDefaultsToThePrivacyTilt()
    {
        var values = (DefaultAssignableObjectValues)RuntimeHelpers.GetUninitializedObject(typeof(DefaultAssignableObjectValues));
        var defaults = values.SetCommandParameterValuesInDefaultInformationforNLO(AssignmentCommandGroup.Unknown, NaturalLightOptimizerStageType.Privacy, ShadeType.Blackout);
        var tilt = Assert.Single(defaults[AssignmentCommandGroup.Unknown].ControlCommandParameterValues, value => value.ParameterType == AssignmentCommandParameterType.BlindsTilt);
        Assert.Equal(DefaultAssignableObjectValues.DefaultPrivacyParameterValue, tilt.ParameterValue);
    }
}
