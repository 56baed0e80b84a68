/*
 * Checks MigrationStepProvider's steps and their Order values, and the grouping rule
 * AthenaMigrationPipeline.Add enforces. It also runs the pipeline with no project, already
 * cancelled, or without a cancellation source, observing the error and success callbacks
 * ExecuteAsync takes. The last test checks the mapping from enclosure type to smart lamp fixture
 * type used by the linear step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.AthenaMigration.Tests
{
    // The migration wizard's pipeline: the provider's steps in their run order, the wizard's selection rules, and a run.
    [Collection("Configured")]
    public class PipelineTests
    {
        [Fact]
        public void ProviderListsTheStepsInTheirRunOrder()
        {
            // GetAllSteps yields the steps sorted by Order, so list index i holds the step whose
            // Order is i+1.
            List<MigrationStep> steps = MigrationStepProvider.GetAllSteps().ToList();

            Assert.Equal(Enumerable.Range(1, 21).Select(order => (uint)order), steps.Select(step => step.Order));
            Assert.Same(MigrationStepProvider.ProductTypeMigrationStep, steps[0]);
            // Listed twentieth, run seventh; the linear step runs after the line items.
            Assert.Same(MigrationStepProvider.ProcessorForSelectedProcessorSystemMigrationStep, steps[6]);
            Assert.Same(MigrationStepProvider.LineItemsMigrationStep, steps[9]);
            Assert.Same(MigrationStepProvider.AthenaLinearMigrationStep, steps[10]);
            Assert.Same(MigrationStepProvider.EmptyAreaMigrationStep, steps[20]);
            // Each step wraps a handler object of its own class.
            Assert.IsType<AthenaLinearMigrationStep>(steps[10].MigrationStepHandler);
            Assert.IsType<NonSupportedFixturesMigrationStep>(steps[12].MigrationStepHandler);

            // The kinds of step the wizard tells apart.
            Assert.True(steps[10].IsAthenaLinearStep());
            // Six of the twenty-one steps count as non-Athena system steps.
            Assert.Equal(6, steps.Count(step => step.IsNonAthenaSystemStep()));
            // The legacy step is a KNet migration step but not one of those six.
            Assert.True(MigrationStepProvider.LegacyOblaniaMigrationStep.IsLegacyKNetMigrationStep());
            Assert.False(MigrationStepProvider.LegacyOblaniaMigrationStep.IsNonAthenaSystemStep());
        }

        [Fact]
        public void OnlyOneStepOfAGroupIsTaken()
        {
            using AthenaMigrationPipeline pipeline = new();
            // Steps that share a group exclude each other, so adding this step a second time fails
            // below.
            pipeline.Add(MigrationStepProvider.QuantumProductMigrationStep);
            // Steps with no group (null or empty) never conflict.
            pipeline.Add(MigrationStepProvider.LegacyOblaniaMigrationStep);
            pipeline.Add(MigrationStepProvider.EmptyAreaMigrationStep);
            pipeline.Add(MigrationStepProvider.EmptyAreaMigrationStep);

            NotSupportedException refused = Assert.Throws<NotSupportedException>(() => pipeline.Add(MigrationStepProvider.QuantumProductMigrationStep));
            Assert.Equal("Cannot add more than one step under same group.", refused.Message);
        }

        [Fact]
        public void RunReportsEachStepAndGoesOnAfterAFailure()
        {
            using AthenaMigrationPipeline pipeline = new();
            pipeline.Add(MigrationStepProvider.EmptyAreaMigrationStep);
            pipeline.Add(MigrationStepProvider.NonSupportedFixturesMigrationStep);
            List<Exception> errors = [];
            List<MigrationStep> succeeded = [];

            // No project: each step fails on it, hands the failure to the handler, and the next step still runs.
            pipeline.ExecuteAsync(new MigrationStepParameter(null, null), errors.Add, succeeded.Add, null, new CancellationTokenSource()).Wait();

            // Both steps reported an error, and neither reached the success callback.
            Assert.Equal(2, errors.Count);
            Assert.Empty(succeeded);
        }

        [Fact]
        public void RunWithoutACancellationSourceIsRefusedAndACancelledRunDoesNothing()
        {
            using (AthenaMigrationPipeline pipeline = new())
            {
                // Passing no cancellation source throws CannotProceedWithMigration, rethrown here
                // through GetResult.
                Assert.Throws<CannotProceedWithMigration>(() => pipeline.ExecuteAsync(new MigrationStepParameter(null, null), null, null, null, null).GetAwaiter().GetResult());
            }

            using AthenaMigrationPipeline cancelled = new();
            cancelled.Add(MigrationStepProvider.EmptyAreaMigrationStep);
            CancellationTokenSource source = new();
            source.Cancel();
            List<Exception> errors = [];
            // The token is cancelled before the run starts, so the step never runs and no error is
            // reported.
            cancelled.ExecuteAsync(new MigrationStepParameter(null, null), errors.Add, null, null, source).Wait();
            Assert.Empty(errors);
        }

        [Fact]
        public void EnclosuresBecomeTheirSmartLampType()
        {
            // The linear step's rule: an enclosure of a mapped type is replaced by a smart lamp of its fixture type.
            Assert.Equal(SmartLampFixtureType.N3Linear, EnclosureType.OblaniaN3.GetSmartLampFixtureTypeForConversion());
            Assert.Equal(SmartLampFixtureType.KitKat, EnclosureType.KitKatPowerSupply.GetSmartLampFixtureTypeForConversion());
            // An enclosure type without a mapping gives None.
            Assert.Equal(SmartLampFixtureType.None, EnclosureType.Athena.GetSmartLampFixtureTypeForConversion());
            // A null enclosure is not replaced.
            Assert.False(ModelInfoMigrationHelper.IsEnclosureToBeReplacedWithOblaniaLoad(null));
        }
    }
}
