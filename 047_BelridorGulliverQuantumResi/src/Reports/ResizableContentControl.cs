/*
 * Hosts content on a Canvas and lets the user move it or resize it from any edge, using drag
 * deltas that arrive through the DragDeltaChanged command. The size itself lives in a
 * UniformWrapPanelSizeProvider. Each resize step first clears the provider's IsChildLayoutUpdated
 * flag, and once that flag turns true again the provider's change handler forces a layout pass and
 * pulls the control back inside the canvas width. Moves and resizes are clamped against the parent
 * Canvas, which is found and watched from the Loaded event, so the control must sit inside a
 * Canvas.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ResizableContentControl : ContentControl
{
	private const string resourceDictionaryName = "Resources/ResizableContentControlResources.xaml";

	public static readonly DependencyProperty BorderWidthroperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(ResizableContentControl), new UIPropertyMetadata(5.0));

	/// <summary>
	/// Static, so every instance merges the same lazily loaded dictionary instead of loading the
	/// XAML again for each control.
	/// </summary>
	private static ResourceDictionary resourceDictionary;

	private Canvas parentCanvas;

	private UniformWrapPanelSizeProvider wrapPanelSizeProvider;

	public double BorderWidth
	{
		get
		{
			return (double)GetValue(BorderWidthroperty);
		}
		set
		{
			SetValue(BorderWidthroperty, value);
		}
	}

	public ResourceDictionary Resource
	{
		get
		{
			if (resourceDictionary == null)
			{
				resourceDictionary = new ResourceDictionary
				{
					Source = new Uri(Assembly.GetExecutingAssembly().GetName().Name + ";component/" + resourceDictionaryName, UriKind.Relative)
				};
			}
			return resourceDictionary;
		}
	}

	public UniformWrapPanelSizeProvider WrapPanelSizeProvider
	{
		get
		{
			if (wrapPanelSizeProvider == null)
			{
				wrapPanelSizeProvider = new UniformWrapPanelSizeProvider();
				// The provider has only just been created, so the detach does nothing. The attach
				// is the step that matters.
				wrapPanelSizeProvider.PropertyChanged -= new PropertyChangedEventHandler(WrapPanelSizeProvider_PropertyChanged);
				wrapPanelSizeProvider.PropertyChanged += new PropertyChangedEventHandler(WrapPanelSizeProvider_PropertyChanged);
			}
			return wrapPanelSizeProvider;
		}
	}

	public ICommand DragDeltaChanged { get; private set; }

	public ResizableContentControl()
	{
		base.Loaded += ResizableContentControl_Loaded;
		DragDeltaChanged = new DelegateCommand<object>(OnDragDeltaChanged);
		base.MinHeight = 5.0;
		base.MinWidth = 5.0;
		base.Resources.MergedDictionaries.Add(Resource);
	}

	/// <summary>
	/// Acts only once the provider reports that the child layout has updated, so changes made
	/// during a drag, which clear that flag, are not handled here. If the right edge has run past
	/// the canvas and the width fits, the control is pulled left. For example, a canvas of 500, a
	/// width of 200 and a left of 400 give a new left of 300.
	/// </summary>
	private void WrapPanelSizeProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (wrapPanelSizeProvider.IsChildLayoutUpdated)
		{
			InvalidateMeasure();
			InvalidateArrange();
			UpdateLayout();
			double left = Canvas.GetLeft(this);
			if (parentCanvas != null && left + wrapPanelSizeProvider.Width > parentCanvas.ActualWidth && parentCanvas.ActualWidth - wrapPanelSizeProvider.Width > 0.0)
			{
				Canvas.SetLeft(this, parentCanvas.ActualWidth - wrapPanelSizeProvider.Width);
			}
		}
	}

	private void ResizableContentControl_Loaded(object sender, RoutedEventArgs e)
	{
		// Detaches at once so the ancestor lookup and the SizeChanged subscription happen only on
		// the first load.
		base.Loaded -= ResizableContentControl_Loaded;
		parentCanvas = Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework.Utilities.FindAncestor(typeof(Canvas), this) as Canvas;
		parentCanvas.SizeChanged += ParentCanvas_SizeChanged;
	}

	/// <summary>
	/// When the canvas shrinks past the control's top or left, the control is snapped so that its
	/// bottom or right edge meets the canvas edge.
	/// </summary>
	private void ParentCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
	{
		if (base.IsLoaded)
		{
			if (Canvas.GetTop(this) > e.NewSize.Height)
			{
				Canvas.SetTop(this, parentCanvas.ActualHeight - base.ActualHeight);
			}
			if (Canvas.GetLeft(this) > e.NewSize.Width)
			{
				Canvas.SetLeft(this, parentCanvas.ActualWidth - base.ActualWidth);
			}
		}
	}

	private void OnDragDeltaChanged(object parameter)
	{
		// Expects a two-element array holding a ResizeMode and a DragDeltaEventArgs. Any other
		// parameter is ignored silently.
		if (parameter is object[] array && array.Length == 2)
		{
			object obj = array[0];
			DragDeltaEventArgs obj2 = array[1] as DragDeltaEventArgs;
			if (obj is ResizeMode && obj2 != null)
			{
				switch ((ResizeMode)obj)
				{
				case ResizeMode.Top:
					ResizeTop(obj2);
					break;
				case ResizeMode.Right:
					ResizeRight(obj2);
					break;
				case ResizeMode.Bottom:
					ResizeBottom(obj2);
					break;
				case ResizeMode.Left:
					ResizeLeft(obj2);
					break;
				case ResizeMode.All:
					ResizeAll(obj2);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Dragging the top edge moves the top and changes the height in the opposite direction, so the
	/// bottom edge stays put.
	/// </summary>
	private void ResizeTop(DragDeltaEventArgs eventArgs)
	{
		if (!double.IsInfinity(WrapPanelSizeProvider.MinHeight))
		{
			double top = Canvas.GetTop(this);
			double num = top + eventArgs.VerticalChange;
			if (wrapPanelSizeProvider.Height - eventArgs.VerticalChange > WrapPanelSizeProvider.MinHeight)
			{
				wrapPanelSizeProvider.IsChildLayoutUpdated = false;
				if (num > 0.0)
				{
					wrapPanelSizeProvider.Height -= eventArgs.VerticalChange;
					Canvas.SetTop(this, num);
				}
				else
				{
					// The drag would pass the canvas top, so the top is pinned at 0.1 and the
					// height grows by the distance moved. For example, a top of 20 and a drag of
					// −30 give a top of 0.1 and a height 19.9 larger.
					wrapPanelSizeProvider.Height += top - 0.1;
					Canvas.SetTop(this, 0.1);
				}
			}
			else
			{
				wrapPanelSizeProvider.IsChildLayoutUpdated = false;
				// Shrinking below MinHeight clamps the height and moves the top down by the
				// excess, so the bottom stays fixed. For example, a height of 50, a MinHeight of
				// 30 and a top of 10 give a top of 30 and a height of 30.
				Canvas.SetTop(this, top + (wrapPanelSizeProvider.Height - WrapPanelSizeProvider.MinHeight));
				wrapPanelSizeProvider.Height = WrapPanelSizeProvider.MinHeight;
			}
		}
	}

	private void ResizeRight(DragDeltaEventArgs eventArgs)
	{
		double left = Canvas.GetLeft(this);
		// The drag is applied only while left plus the horizontal change stays within the canvas
		// width minus the control's own width.
		if (!double.IsInfinity(WrapPanelSizeProvider.MinWidth) && !(left + eventArgs.HorizontalChange > parentCanvas.ActualWidth - base.ActualWidth))
		{
			wrapPanelSizeProvider.IsChildLayoutUpdated = false;
			if (wrapPanelSizeProvider.Width + eventArgs.HorizontalChange > WrapPanelSizeProvider.MinWidth)
			{
				wrapPanelSizeProvider.Width += eventArgs.HorizontalChange;
			}
			else
			{
				wrapPanelSizeProvider.Width = WrapPanelSizeProvider.MinWidth;
			}
		}
	}

	private void ResizeBottom(DragDeltaEventArgs eventArgs)
	{
		double top = Canvas.GetTop(this);
		if (!double.IsInfinity(WrapPanelSizeProvider.MinHeight) && !(top + eventArgs.VerticalChange > parentCanvas.ActualHeight - base.ActualHeight))
		{
			wrapPanelSizeProvider.IsChildLayoutUpdated = false;
			if (wrapPanelSizeProvider.Height + eventArgs.VerticalChange > WrapPanelSizeProvider.MinHeight)
			{
				wrapPanelSizeProvider.Height += eventArgs.VerticalChange;
			}
			else
			{
				wrapPanelSizeProvider.Height = WrapPanelSizeProvider.MinHeight;
			}
		}
	}

	private void ResizeLeft(DragDeltaEventArgs eventArgs)
	{
		if (!double.IsInfinity(WrapPanelSizeProvider.MinWidth))
		{
			double left = Canvas.GetLeft(this);
			double num = left + eventArgs.HorizontalChange;
			if (wrapPanelSizeProvider.Width - eventArgs.HorizontalChange > WrapPanelSizeProvider.MinWidth)
			{
				wrapPanelSizeProvider.IsChildLayoutUpdated = false;
				if (num > 0.0)
				{
					wrapPanelSizeProvider.Width -= eventArgs.HorizontalChange;
					Canvas.SetLeft(this, num);
				}
				else
				{
					// Mirrors ResizeTop: the left is pinned at 0.1, and the width grows by the old
					// left so the right edge stays fixed.
					wrapPanelSizeProvider.Width += left - 0.1;
					Canvas.SetLeft(this, 0.1);
				}
			}
			else
			{
				wrapPanelSizeProvider.IsChildLayoutUpdated = false;
				Canvas.SetLeft(this, left + wrapPanelSizeProvider.Width - WrapPanelSizeProvider.MinWidth);
				wrapPanelSizeProvider.Width = WrapPanelSizeProvider.MinWidth;
			}
		}
	}

	/// <summary>
	/// Moves without resizing and clamps each axis on its own. A move to the left or up is always
	/// accepted while the new position is positive. A move past the far edge pins the control to
	/// that edge. A negative position is pinned at 0.1. For example, a canvas of 500, a width of
	/// 100, a left of 350 and a drag of 80 give a left of 400.
	/// </summary>
	private void ResizeAll(DragDeltaEventArgs eventArgs)
	{
		double left = Canvas.GetLeft(this);
		double top = Canvas.GetTop(this);
		double num = Canvas.GetLeft(this) + eventArgs.HorizontalChange;
		double num2 = Canvas.GetTop(this) + eventArgs.VerticalChange;
		if (num > 0.0)
		{
			if (left > num || num < parentCanvas.ActualWidth - base.ActualWidth)
			{
				Canvas.SetLeft(this, num);
			}
			else if (parentCanvas.ActualWidth - base.ActualWidth > 0.0)
			{
				Canvas.SetLeft(this, (!(num < 0.0)) ? (parentCanvas.ActualWidth - base.ActualWidth) : 0.1);
			}
		}
		else if (parentCanvas.ActualWidth - base.ActualWidth > 0.0)
		{
			Canvas.SetLeft(this, (!(num <= 0.0)) ? (parentCanvas.ActualWidth - base.ActualWidth) : 0.1);
		}
		if (num2 > 0.0)
		{
			if (top > num2 || num2 < parentCanvas.ActualHeight - base.ActualHeight)
			{
				Canvas.SetTop(this, num2);
			}
			else if (parentCanvas.ActualHeight - base.ActualHeight > 0.0)
			{
				Canvas.SetTop(this, (!(num2 < 0.0)) ? (parentCanvas.ActualHeight - base.ActualHeight) : 0.1);
			}
		}
		else if (parentCanvas.ActualHeight - base.ActualHeight > 0.0)
		{
			Canvas.SetTop(this, (!(num2 <= 0.0)) ? (parentCanvas.ActualHeight - base.ActualHeight) : 0.1);
		}
	}
}
