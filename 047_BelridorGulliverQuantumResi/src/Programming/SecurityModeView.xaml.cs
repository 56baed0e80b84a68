/*
 * Outer view of the security mode screen, whose markup holds a single SecurityModeDetail content
 * control. The UIContext passed to the constructor is kept in Resources under "UIContext" and read
 * back from there, so the markup can reach it as a resource.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
   /// <summary>
   /// Interaction logic for SecurityModeView.xaml
   /// </summary>
   public sealed partial class SecurityModeView : UserControl, IView, IUIContextAware
   {
      #region Constructor

      /// <summary>
      /// Initializes a new instance of the SecurityModeView class.
      /// </summary>
      /// <param name="uiContext">UI Context</param>
      public SecurityModeView(UIContext uiContext)
      {
         // Stored before InitializeComponent so that lookups made while the markup loads find the
         // context.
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
