/*
 * Draws the puck-style interface entirely from its markup and the shared keypad resources; the
 * class only passes the dictionary name to the base constructor and builds that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticAlisseKeypadPuckCCI : RealisticControlBase
    {
        #region Private Constants
        private const string ResourceDictionaryName = "AlisseKeypad/AlisseKeypadResources.xaml";
        #endregion

        #region Constructor
        public RealisticAlisseKeypadPuckCCI()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
