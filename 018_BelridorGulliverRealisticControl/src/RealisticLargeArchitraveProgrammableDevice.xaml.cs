/*
 * Shows the large architrave keypad as a programmable device whose buttons can be picked, with the
 * first button already selected when the control is built.
 */
#nullable disable
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticLargeArchitraveProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticLargeArchitraveProgrammableDevice : RealisticProgrammableDevice
    {
        private const string ResourceDictionaryName = "LargeArchitraveKeypad/LargeArchitraveKeypadResources.xaml";

        public RealisticLargeArchitraveProgrammableDevice() : base(ResourceDictionaryName)
        {
            InitializeComponent();

            // This must follow InitializeComponent, which is where the Button1 field gets
            // assigned, so earlier it would still be null.
            SelectedComponent = Button1;
        }
    }
}
