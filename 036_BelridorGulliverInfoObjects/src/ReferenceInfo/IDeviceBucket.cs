/*
 * Describes a named bucket within a device toolbox, with its DeviceBucketType and the list of
 * family category placeholders it holds.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface IDeviceBucket
    {
        string Name { get; }
        DeviceBucketType BucketType { get; }
        IList<IFamilyCategoryPlaceholder> FamilyCategoryPlaceholders { get; }
    }
}
