/*
 * WPF view that shows transfer details. It stores its UIContext in its own resource dictionary and
 * exposes a resolver that hands out named resource elements bound to the view's data context. The
 * composer obtains this view from the service locator by type and view name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
	public partial class TransferDetailsView : UserControl, IView, IUIContextAware
	{
		/// <summary>
		/// Registered without metadata, so the value is null until the constructor assigns
		/// GetResource.
		/// </summary>
		public static readonly DependencyProperty DynamicViewTemplateResolverDependencyProperty
			= DependencyProperty.Register("DynamicViewTemplateResolver", typeof(Func<string, FrameworkElement>), typeof(TransferDetailsView));

		public TransferDetailsView(UIContext uiContext)
		{
			this.UIContext = uiContext;
			this.InitializeComponent();
			// Exposes the resource lookup as a dependency property so markup can bind to it.
			// handed on to the view model, which builds its popups' content with it (its DynamicMessageContentResolver)
			SetBinding(DynamicViewTemplateResolverDependencyProperty, new System.Windows.Data.Binding("DynamicMessageContentResolver") { Mode = System.Windows.Data.BindingMode.OneWayToSource });
			this.DynamicViewTemplateResolver = GetResource;
		}

		public UIContext UIContext
		{
			get { return this.Resources["UIContext"] as UIContext; }
			private set { this.Resources["UIContext"] = value; }
		}

		object IView.DataContext
		{
			get { return this.DataContext; }
			set { this.DataContext = value; }
		}

		/// <summary>
		/// Wired through the list item style's Loaded setter, so each list item is brought into
		/// view as it loads.
		/// </summary>
		private void BringListViewItemIntoView(object sender, RoutedEventArgs e)
		{
			if(sender is ListViewItem)
			{
				UtilityFunctions.BringIntoView(sender as FrameworkElement);
			}
		}

		public Func<string, FrameworkElement> DynamicViewTemplateResolver
		{
			get { return GetValue(DynamicViewTemplateResolverDependencyProperty) as Func<string, FrameworkElement>; }
			set { SetValue(DynamicViewTemplateResolverDependencyProperty, value); }
		}

		public FrameworkElement GetResource(string resourceName)
		{
			var element = Resources[resourceName] as FrameworkElement;
			// Gives the looked-up element the view's current DataContext so its bindings resolve
			// against the same model as the view.
			element.DataContext = this.DataContext;
			return element;
		}
	}

	public class TransferDetailsViewComposer : ViewComposer
	{
		public TransferDetailsViewComposer(TransferDetailsViewModel transferDetailsViewModel)
			: base(transferDetailsViewModel)
		{

		}

		protected override IView CreateView()
		{
			return this.ServiceLocator.GetView(typeof(TransferDetailsView), this.ViewName);
		}
	}
}
