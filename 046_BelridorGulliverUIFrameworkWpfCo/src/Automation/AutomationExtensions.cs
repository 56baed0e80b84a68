/*
 * Resolves UI Automation pattern providers for custom peers. The enum overload maps each
 * PatternInterface value to its provider interface and hands off to the generic overload. That
 * overload first honours an IAutomationPatternSupport<T> declaration and otherwise tests whether
 * the peer itself implements the provider interface. A null result tells UI Automation the pattern
 * is not offered.
 */
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;

namespace Belridor.Gulliver.UIFramework.WpfCore.Automation
{
	public static class AutomationExtensions
	{
		public static TPattern GetSupportedPattern<TPattern>(this ICustomAutomationPeer peer)
			where TPattern : class
		{
			// A peer that implements IAutomationPatternSupport<TPattern> decides for itself, and
			// that answer wins even if the peer also implements TPattern directly. So
			// IsPatternSupported returning false hides a provider the peer does implement.
			if (peer is IAutomationPatternSupport<TPattern> support)
			{
				if (!support.IsPatternSupported)
				{
					return null;
				}
				return support.GetPatternImplementation();
			}
			// Without that interface, support simply means the peer implements TPattern; for
			// example, a peer implementing IInvokeProvider returns itself for Invoke.
			return peer as TPattern;
		}

		public static object GetSupportedPattern(this ICustomAutomationPeer peer, PatternInterface patternInterface)
		{
			// Any PatternInterface value not listed below falls to the last arm and yields null,
			// which reports the pattern as unsupported.
			return patternInterface switch
			{
				PatternInterface.Invoke => GetSupportedPattern<IInvokeProvider>(peer),
				PatternInterface.Selection => GetSupportedPattern<ISelectionProvider>(peer),
				PatternInterface.Value => GetSupportedPattern<IValueProvider>(peer),
				PatternInterface.RangeValue => GetSupportedPattern<IRangeValueProvider>(peer),
				PatternInterface.Scroll => GetSupportedPattern<IScrollProvider>(peer),
				PatternInterface.ScrollItem => GetSupportedPattern<IScrollItemProvider>(peer),
				PatternInterface.ExpandCollapse => GetSupportedPattern<IExpandCollapseProvider>(peer),
				PatternInterface.Grid => GetSupportedPattern<IGridProvider>(peer),
				PatternInterface.GridItem => GetSupportedPattern<IGridItemProvider>(peer),
				PatternInterface.MultipleView => GetSupportedPattern<IMultipleViewProvider>(peer),
				PatternInterface.Window => GetSupportedPattern<IWindowProvider>(peer),
				PatternInterface.SelectionItem => GetSupportedPattern<ISelectionItemProvider>(peer),
				PatternInterface.Dock => GetSupportedPattern<IDockProvider>(peer),
				PatternInterface.Table => GetSupportedPattern<ITableProvider>(peer),
				PatternInterface.TableItem => GetSupportedPattern<ITableItemProvider>(peer),
				PatternInterface.Toggle => GetSupportedPattern<IToggleProvider>(peer),
				PatternInterface.Transform => GetSupportedPattern<ITransformProvider>(peer),
				PatternInterface.Text => GetSupportedPattern<ITextProvider>(peer),
				PatternInterface.ItemContainer => GetSupportedPattern<IItemContainerProvider>(peer),
				PatternInterface.VirtualizedItem => GetSupportedPattern<IVirtualizedItemProvider>(peer),
				PatternInterface.SynchronizedInput => GetSupportedPattern<ISynchronizedInputProvider>(peer),
				_ => null,
			};
		}
	}
}
