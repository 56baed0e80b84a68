/*
 * Code-behind for an empty placeholder view that only loads its XAML and holds no logic or state.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
#endregion
namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for HelpMeChoose.xaml
    /// </summary>
    public partial class HelpMeChoose
    {
        public HelpMeChoose()
        {
            InitializeComponent();
        }
    }
}
