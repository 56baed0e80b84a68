/*
 * Assembles the three-step engraving order wizard from its billing, submission and processing
 * composers, which the constructor hands to the base wizard composer in that order. The
 * constructor also names each step view and gives the view model a matching page list with
 * translated titles, so view names and page entries must stay identical strings. Page selection
 * events reach PageSelectionChanged only when they carry this wizard's UI context. CreateView
 * obtains the view from the service locator.
 */
namespace Belridor.Gulliver.QuantumResi
{
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.QuantumResi.Common.Wizard;
	using Belridor.Gulliver.UIFramework.WpfCore;
	using Belridor.Gulliver.UIFramework.WpfCore.Events;

	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A view composer that is responsible for creating and setting up the EngravingManagerWizardView
	/// </summary>
	public class EngravingManagerWizardViewComposer : WizardViewComposer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EngravingManagerWizardViewComposer"/> class.
		/// </summary>
		/// <param name="engravingManagerWizardViewModel">The EngravingManager wizard view model.</param>
		/// <param name="engravingOrderBillingDetailsViewComposer">Composer for the EngravingOrderBillingDetailsView.</param>
		/// <param name="engravingOrderSubmissionViewComposer">The EngravingOrderSubmissionViewComposer.</param>
		/// <param name="engravingOrderProcessingViewComposer">Composer for the EngravingOrderProcessingView.</param>
		public EngravingManagerWizardViewComposer(
			EngravingManagerWizardViewModel engravingManagerWizardViewModel,
										      ViewComposer<EngravingOrderBillingDetailsViewModel, EngravingOrderBillingDetailsView> engravingOrderBillingDetailsViewComposer,
			EngravingOrderSubmissionViewComposer engravingOrderSubmissionViewComposer,
			ViewComposer<EngravingOrderProcessingViewModel, EngravingOrderProcessingView> engravingOrderProcessingViewComposer)
			: base(engravingManagerWizardViewModel, engravingOrderBillingDetailsViewComposer, engravingOrderSubmissionViewComposer, engravingOrderProcessingViewComposer)
		{
			// These names are the keys that the PageInfo entries below refer to; renaming one
			// without the other breaks the link between a page and its view.
			engravingOrderBillingDetailsViewComposer.ViewName = "EngravingOrderBillingDetailsView";
			engravingOrderSubmissionViewComposer.ViewName = "EngravingOrderSubmissionView";
			engravingOrderProcessingViewComposer.ViewName = "EngravingOrderProcessingView";

			// List order sets step order: billing details first, order submission second, order
			// processing third. Each title is looked up once, here.
			IList<PageInfo> pages = new List<PageInfo>();
			pages.Add(new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.EngravingManagerBillingDetailsDisplayName), "EngravingOrderBillingDetailsView"));
			pages.Add(new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.EngravingManagerOrderSubmissionDisplayName), "EngravingOrderSubmissionView"));
			pages.Add(new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.EngravingOrderProcessingStepDisplayName), "EngravingOrderProcessingView"));

			engravingManagerWizardViewModel.Pages = pages;
		}

		/// <summary>
		/// Configures the event subscriptions.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			// WizardPageSelected is not specific to this wizard, so the filter keeps only events
			// whose UIContext is EngravingManagerWizard.
			EventMessenger.SubscribeToUICommunicationEvent(
				this,
				new Action<UICommunicationEventArgs>(this.PageSelectionChanged),
				(UICommunicationType)QuantumResiUICommunicationType.WizardPageSelected,
				args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.EngravingManagerWizard);
		}

		/// <summary>
		/// Creates the view that this composer sets up.
		/// </summary>
		/// <remarks>
		///  The view itself is created by the service locator layer.
		/// </remarks>
		/// <returns>the view created by the service locator layer</returns>
		protected override IView CreateView()
		{
			return this.ServiceLocator.GetView(typeof(EngravingManagerWizardView));
		}
	}
}
