/*
 * Returns Guid.Empty when cloud sync is on, otherwise a fresh random Guid.
 */
using System;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    internal static class TemplatedSystemIDGenerator
    {
        internal static Guid GenerateID(bool isCloudSyncEnabled)
        {
            return isCloudSyncEnabled ? Guid.Empty : Guid.NewGuid();
        }
    }
}
