/*
 * For one processor, counts the devices on its CCX link by link strength: strong, moderate, weak
 * and offline. It also counts the devices on its CCA link. The strength counts are kept as display
 * strings that a WPF view can bind to. The constructor finds the processor's first Pegasus link
 * node and fills both counts only if one exists. UpdateCCXDeviceCount can be called again later
 * with fresh identify data to recompute the four strings, and each string that changes raises
 * PropertyChanged.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

[BelridorLogging]
public class CcaccxProcessorDiagnosticData : INotifyPropertyChanged
{
    /// <summary>
    /// Placeholder shown in all four strength texts until a count is computed; it stays for
    /// processors with no Pegasus link node.
    /// </summary>
    private const string defaultText = "-";
    private string ccxStrongDeviceCountDisplayText = defaultText;
    private string ccxModerateDeviceCountDisplayText = defaultText;
    private string ccxWeakDeviceCountDisplayText = defaultText;
    private string ccxOfflineDeviceCountDisplayText = defaultText;

    public CcaccxProcessorDiagnosticData(ProcessorModelView processor)
    {
        Processor = processor;
        CcxLinkNodeModelView = GetPegasusLinkNode();
        // Without a Pegasus link, CcaDeviceCount stays 0 even when the processor has a CCA link,
        // and nothing is logged.
        if (CcxLinkNodeModelView is not null)
        {
            IEnumerable<LeapDeviceIdentifyData> leapDeviceIdentifyData = LeapDeviceIdentifyData.CreateLeapIdentifyDeviceDataCollection(CcxLinkNodeModelView);
            CcaDeviceCount = GetCcaDeviceCount();
            UpdateCCXDeviceCount(leapDeviceIdentifyData);
        }
    }

    public ProcessorModelView Processor { get; }
    public LinkNodeModelView? CcxLinkNodeModelView { get; }
    public int CcaDeviceCount { get; }

    /// <summary>
    /// The four text properties share one pattern: the setter stores and notifies only when the
    /// string actually changes, so a refresh that yields the same counts raises no event.
    /// </summary>
    public string CcxStrongDeviceCountDisplayText
    {
        get { return ccxStrongDeviceCountDisplayText; }
        set
        {
            if (value != ccxStrongDeviceCountDisplayText)
            {
                ccxStrongDeviceCountDisplayText = value;
                OnPropertyChanged(nameof(CcxStrongDeviceCountDisplayText));
            }
        }
    }

    public string CcxModerateDeviceCountDisplayText
    {
        get { return ccxModerateDeviceCountDisplayText; }
        set 
        {
            if(value != ccxModerateDeviceCountDisplayText)
            {
                ccxModerateDeviceCountDisplayText = value; 
                OnPropertyChanged(nameof(CcxModerateDeviceCountDisplayText));
            }
        }
    }

    public string CcxWeakDeviceCountDisplayText
    {
        get { return ccxWeakDeviceCountDisplayText; }
        set 
        {
            if( value != ccxWeakDeviceCountDisplayText)
            {
                ccxWeakDeviceCountDisplayText = value; 
                OnPropertyChanged(nameof(CcxWeakDeviceCountDisplayText));
            }
        }
    }

    public string CcxOfflineDeviceCountDisplayText
    {
        get { return ccxOfflineDeviceCountDisplayText; }
        set
        {
            if (value != ccxOfflineDeviceCountDisplayText)
            {
                ccxOfflineDeviceCountDisplayText = value;
                OnPropertyChanged(nameof(CcxOfflineDeviceCountDisplayText));
            }
        }
    }

    public void UpdateCCXDeviceCount(IEnumerable<LeapDeviceIdentifyData> leapDeviceIdentifyData)
    {
        // ToList snapshots the input once, but the Select/OfType chain stays lazy and is walked
        // again by each of the four counts below. Entries whose ActivatableParent is not an
        // IPegasusFirmwareUpgradableObject are left out of every bucket.
        var pegasusList = leapDeviceIdentifyData.ToList().Select(data => data.ActivatableParent).OfType<IPegasusFirmwareUpgradableObject>();

        // Worked example: parents with strengths Strong, Strong and Weak, plus one with a null
        // CcxLinkStatus, give "2", "0", "1", "0". The null one is counted nowhere, so the four
        // numbers need not add up to the device total.
        CcxStrongDeviceCountDisplayText = CountDevicesWithStrength(pegasusList, CcxLinkHealthStatus.Good);
        CcxModerateDeviceCountDisplayText = CountDevicesWithStrength(pegasusList, CcxLinkHealthStatus.Okay);
        CcxWeakDeviceCountDisplayText = CountDevicesWithStrength(pegasusList, CcxLinkHealthStatus.Poor);
        CcxOfflineDeviceCountDisplayText = CountDevicesWithStrength(pegasusList, CcxLinkHealthStatus.Offline);

        Log.LogInformation("CcaccxProcessorDiagnosticData : {ProcessorId} {ProcessorName} Updated CCX device counts - Strong: {StrongCount}, Moderate: {ModerateCount}, Weak: {WeakCount}, Offline: {OfflineCount}",
            Processor.Id, Processor.Name, CcxStrongDeviceCountDisplayText, CcxModerateDeviceCountDisplayText, CcxWeakDeviceCountDisplayText, CcxOfflineDeviceCountDisplayText);
    }

    private LinkNodeModelView? GetPegasusLinkNode()
    {
        // Takes the first Pegasus-type link only; any further Pegasus links on the processor are
        // ignored.
        return Processor.LinkNodeModelViewCollection.FirstOrDefault(x => x.LinkType.IsPegasus());
    }

    private int GetCcaDeviceCount()
    {
        LinkNodeModelView? linkNode = Processor.LinkNodeModelViewCollection.FirstOrDefault(x => x.LinkType.IsCcaLinkConnection());

        if (linkNode == null)
            return 0;
        // Counts the filtered device nodes on the first CCA link, leaving out nodes flagged
        // IsLinkOwner.
        return linkNode.DeviceNodesOnAssignedLinkFiltered.Count(ln => !ln.IsLinkOwner);
    }

    private static string CountDevicesWithStrength(IEnumerable<IPegasusFirmwareUpgradableObject> devices, CcxLinkHealthStatus strength)
    {
        // Returns the count as a string so it can replace the "-" placeholder directly.
        return devices.Count(x => x.CcxLinkStatus?.CcxStrength == strength).ToString();
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    public void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Static logger shared by all instances, taken from the BelridorLogging holder.
    /// </summary>
    private static ILogger<CcaccxProcessorDiagnosticData> Log => BelridorLogging<CcaccxProcessorDiagnosticData>.Log;
}
