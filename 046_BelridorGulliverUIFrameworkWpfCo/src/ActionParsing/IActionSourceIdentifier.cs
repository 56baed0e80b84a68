/*
 * Contract for naming the action behind a clicked element; it returns an empty string when nothing
 * is found.
 */
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	public interface IActionSourceIdentifier
	{
		string IdentifyActionSource(DependencyObject originalSource);
	}
}
