/*
 * Fixed shade keypad display, drawn entirely by its markup, built on the base's parameterless
 * constructor.
 */
using System.Windows;

using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticShade4ButtonNonProgrammable : RealisticControlBase
    {
        #region CTOR
        public RealisticShade4ButtonNonProgrammable()
        {
            InitializeComponent();
        }
        #endregion
    }
}
