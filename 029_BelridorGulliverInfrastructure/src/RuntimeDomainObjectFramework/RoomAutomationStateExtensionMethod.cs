/*
 * Name returns the key of the first configured room automation state entry whose value equals the
 * given state; if no entry matches, First throws InvalidOperationException.
 */
#pragma warning disable 1591

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System.Linq;

    using Belridor.Gulliver.Infrastructure.Configuration;

    public static class RoomAutomationStateExtensionMethod
    {
        #region extension methods
        public static string Name(this RoomAutomationStateEnum state)
        {
            return GulliverConfiguration.Instance.RoomAutomationStates.First( variableState => variableState.Value == state ).Key;
        }
        #endregion
    }
}
