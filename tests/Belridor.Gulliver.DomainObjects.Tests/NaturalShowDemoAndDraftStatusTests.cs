using System;
using System.Collections.Generic;
using System.Reflection;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Values 007 sets under a name of its own enums and reads elsewhere, now under one member.
/// </summary>
public class NaturalShowDemoAndDraftStatusTests
{
    private sealed class QaEnvironment : ICloudEnvironmentProvider
    {
        public bool IsInProductionEnvironment() => false;
    }

    /// <summary>
    /// The ramp lists hold the two middle steps the show's time updates look up, so stepping hops over them and each
    /// middle step is measured with its ramp.
    /// </summary>
    [Fact]
    public void NaturalShowStepsHopOverTheMiddleStepOfEachRamp()
    {
        Assert.Equal(BasicNaturalShowStepNumber.RampUpStopStepNumber, BasicNaturalShowStepNumber.RampUpStartStepNumber.GetNextStep());
        Assert.Equal(BasicNaturalShowStepNumber.RampDownStartStepNumber, BasicNaturalShowStepNumber.RampDownStopStepNumber.GetPreviousStep());
        Assert.True(BasicNaturalShowStepNumber.RampUpMidStepNumber.IsRampUp());
        Assert.True(BasicNaturalShowStepNumber.RampDownMidStepNumber.IsRampDown());
    }

    /// <summary>
    /// The stored demo byte (Off 0, Auto 1, On 2) that a project load reads becomes its demo flag instead of a throw.
    /// </summary>
    [Fact]
    public void StoredDemoStatusGivesTheDemoFlag()
    {
        Assert.False(DemoModeStatus.Off.IsDemoMode());
        Assert.True(DemoModeStatus.Auto.IsDemoMode());
        Assert.True(DemoModeStatus.On.IsDemoMode());
    }

    /// <summary>
    /// A translator answer whose Draft property is true marks the product Draft; false marks it Orderable.
    /// </summary>
    [Fact]
    public void DraftAnswerGivesTheDraftStatus()
    {
        var updater = new ProductConfigurationInformationDomainObjectUpdater(new QaEnvironment());
        MethodInfo details = typeof(ProductConfigurationInformationDomainObjectUpdater).GetMethod("GetConfigurationDetails", BindingFlags.NonPublic | BindingFlags.Instance)!;
        ConfigurationValidationStatus StatusFor(string draft)
        {
            var response = new DesignerConfigureResponse
            {
                ConfigurationID = Guid.NewGuid().ToString(),
                UpdatedProperties = new List<DesignerTranslatorProperty> { new DesignerTranslatorProperty { Name = "Draft", Value = draft } },
            };
            var result = ((ConfigurationValidationStatus, Guid?))details.Invoke(updater, new object?[] { response, null, default(DebouncerKey) })!;
            return result.Item1;
        }

        Assert.Equal(ConfigurationValidationStatus.Draft, StatusFor("true"));
        Assert.Equal(ConfigurationValidationStatus.Orderable, StatusFor("false"));
    }
}
