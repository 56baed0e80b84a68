/*
 * Hosts the preset assignment grid of the security mode screen. The UIContext given to the
 * constructor is kept in the control's Resources under "UIContext" and read back from there.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using UserControl = System.Windows.Controls.UserControl;

namespace Belridor.Gulliver.QuantumResi.Programming
{
   /// <summary>
   /// Interaction logic for SecurityModePresetAssignmentGridView.xaml
   /// </summary>
   public sealed partial class SecurityModePresetAssignmentGridView : UserControl, IView, IUIContextAware
   {
      #region Constructor

      /// <summary>
      /// Initializes a new instance of the SecurityModePresetAssignmentGridView class.  
      /// </summary>
      /// <param name="uiContext">UI Context</param>
      public SecurityModePresetAssignmentGridView(UIContext uiContext)
      {
         // Stored before InitializeComponent so that lookups of "UIContext" made while the markup
         // loads find the context.
         this.UIContext = uiContext;
         this.InitializeComponent();
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets the UI context.
      /// </summary>
      public UIContext UIContext
      {
         get 
         { 
            // The as cast returns null, rather than throwing, when the entry is missing or holds
            // something other than a UIContext.
            return this.Resources["UIContext"] as UIContext; 
         }

         private set 
         { 
            this.Resources["UIContext"] = value; 
         }
      }

      #endregion
   }
}
