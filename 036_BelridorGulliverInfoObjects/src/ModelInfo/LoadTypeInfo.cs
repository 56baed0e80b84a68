/*
 * Combines two load types into one: their shared value when they are equal, and LoadType.None
 * whenever they differ.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public static class LoadTypeInfo
{
    public static LoadType GetResultantLoadType(LoadType loadType1, LoadType loadType2)
    {
        if (loadType1 != loadType2)
        {
            return LoadType.None;
        }
        else
        {
            return loadType1;
        }
    }
}
