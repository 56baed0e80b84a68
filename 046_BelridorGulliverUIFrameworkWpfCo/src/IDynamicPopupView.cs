/*
 * View side of a popup. Content comes from a template looked up by resource name through
 * templateFinder. ShowDialogPopup returns a nullable result, and OnClickOutside lets the view
 * model react to clicks outside.
 */
using System;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// This interface takes care of the syncing between closables views and ViewModels
	/// </summary>
	public interface IDynamicPopupView
	{
		void ClosePopup();
		Action OnClickOutside { get; set; }
		bool? ShowDialogPopup();
		void ResolveContent(Func<string, System.Windows.FrameworkElement> templateFinder, string templateResourceName, string title, bool showHeader, bool enabledCancelButton);
	}
}
