using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls.DateTimeControl
{
    /// <summary>
    /// The time half of a DateTimeControl: a text box that edits the SelectedTime of its data context
    /// (the DateTimeControl sets itself as the context of its panel), written as hh:mm:ss. Text that
    /// is not a time is refused by the binding and leaves the time as it was.
    /// </summary>
    public class TimePicker : TextBox
    {
        public TimePicker()
        {
            SetBinding(TextProperty, new Binding("SelectedTime") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
        }
    }
}
