/*
 * Checks that, in test mode, attaching and converting a template database reports Successful with
 * no error.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Xunit;

namespace Belridor.Gulliver.TemplateProjectFramework.Tests
{
    public class TemplatedProjectUtilitiesTests
    {
        [Fact]
        public void InTestModeTheTemplateDatabaseCountsAsConvertedForTheTemplatedSystemFlow()
        {
            // IsInTestMode is static. The finally block resets it even when an assert fails, so
            // later tests run with it off.
            CoreInfrastructureUtilities.IsInTestMode = true;
            try
            {
                // TemplatedSystemUIService takes the result apart this way and goes on only on Success.
                var (result, error) = TemplatedProjectUtilities.AttachAndConvertProjectDatabase("template.db");

                Assert.Equal(ProjectConversionStatus.Successful, result);
                Assert.Null(error);
            }
            finally
            {
                CoreInfrastructureUtilities.IsInTestMode = false;
            }
        }
    }
}
