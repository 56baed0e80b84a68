/*
 * Gives a signal's direction as in, out or both, each with display text; INVALID (0) has no text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum Direction
    {
        INVALID = 0,
        [I18NInformation( I18NStrings.txt_Input )]
        IN = 1,
        [I18NInformation( I18NStrings.txt_Output )]
        OUT = 2,
        [I18NInformation( I18NStrings.txt_Both )]
        BOTH = 3
    }
}
