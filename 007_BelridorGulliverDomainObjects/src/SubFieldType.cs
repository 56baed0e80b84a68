/*
 * Subfield kinds numbered from 1, so a default value of 0 matches none.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SubFieldType
    {
        Type = 1,
        Area = 2,
        Unit = 3,
    }
}
