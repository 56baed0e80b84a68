/*
 * Uses reflection on private fields to check that the container's templated system message service
 * is wired to a TemplatedSystemUIService, and that both run in UserInteractionMode.
 */
using System.Reflection;
using Belridor.Gulliver.PlaceFirst;
using Xunit;

namespace Belridor.Gulliver.TemplateProjectFramework.Tests
{
    public class TemplatedProjectServicesContainerTests
    {
        /// <summary>
        /// Reads the private currentApplicationMode field. If that field is renamed, GetField
        /// returns null and the test fails with NullReferenceException.
        /// </summary>
        private static ApplicationModeType ModeOf(object service) =>
            (ApplicationModeType)service.GetType()
                .GetField("currentApplicationMode", BindingFlags.Instance | BindingFlags.NonPublic)!
                .GetValue(service)!;

        [Fact]
        public void TheTemplatedSystemServiceIsJoinedToAUIServiceInTheModeAskedFor()
        {
            TemplatedProjectServicesContainer.Init();

            var localService = TemplatedProjectServicesContainer.GetTemplatedSystemMessageProcessingService();
            // Reads the private templatedSystemUIService field that the container filled.
            var uiService = localService.GetType()
                .GetField("templatedSystemUIService", BindingFlags.Instance | BindingFlags.NonPublic)!
                .GetValue(localService)!;

            Assert.IsType<TemplatedSystemMessageProcessingService>(localService);
            Assert.Equal(ApplicationModeType.UserInteractionMode, ModeOf(localService));
            Assert.IsType<TemplatedSystemUIService>(uiService);
            Assert.Equal(ApplicationModeType.UserInteractionMode, ModeOf(uiService));
        }
    }
}
