/*
 * Maps the fixtures associated with a zonable's domain object to their cached fixture model views.
 * The query is deferred, so the cache lookups run each time the result is enumerated.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using System.Linq;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
///  Extension methods for IZonableModelView and its derived classes
/// </summary>
public static class ZonableModelViewExtensionMethods
{
    public static IEnumerable<FixtureModelView> GetAssociatedFixtures(this IZonableModelView zonable)
    {
        return from f in zonable.Zonable.GetAssociatedFixtures()
               select ModelViewCache.GetModelView<FixtureModelView>(f);
    }
}
