/*
 * Code-behind for the phantom keypad picture, which hands its resource dictionary path to the base
 * class and then loads its XAML.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPhantomKeypad : RealisticControlBase 
    {
        #region Constructor(s)

        /// <summary>
        /// The path is relative to the RealisticControls folder, matching the folder this file sits
        /// in.
        /// </summary>
        private const string ResourceDictionaryName = "PhantomKeypad/PhantomKeypadResources.xaml";
        
        public RealisticPhantomKeypad()
            :base(ResourceDictionaryName)                              
        {            
            InitializeComponent();
        }

        #endregion
    }
}
