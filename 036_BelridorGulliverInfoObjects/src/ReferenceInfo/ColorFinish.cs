/*
 * Lists color finishes; Unknown is the zero default and, unlike the three named finishes, has no
 * I18NInformation id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum ColorFinish
    {
        Unknown = 0,
        [I18NInformation(6071)]
        Gloss = 1,
        [I18NInformation(6072)]
        Metal = 2,
        [I18NInformation(6073)]
        Satin = 3,
    }
}
