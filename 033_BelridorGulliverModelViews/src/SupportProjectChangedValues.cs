/*
 * Holds the values the support-file cleanup replaces, so RevertChangedValues can restore them
 * after export.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    internal struct SupportProjectChangedValues
    {
        internal byte[] SubSystemPrivateKey;
        internal byte[] SubSystemPrivateKeyV2;
        internal Guid? ProjectAccessCode;
        internal bool isSupportFile;
        internal bool? isCloudSyncEnabled;
    }
}
