/*
 * Base UI Automation peer for elements that are not WPF UIElements, described through an owner
 * object. It gives neutral defaults for every AutomationPeer core method and routes GetPattern
 * through the pattern-support extensions. Bounds, clickable point and offscreen state all pass
 * through IsVisible, so a derived peer only overrides IsVisible and the IfAnyCore hooks. The three
 * sealed overrides stop derived peers from bypassing that rule.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Collections.Generic;

namespace Belridor.Gulliver.UIFramework.WpfCore.Automation
{
	public abstract class CustomAutomationPeer<TOwner> : AutomationPeer, ICustomAutomationPeer
	{
		public TOwner Owner { get; }

		protected CustomAutomationPeer(TOwner owner)
		{
			Owner = owner;
		}

		public virtual bool IsVisible => true;

		protected virtual Rect? GetBoundingRectIfAnyCore() => null;
		/// <summary>
		/// A hidden peer reports no bounds, whatever the core hook returns.
		/// </summary>
		protected Rect? GetBoundingRectIfAny() => IsVisible ? GetBoundingRectIfAnyCore() : null;

		/// <summary>
		/// The default clickable point is the centre of the core bounds, taken without the
		/// visibility check; GetClickablePointIfAny applies that check.
		/// </summary>
		protected virtual Point? GetClickablePointIfAnyCore() => GetCenterPoint(GetBoundingRectIfAnyCore());
		protected Point? GetClickablePointIfAny() => IsVisible ? GetClickablePointIfAnyCore() : null;

		/// <summary>
		/// Point is a value type and cannot be null, so NaN coordinates stand for no clickable
		/// point.
		/// </summary>
		protected static Point EmptyPoint => new(double.NaN, double.NaN);

		protected static Point? GetCenterPoint(Rect rect)
		{
			if (!rect.IsEmpty)
			{
				// Example: a rect at (10,20) sized 100 by 40 has its centre at (60,40).
				return new Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
			}
			return null;
		}
		/// <summary>
		/// A null rect becomes Rect.Empty, so both overloads end in the same null result.
		/// </summary>
		protected static Point? GetCenterPoint(Rect? rect) => GetCenterPoint(rect ?? Rect.Empty);

		protected override string GetAcceleratorKeyCore() => null;

		protected override string GetAccessKeyCore() => null;

		protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Custom;

		protected override string GetAutomationIdCore() => null;

		protected sealed override Rect GetBoundingRectangleCore() => GetBoundingRectIfAny() ?? Rect.Empty;

		/// <summary>
		/// There are no children by default, and a new empty list is returned on each call.
		/// </summary>
		protected override List<AutomationPeer> GetChildrenCore() => new();

		/// <summary>
		/// Owner.GetType on a null Owner throws here.
		/// </summary>
		protected override string GetClassNameCore() => Owner.GetType().Name;

		protected sealed override Point GetClickablePointCore() => GetClickablePointIfAny() ?? EmptyPoint;

		protected override string GetHelpTextCore() => null;

		protected override string GetItemStatusCore() => null;

		protected override string GetItemTypeCore() => null;

		protected override AutomationPeer GetLabeledByCore() => null;

		/// <summary>
		/// Interpolation gives an empty name for a null Owner and otherwise uses the owner's
		/// ToString.
		/// </summary>
		protected override string GetNameCore() => $"{Owner}";

		protected override AutomationOrientation GetOrientationCore() => AutomationOrientation.None;

		public override object GetPattern(PatternInterface patternInterface) => this.GetSupportedPattern(patternInterface);

		protected override bool HasKeyboardFocusCore() => false;

		protected override bool IsContentElementCore() => true;

		protected override bool IsControlElementCore() => true;

		protected override bool IsEnabledCore() => true;

		protected override bool IsKeyboardFocusableCore() => true;

		protected sealed override bool IsOffscreenCore() => !IsVisible;

		protected override bool IsPasswordCore() => false;

		protected override bool IsRequiredForFormCore() => false;

		protected override void SetFocusCore() { }
	}
}
