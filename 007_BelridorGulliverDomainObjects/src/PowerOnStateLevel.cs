/*
 * Power-on level choice: LastLevel 0 as default, FixedLevel 1.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum PowerOnStateLevel
    {
        LastLevel,
        FixedLevel,
        // members named by 047, written here; numbers not in the first commit
        FixtureDefault = 3
    }
}
