/*
 * Tree-walk contract used to find the nearest object of a type from an element, optionally through
 * a projection such as the data context, and to read automation ids.
 */
using System;
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore.Interfaces
{
	public interface IVisualTreeHelper
	{
		DependencyObject GetParent(DependencyObject reference);

		TObject FindObject<TObject>(DependencyObject reference, Func<DependencyObject, object> searchFunc = null);

		string GetAutomationId(DependencyObject reference);
	}
}
