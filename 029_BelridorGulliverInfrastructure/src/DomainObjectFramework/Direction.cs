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
        BOTH = 3,
        // members named by 007, written here; numbers not in the first commit
        InAndOut = 4,
        Send = 5,
        To = 6,
        From = 7,
        ToRadioRa3VisorControlSystem = 8,
        FromRadioRa3VisorControlSystem = 9,
        Control = 10,
        Input = 11,
        InputOutput = 12,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Recieve = 13,
        SendRecieve = 14,
        // members named by 047, written here; numbers not in the first commit
        Unspecified = 15
    }
}
