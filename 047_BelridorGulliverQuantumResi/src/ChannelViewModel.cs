/*
 * Finds processors that own CCX links with no channel, and, when the V26_0 flag is on, also
 * processors that own CCA links with no RF channel. It gives those links default channels, and
 * gives the CCA links subnet addresses too. It then lets the user pick a different channel for the
 * selected link. The ChannelUpdate UI event opens the dialog: it builds the processor list and
 * selects the first processor, which in turn selects that processor's first link. The processor
 * list is cached until Done or Dispose clears it, so defaults are worked out once per opening.
 */
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi;

[BelridorLogging]
public class ChannelViewModel : ViewModelBase
{
    private IEnumerable<ProcessorModelView>? processors;
    /// <summary>
    /// Built on first access of CcxChannelChangeViewModel; its ChannelChangeStrategy is passed to
    /// every CCX channel update.
    /// </summary>
    private readonly Lazy<CcxChannelChangeViewModel> ccxChannelChangeViewModel = new(() => new CcxChannelChangeViewModel(new AppMonitorAdapter()));
    private ProcessorModelView? selectedProcessor;
    private LinkModelView? selectedLink;
    /// <summary>
    /// Set when any default assignment comes back as Random; only CleanUp resets it.
    /// </summary>
    private bool isRandomChannelAssigned;

    public ChannelViewModel()
    {
        // The sequencer is tied to this view model's Dispatcher and is passed to each
        // CcxChannelChangeManager.
        Sequencer = new DefaultWorkSequencer(Dispatcher);
    }
    public DelegateCommand<object> DoneCommand { get; private set; }

