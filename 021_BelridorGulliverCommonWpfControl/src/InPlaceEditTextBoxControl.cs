/*
 * Written here (not in the first commit): the text box 047's activate-devices screen edits a loop or
 * device name in place with (<CommonWpfControls:InPlaceEditTextBoxControl Text="{Binding ...}" />).
 * It is a TextBox; the screen's style and bindings do the rest.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class InPlaceEditTextBoxControl : TextBox
    {
    }
}
