/*
 * Drives one AthenaMigrationPipeline through a refused run, a cancelled run and a failing run,
 * adding a step after each, to show when Add is allowed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Xunit;

namespace Belridor.Gulliver.AthenaMigration.Tests
{
    // Faults mended in the migration pipeline.
    [Collection("Configured")]
    public class PipelineRunStateTests
    {
        [Fact]
        public void ARefusedOrCancelledRunLeavesThePipelineOpenAndARunKeepsItClosedToItsLastStep()
        {
            using AthenaMigrationPipeline pipeline = new();
            // Without a cancellation source the run is refused, yet the Add below still succeeds.
            Assert.Throws<CannotProceedWithMigration>(() => pipeline.ExecuteAsync(new MigrationStepParameter(null, null), null, null, null, null).GetAwaiter().GetResult());
            pipeline.Add(MigrationStepProvider.EmptyAreaMigrationStep);

            CancellationTokenSource cancelled = new();
            cancelled.Cancel();
            // A run whose token is already cancelled ends without closing the pipeline to Add.
            pipeline.ExecuteAsync(new MigrationStepParameter(null, null), null, null, null, cancelled).Wait();
            pipeline.Add(MigrationStepProvider.NonSupportedFixturesMigrationStep);

            // No project: both steps fail; while each failure is handled the run is still on, so no step may be added.
            List<Exception> refusals = [];
            pipeline.ExecuteAsync(new MigrationStepParameter(null, null), _ =>
            {
                // Called from inside the error handler while the run is in progress. Each attempt
                // throws a BelridorException, once for each of the two failing steps.
                try { pipeline.Add(MigrationStepProvider.EmptyAreaMigrationStep); }
                catch (BelridorException refused) { refusals.Add(refused); }
            }, null, null, new CancellationTokenSource()).Wait();
            Assert.Equal(2, refusals.Count);
        }
    }
}
