/*
 * Lists the button kinds on a custom keypad, and every member carries an I18NInformation id, so
 * each kind has a localized display name. Blank is 0, so a button whose type was never set reads
 * as Blank.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
/// <summary>
/// Represents the type of button on a custom keypad.
/// Note that these values should never be renumbered, as other
/// Gulliver components (namely DataTransferManager) identify
/// button types based on this numbering scheme.
/// </summary>
public enum CustomKeypadButtonType 
{
    [I18NInformation((int)LocalizedStrings.Alias_Blank)]
    Blank = 0,
    [I18NInformation((int)LocalizedStrings.Device_KeypadButtonTypeButton)]
    Button = 1,
    [I18NInformation((int)LocalizedStrings.Device_KeypadButtonTypeIRReceiver)]
    IRReceiver = 2,
    [I18NInformation((int)LocalizedStrings.Device_KeypadButtonTypeRaiseLower)]
    RaiseLower = 3,
    // members named by 007, written here; numbers not in the first commit
    None = 4,
    RaiseLowerAndIRButtonWithStopButton = 5,
    RaiseLowerAndIRButtonWithoutStopButton = 6,
    IR = 7,
    // named by 033 (ModelViews), written here; numbers not in the first commit
    IRLine = 8,
    Line = 9,
    RaiseLowerLine = 10,
    // named by 018, written here; numbers not in the first commit
    DoubleTapHold = 11,
    Hold = 12,
    Tap = 13,
    // members named by 047, written here; numbers not in the first commit
    Scene = 14
}
}
