/*
 * Holds the layout of the programming workspace: which side panels are visible and where the
 * details panel sits in the grid. It learns the selected ProgramAction from
 * ActionSelectorChangedEvent and recomputes the layout only when the action differs from the
 * stored one. When the application's Program main tab is selected, it republishes the stored
 * action so that subscribers to the selector event resynchronise. Disposal clears the shared
 * calculator and the real-time edit helper.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{

	public class ProgrammingViewModel : ViewModelBase
	{
		private int detailsPanelColumnSpan;
		private int detailsPanelColumn;
        /// <summary>
        /// Null until the first selector change arrives, and republished as it stands when the
        /// Program tab is selected.
        /// </summary>
        protected ProgramAction selectedProgramAction;
        private AssignableObjectValueCalculator assignableObjectValueCalculator;
        private RealTimeEditViewHelper realTimeEditViewHelper;
        /// <summary>
        /// Both panels start visible, while the details column and span start at 0 until
        /// SetViewProperties first runs.
        /// </summary>
        private bool isLeftPanelVisible = true;
		private bool isRightPanelVisible = true;
		/// <summary>
		/// Each setter here and below raises a property change only when the value actually
		/// differs.
		/// </summary>
		public bool IsLeftPanelVisible
		{
			get
			{
				return isLeftPanelVisible;
			}
			set
			{
				if(isLeftPanelVisible!=value)
				{
					isLeftPanelVisible = value;
					
					RaisePropertyChangedEvent("IsLeftPanelVisible");
				}
			}
		}

		public bool IsRightPanelVisible
		{
			get
			{
				return isRightPanelVisible;
			}
			set
			{
				if(isRightPanelVisible!=value)
				{
					isRightPanelVisible = value;
					
					RaisePropertyChangedEvent("IsRightPanelVisible");
				}
			}
		}

		public int DetailsPanelColumn
		{
			get
			{
				return detailsPanelColumn;
			}
			set
			{
				if (value != detailsPanelColumn)
				{
					detailsPanelColumn = value;
					
					RaisePropertyChangedEvent("DetailsPanelColumn");
				}
			}
		}

		public int DetailsPanelColumnSpan
		{
			get
			{
				return detailsPanelColumnSpan;
			}
			set
			{
				if (value != detailsPanelColumnSpan)
				{
					detailsPanelColumnSpan = value;
					
					RaisePropertyChangedEvent("DetailsPanelColumnSpan");
				}
			}
		}

		public ProgrammingViewModel()
		{
			assignableObjectValueCalculator = Singleton<AssignableObjectValueCalculator>.Instance;
			realTimeEditViewHelper = Singleton<RealTimeEditViewHelper>.Instance;
		}

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();			
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			
			// Only Application-context selections of ApplicationMainTab.Program reach the handler.
			// Selections of other main tabs are filtered out.
			SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnProgrammingTabSelected,
																		   args =>
																			   args.UIContext == UIContext.Application &&
																			   args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Program);
			SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
		}

		/// <summary>
		/// The published event also reaches this view model's own OnProgramActionChanged, where the
		/// equal value is ignored, so the layout is not recomputed.
		/// </summary>
		private void OnProgrammingTabSelected(UIEventArgs args)
		{
			var eventArgs = new UIEventArgs<ProgramAction>(UIContext, selectedProgramAction);
			EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(eventArgs);
		}

		/// <summary>
		/// Example: switching from DefineSequences to NaturalLightOptimization stores the new
		/// action and runs SetViewProperties. A repeated NaturalLightOptimization is ignored.
		/// </summary>
		private void OnProgramActionChanged(UIEventArgs<ProgramAction> args)
		{
			if(args.Data != selectedProgramAction)
			{
				selectedProgramAction = args.Data;
				SetViewProperties();
			}
		}

		public bool IsDevicePresetVisible
		{
			get
			{
				return false;
			}
		}

		public override void Initialize()
		{
			base.Initialize();

			// For product types outside this check, shared scenes use the current area only when
			// GCUCount is above zero.
			if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				ApplicationViewModel.Instance.UseCurrentAreaSharedScenes = ProjectModelView.GetInstance.DomainModelView.GCUCount>0;
			}
		}

		/// <summary>
		/// The ShowPanel.None check comes first, so it wins over the NaturalLightOptimization case.
		/// Every other action gets the left-panel layout.
		/// </summary>
		protected virtual void SetViewProperties()
		{
			if (selectedProgramAction?.ShowPanel == ShowPanel.None)
			{
				HideLeftandRightPanel();
			}
			else if (selectedProgramAction == ProgramAction.NaturalLightOptimization)
			{
				ShowRightPanelOnly();
			}
			else
			{
				ShowLeftPanelOnly();
			}
		}

		private void HideLeftandRightPanel()
		{
			IsLeftPanelVisible = false;
			// Starting at column 0 with span 5, the details cover columns 0 through 4.
			DetailsPanelColumn = 0;
			DetailsPanelColumnSpan = 5;
			IsRightPanelVisible = false;
		}

		private void ShowLeftPanelOnly()
		{
			IsLeftPanelVisible = true;
			// Starting at column 2 with span 3, the details cover columns 2 through 4, leaving
			// columns 0 and 1 free.
			DetailsPanelColumn = 2;
			DetailsPanelColumnSpan = 3;
			IsRightPanelVisible = false;
		}

		private void ShowRightPanelOnly()
		{
			IsLeftPanelVisible = false;
			// Starting at column 0 with span 3, the details cover columns 0 through 2, leaving
			// columns 3 and 4 free.
			DetailsPanelColumn = 0;
			DetailsPanelColumnSpan = 3;
			IsRightPanelVisible = true;
		}

		protected override void OnDispose()
		{
			// Clears the state held by the calculator and helper, which are singletons and are not
			// disposed with this view model.
			base.OnDispose();
			AssignableObjectValueCalculator.ClearAll();
			Singleton<RealTimeEditViewHelper>.Instance.ClearAll();
		}

	}
}
