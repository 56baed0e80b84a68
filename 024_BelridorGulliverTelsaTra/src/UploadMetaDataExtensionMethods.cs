/*
 * Lets callers test whether an UploadMetaData's MilestoneType flag set includes a given version
 * operation type.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.TelsaTra
{
    public static class UploadMetaDataExtensionMethods
    {
        public static bool HasMilestoneType(this UploadMetaData uploadMetaData, VersionOperationTypes versionOperationType)
        {
            return uploadMetaData.MilestoneType.HasFlag(versionOperationType);
        }
    }
}
