using System;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// An enum value shown in a list or combo box: the value and the text that stands for it.
    /// </summary>
    public class EnumToComboObject
    {
        public Enum SelectedValue { get; set; }

        public string DisplayString { get; set; }
    }
}
