/*
 * Drives the assignment tree and grid used to define shared scenes. It narrows the assignable
 * types by product type and allows area filtering only on Quantum or MyRoom products. It takes the
 * parent area from the selected preset, falling back to the root area when that area is not
 * templated. Selections from the Define Shared Scenes context update the area and the programming
 * data, and choosing the Program tab always switches back to current-area selection.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Common
{
	public class SharedScenesAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
	{
		#region constructors

		public SharedScenesAssignableObjectTreeViewModel() : base()
		{
		}

		#endregion //constructors

		public override ProgramAction SupportedProgramAction
		{
			get
			{
				return ProgramAction.DefineSharedScene;
			}
		}

		public override bool FilteringByAreaSupported
		{
			get
			{
				// Both the base rule and the product check must hold, whereas the sequence tree
				// replaces the base rule for sequences.
				return base.FilteringByAreaSupported && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
			}
		}

		public override ICollection<AssignObjectType> AssignableObjectTypeList
		{
			get
			{
				List<AssignObjectType> assignableObjects = base.AssignableObjectTypeList.ToList();
				// In quantum, shades, custom domain will not be supported in shared scene.
				assignableObjects.Remove(AssignObjectType.Shade);
				assignableObjects.Remove(AssignObjectType.Occupancy);
				// Due to limitation in Conditional action we should not have reference in this grid!
				if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
				{
				    // Keypads and remote systems are removed only for Quantum, standalone or
				    // MyRoom products; shades and occupancy are removed for every product.
				    assignableObjects.Remove(AssignObjectType.Keypad);
				    assignableObjects.Remove(AssignObjectType.RemoteSystem);
                }

				return assignableObjects;
			}
		}

		protected override void OnObjectDeSelected(UIEventArgs eventArguments)
		{
			if (eventArguments.UIContext == this.UIContext || eventArguments.UIContext == QuantumResiUIContext.DefineSharedScenes)
			{
				// Unlike the sequence tree, this handles the deselection before calling the base.
				OnDeselectingProgrammingModelView(eventArguments);	
			}

			base.OnObjectDeSelected(eventArguments);
		}

		public override AreaModelView ParentArea
		{
			get
			{
				AreaModelView area = null;
				if (SelectedPresetModelView != null)
				{
					// A preset under a non-templated area reports the root area of the selected
					// root area parent instead; with no preset selected, the result is null.
					area = SelectedPresetModelView.AncestorArea;
					if (area.IsNonTemplatedArea)
					{
						area = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
					}
				}

				return area;
			}
		}

		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			if (eventArguments.UIContext == QuantumResiUIContext.DefineSharedScenes)
			{
				if (eventArguments.Data is AreaModelView)
				{
					OnAreaChanged(eventArguments);
				}

				// Runs for every Define Shared Scenes selection, including the area selections
				// handled just above.
				OnUpdateProgrammingDataModelView(eventArguments);
			}
			else if (eventArguments.UIContext == UIContext.Application)
			{
				ApplicationMainTab tab = eventArguments.Data as ApplicationMainTab;
				if (tab != null && tab == ApplicationMainTab.Program)
				{
					OnProgramMainTabSelected(eventArguments);
				}
			}
			base.OnObjectSelected(eventArguments);
		}

		protected override void OnProgramMainTabSelected(UIEventArgs eventArguments)
		{
			// Goes through the IsCurrentAreaSelected property rather than the field the sequence
			// tree sets, and does so before the base handling runs.
			IsCurrentAreaSelected = true;
			base.OnProgramMainTabSelected(eventArguments);
		}
	}
}
#pragma warning restore 1591
