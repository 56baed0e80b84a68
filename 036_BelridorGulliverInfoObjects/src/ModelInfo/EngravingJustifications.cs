/*
 * Text justification as Flags with bits 1, 2 and 4; unlike its sibling enums, None also carries a
 * label key.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [Flags]
    public enum EngravingJustifications
    {
        [I18NInformation(209)] None = 0,
        [I18NInformation(210)] Left = 1,
        [I18NInformation(211)] Center = 2,
        [I18NInformation(212)] Right = 4,
        // members named by 007, written here; numbers not in the first commit
        BottomCenter = 8,
        PositionLeft = 16,
        // members named by 047, written here; numbers not in the first commit
        CenterRight = 0x40,
        Top = 0x80,
        Unknown = 0x100
    }
}