    private static ILogger<ChannelViewModel> Log => BelridorLogging<ChannelViewModel>.Log;

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        DoneCommand = new DelegateCommand<object>(CloseChannelSelectionView);
    }
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Only ChannelUpdate communication events open the selection; other communication types
        // are ignored here.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpeningChannelSelection, (UICommunicationType)QuantumResiUICommunicationType.ChannelUpdate);
    }

    public IWorkSequencer Sequencer { get; set; }
    public CcxChannelChangeViewModel CcxChannelChangeViewModel => ccxChannelChangeViewModel.Value;

    public IEnumerable<ProcessorModelView>? Processors
    {
        get
        {
            // The list is built only while the field is null, which holds at first use and again
            // after CleanUp.
            if (processors == null)
            {
                IEnumerable<Processor> processorsList = (from pl in Project.Fetch().GetPegasusLinks()
                                                         where pl.Channel == null
                                                         select pl.GetOwnerLinkNode().BelridorParent).OfType<Processor>();

                // Coexistence - also include processors that own CCA links with a blank channel
                if (FeatureFlagType.V26_0.IsFeatureFlagEnabled())
                {
                    IEnumerable<Processor> cca0ChannelOnlyProcessors = (from link in Project.Fetch().GetCcaLinks()
                                                                        where link.SystemRFChannel == null
                                                                        select link.GetOwnerLinkNode().BelridorParent).OfType<Processor>();

                    // Union removes duplicates, so a processor that owns both a blank CCX link and
                    // a blank CCA link appears once.
                    processorsList = processorsList.Union(cca0ChannelOnlyProcessors);
                }

                // ToList must run before the default-channel calls below, because the queries
                // above are deferred and filter on a null channel. If defaults were assigned
                // first, every link would already have a channel and the list would come out
                // empty.
                processors = processorsList.Select(processor => ModelViewCache.GetModelView<ProcessorModelView>(processor)).ToList();
                SetDefaultChannelsForCCXLinks();
                SetDefaultChannelsForCCALinks();
            }

            return processors;
        }
    }


    public ProcessorModelView? SelectedProcessor
    {
        get => selectedProcessor;
        set
        {
            if (selectedProcessor != value)
            {
                selectedProcessor = value;
                RaisePropertyChangedEvent(nameof(SelectedProcessor));
                RaisePropertyChangedEvent(nameof(Links));
                // Changing the processor always moves the selection to its first link, or to null
                // if it has none, which also refreshes SelectedChannel.
                SelectedLink = Links?.FirstOrDefault();
            }
        }
    }

    public IEnumerable<LinkModelView>? Links => GetLinkCollection();

    public LinkModelView? SelectedLink
    {
        get => selectedLink;
        set
        {
            if (selectedLink != value)
            {
                selectedLink = value;
                RaisePropertyChangedEvent(nameof(SelectedLink));
                RaisePropertyChangedEvent(nameof(SelectedChannel));
            }
        }
    }

    public byte? SelectedChannel
    {
        get
        {
            // A3 links keep their channel in SystemRFChannel, while CCX links expose it through
            // PegasusLinkModelView.Channel; any other link shows no channel.
            if (SelectedLink?.LinkType == LinkType.A3)
            {
                return SelectedLink?.SystemRFChannel;
            }

            if (SelectedLink is PegasusLinkModelView pegasusLinkModelView)
            {
                return pegasusLinkModelView.Channel;
            }

            return null;
        }

        set
        {
            // A null value, or the same value, changes nothing.
            if (value.HasValue && SelectedChannel != value)
            {
                ChangeSelectedChannel(value.Value);
            }
            // The notification is raised in every case, so the binding reads the stored channel
            // again even when no change was applied.
            RaisePropertyChangedEvent(nameof(SelectedChannel));
        }
    }
    public bool IsRandomChannelAssigned => isRandomChannelAssigned;

    private void OnOpeningChannelSelection(UICommunicationEventArgs eventArgs)
    {
        Log.LogInformation("ChannelViewModel | Opening Channel Selection View");
        RaisePropertyChangedEvent(nameof(Processors));
        RaisePropertyChangedEvent(nameof(IsRandomChannelAssigned));
        SelectedProcessor = Processors?.FirstOrDefault();
    }

    private void SetDefaultChannelsForCCXLinks()
    {
        // Takes every CCX link in the project with no channel, whichever processor owns it.
        IEnumerable<PegasusLink> links = Project.Instance.GetPegasusLinks().Where(pl => pl.Channel == null);
        if (!links.Any())
        {
            Log.LogInformation("ChannelViewModel | No CCX Links to set default channels on.");
            return;
        }

        if (GulliverConfiguration.Instance.ProductType == ProductType.PlaceLighting)
        {
            // The modulas provider is installed only for PlaceLighting; for other product types,
            // whatever provider is already registered is used.
            CcxDefaultChannelProvider.SetProvider(new CcxModulasBaseChannelProvider(ApplicationViewModel.Instance.IsLocalProject));
        }

        foreach (PegasusLink link in links)
        {
            if (link != null)
            {
                (ChannelInfo nextChannelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType) = CcxDefaultChannelProvider.GetProvider().GetNextChannelInfo();
                link.Channel = nextChannelInfo.Channel;
                if (defaultChannelAssignmentType == DefaultChannelAssignmentType.RandomChannelAssignment)
                {
                    isRandomChannelAssigned = true;
                }
            }
        }
    }

    private void SetDefaultChannelsForCCALinks()
    {
        IEnumerable<Link> links = Project.Instance.GetCcaLinks().Where(l => l.SystemRFChannel == null);
        if (!links.Any())
        {
            Log.LogInformation("ChannelViewModel | No CCA Links to set default channels on.");
            return;
        }

        // One floors-and-rooms info provider is shared by the channel provider and the subnet
        // provider.
        PlaceFloorsAndRoomsInfoProvider placeFloorsAndRoomsInfoProvider = new(ApplicationViewModel.Instance.IsLocalProject);
        // The Modulas channelization preference picks the modulas provider; any other value falls
        // back to the next-available provider.
        switch (Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RFChannelizationScheme, PreferenceTypes.Display))
        {
            case ChannelizationScheme.Modulas:
                CcaDefaultChannelProvider.SetProvider(new CcaModulasBaseChannelProvider(placeFloorsAndRoomsInfoProvider));
                break;
            default:
                CcaDefaultChannelProvider.SetProvider(new CcaNextAvailableChannelProvider());
                break;
        }

        PlaceFloorsAndRoomsSubnetProvider placeFloorsAndRoomsSubnetProvider = new(placeFloorsAndRoomsInfoProvider);
        foreach (Link link in links)
        {
            (ChannelInfo channelInfo, DefaultChannelAssignmentType assignmentType) = CcaDefaultChannelProvider.GetProvider().GetNextChannelInfo(link.CanHaveSameRFFrequency);
            // If the provider returns no ChannelInfo, the link's RF channel stays null.
            link.SystemRFChannel = channelInfo?.Channel;
            // Every blank CCA link also takes the next subnet value, the first item of the
            // returned tuple, even when it received no channel.
            link.SubnetAddress = placeFloorsAndRoomsSubnetProvider.GetNextSubnetValue().Item1;
            if (assignmentType == DefaultChannelAssignmentType.RandomChannelAssignment)
            {
                isRandomChannelAssigned = true;
            }
        }
    }

    private IEnumerable<LinkModelView>? GetLinkCollection()
    {
        // Only links assigned to the processor's A0 link nodes are listed; with no processor
        // selected, the result is null.
        IEnumerable<LinkNodeModelView>? a0Node = SelectedProcessor?.LinkNodeModelViewCollection.Where(lnMV => lnMV.LinkType == LinkType.A0);
        IEnumerable<LinkModelView>? assignedA0Links = a0Node?.Select(lmv => lmv.LinkAssignedTo);
        if (FeatureFlagType.V26_0.IsFeatureFlagEnabled())
        {
            IEnumerable<LinkNodeModelView>? a3Node = SelectedProcessor?.LinkNodeModelViewCollection.Where(lnMV => lnMV.LinkType == LinkType.A3);
            IEnumerable<LinkModelView>? assignedA3Links = a3Node?.Select(lmv => lmv.LinkAssignedTo);
            // With the flag on, links assigned to A3 nodes are merged in with duplicates removed.
            // assignedA3Links is null only when no processor is selected, and then the result is
            // null as well.
            assignedA0Links = assignedA3Links != null ? assignedA0Links?.Union(assignedA3Links) : null;
        }

        return assignedA0Links;
    }

    private void ChangeSelectedChannel(byte value)
    {
        if (SelectedLink?.LinkType == LinkType.A3)
        {
            // An A3 channel is written straight to the link model view.
            SelectedLink.SystemRFChannel = value;
        }
        else if (SelectedLink is PegasusLinkModelView pegasusLinkModelView)
        {
            // The returned task is not awaited, so the setter returns before the CCX channel
            // update completes.
            _ = SetCCXChannelForSelectedLink(pegasusLinkModelView, value);
        }
    }

    private async Task SetCCXChannelForSelectedLink(PegasusLinkModelView pegasusLinkModelView, byte selectedValue)
    {
        // A new manager is created for each change, using this view model's UIContext and
        // Sequencer.
        CcxChannelChangeManager ccxChannelChangeManager = new(UIContext, new AppMonitorAdapter(), Sequencer);
        await ccxChannelChangeManager.UpdateChannel(pegasusLinkModelView.PegasusLink, selectedValue, CcxChannelChangeViewModel.ChannelChangeStrategy);
    }

    private void CloseChannelSelectionView(object parameter)
    {
        ClosePopupView(nameof(ChannelView));
        // The fields are reset without any change notifications, so the next ChannelUpdate event
        // rebuilds the processor list and assigns defaults again.
        CleanUp();
    }

    private void CleanUp()
    {
        processors = null;
        selectedProcessor = null;
        selectedLink = null;
        isRandomChannelAssigned = false;
    }

    protected override void Dispose(bool isDisposing)
    {
        // Cached state is dropped before the base class disposes.
        CleanUp();
        base.Dispose(isDisposing);
    }
}
