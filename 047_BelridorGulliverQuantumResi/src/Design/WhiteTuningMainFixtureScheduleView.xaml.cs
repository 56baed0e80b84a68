/*
 * Code-behind for a view whose markup holds a single empty tab control; it only loads that markup.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class WhiteTuningMainFixtureScheduleView : UserControl, IView
    {
        public WhiteTuningMainFixtureScheduleView() : base()
        {
            InitializeComponent();
        }
    }
}
