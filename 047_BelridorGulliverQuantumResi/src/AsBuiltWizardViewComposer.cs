/*
 * Builds the wizard's child regions on demand. Once the wizard view is initialized, each time a
 * lazily loaded region reports that it has loaded, its control is registered under the region
 * name. The first load of each known name also creates a composer that pairs that region's view
 * model with its view. DestroyView clears the record of created regions and detaches the handler
 * before the base teardown runs.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Interfaces;
using System.Collections.Generic;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi
{
	public class AsBuiltWizardViewComposer : CompositeViewComposer<AsBuiltWizardView>
	{
		/// <summary>
		/// Names of regions whose composer already exists, so a region that loads again gets no
		/// second composer.
		/// </summary>
		private List<string> lazyLoadedViewsNameList = new List<string>();

		public AsBuiltWizardViewComposer(AsBuiltWizardViewModel asBuiltViewModel)
			: base(asBuiltViewModel)
		{
		}

		public override void InitializeView()
		{
			base.InitializeView();
			if (base.View is ILazyLoadableView lazyLoadableView)
			{
				lazyLoadableView.ViewLoaded += new System.EventHandler<Belridor.Gulliver.UIFramework.WpfCore.Interfaces.ViewLoadedEventArg>(lazyloadableView_ViewLoaded);
			}
		}

		public override void DestroyView()
		{
			lazyLoadedViewsNameList.Clear();
			if (base.View is ILazyLoadableView lazyLoadableView)
			{
				lazyLoadableView.ViewLoaded -= new System.EventHandler<Belridor.Gulliver.UIFramework.WpfCore.Interfaces.ViewLoadedEventArg>(lazyloadableView_ViewLoaded);
			}
			base.DestroyView();
		}

		private void lazyloadableView_ViewLoaded(object sender, ViewLoadedEventArg e)
		{
			FrameworkElement frameworkElement = sender as FrameworkElement;
			RegisterControl(frameworkElement, e.ViewName);
			if (!lazyLoadedViewsNameList.Contains(e.ViewName))
			{
				lazyLoadedViewsNameList.Add(e.ViewName);
				// Unknown names are still recorded but create nothing; both load-file regions use
				// the same view type with different view models.
				switch (e.ViewName)
				{
					case "LoadQFileRegion":
						CreateViewComposer<AsBuiltLoadQFileViewModel, AsBuiltLoadFileView>(e.ViewName, null);
						break;
					case "LoadLDFileRegion":
						CreateViewComposer<AsBuiltLoadLDFileViewModel, AsBuiltLoadFileView>(e.ViewName, null);
						break;
					case "MapFloorRegion":
						CreateViewComposer<AsBuiltMapFloorViewModel, AsBuiltMapFloorView>(e.ViewName, null);
						break;
					case "MergeProjectRegion":
						CreateViewComposer<AsBuiltMergeProjectViewModel, AsBuiltMergeProjectView>(e.ViewName, null);
						break;
				}
			}
		}
	}
}
