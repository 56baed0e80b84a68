/*
 * Hosts the tree of objects that can be assigned in the security mode screen. Its UIContext lives
 * in the control's Resources under "UIContext", so markup in the view can reach it as a resource.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
   /// <summary>
   /// Interaction logic for SecurityModeAssignableObjectTreeView.xaml
   /// </summary>
   public sealed partial class SecurityModeAssignableObjectTreeView : UserControl, IView, IUIContextAware
   {

      #region Constructor

      /// <summary>
      /// Initializes a new instance of the SecurityModeAssignableObjectTreeView class.
      /// </summary>
      /// <param name="uiContext">UI Context</param>
      public SecurityModeAssignableObjectTreeView(UIContext uiContext)
      {
         // The context is stored before InitializeComponent so that resource lookups made while
         // the markup loads already find it.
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
            return Resources["UIContext"] as UIContext; 
         }

         private set 
         { 
            Resources["UIContext"] = value; 
         }
      }

      #endregion

   }

}
