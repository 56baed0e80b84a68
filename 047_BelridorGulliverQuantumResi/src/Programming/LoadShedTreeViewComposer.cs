/*
 * Supplies the Load Shed step list screen, and the attribute limits it to the QuantumProcessor
 * product type. The composer resolves the view, while its view model reacts to the program-action
 * selector. When DefineLoadShed becomes the action in the LoadShed UI context, the view model
 * finds the press preset of the first processor system's load-shedding programming model. It then
 * publishes an ObjectSelectedEvent for that preset, so screens listening in that context show it
 * as the current selection.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming;

/// <summary>
/// Provides the ViewComposition services for the <see cref="LoadShedTreeView"/> and
/// data workflow for the LoadShedTreeViewModel.
/// </summary>
/// <remarks>
/// This class is a ViewComposer of the configurable MVC implementation. It provides
/// the main View, a list of Load Shed items.
/// </remarks>
[ValidProductTypes(ProductTypes = [ProductType.QuantumProcessor,])]
public class LoadShedTreeViewComposer : ViewComposer
{
    public LoadShedTreeViewComposer (LoadShedTreeViewModel viewModel)
        : base (viewModel)
    {
    }

    /// <summary>
    /// The view is obtained from the service locator by type instead of with new, because
    /// LoadShedTreeView's constructor needs a UIContext that this composer does not hold.
    /// </summary>
    protected override IView CreateView() => ServiceLocator.GetView (typeof (LoadShedTreeView));
}

/// <summary>
/// <see cref="LoadShedTreeViewModel"/> is the main ViewModel in the <see cref="LoadShedTreeViewComposer"/>
/// configurable MVC implementation. When the Load Shed program action becomes active, it selects
/// the Load Shed preset of the processor system.
/// </summary>
public class LoadShedTreeViewModel : Common.ProcessorSystemAwareViewModelBase
{
    #region methods

    public LoadShedTreeViewModel()
    {
    }

    public override void Initialize()
    {
        base.Initialize ();
    }

    #region command methods

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands ();
    }

    #endregion command methods

    /// <summary>
    /// Calling the base first keeps the inherited subscriptions, and this method adds only the
    /// program-action listener.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Both conditions must hold: the action is DefineLoadShed, and this view model's own
        // UIContext is LoadShed. Otherwise the handler is not called, so instances in other
        // contexts ignore the event.
        SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged,
            (args => 
                args.Data == ProgramAction.DefineLoadShed && UIContext == QuantumResiUIContext.LoadShed));
    }

    private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
    {
        var action = eventArgs.Data;
        // Only the first processor system is used. First throws if the collection is empty, and
        // the cast throws if its load-shedding programming model is not a
        // DualActionProgrammingModel. The press preset is mapped to its cached model view, and the
        // event args carry this view model's UIContext.
        var selectEvent = new UIEventArgs(UIContext, ModelViewCache
            .GetModelView<PresetModelView>(((DualActionProgrammingModel)ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection.First().LoadShedding.ProgrammingModel).PressPreset));
        // Publishing the selection event lets listeners that filter on the LoadShed context treat
        // the press preset as selected.
        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectEvent);
    }

    #endregion methods
}
