/*
 * Written for the build: SwitchLegGroup asks this table for the newest design version of its object type, which
 * the first commit declares nowhere. Every object type is at the one design revision the objects write
 * (DomainObjectBase.DesignRevision).
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal sealed class DesignObjectVersionInfo
    {
        private static readonly DesignObjectVersionInfo instance = new DesignObjectVersionInfo();

        private DesignObjectVersionInfo()
        {
        }

        internal static DesignObjectVersionInfo GetInstance()
        {
            return instance;
        }

        internal ushort GetNewestDesignVersionForObject(ObjectType objectType)
        {
            return DomainObjectBase.DesignRevision.Value;
        }
    }
}
