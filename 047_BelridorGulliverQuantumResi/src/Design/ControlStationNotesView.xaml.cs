/*
 * Code-behind for the notes panel, whose constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class ControlStationNotesView : UserControl, IView
    {
        public ControlStationNotesView()
        {
            InitializeComponent();
        }
    }
}
