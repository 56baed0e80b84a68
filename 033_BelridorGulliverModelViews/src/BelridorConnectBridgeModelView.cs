/*
 * Binds a network bridge device held in an enclosure. Its network settings, serial number, MAC
 * address and key strings are passed straight through to the domain object. It also tracks a
 * status value locally and resolves the processor system the bridge is assigned to. Deactivation
 * first finds the matching discovered device by MAC address, then clears the bridge's status, MAC
 * and serial number.
 */
using System.Net;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

[BelridorLoggingAttribute]
public class BelridorConnectBridgeModelView : EnclosureDeviceModelView, IParentModelViewType<Belridor.Gulliver.ModelViews.EnclosureModelView, Belridor.Gulliver.DomainObjects.Enclosure>
{
    private ProcessorStatus bridgeStatus;
    private static Microsoft.Extensions.Logging.ILogger<BelridorConnectBridgeModelView> Log => BelridorLogging<BelridorConnectBridgeModelView>.Log;

    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);
    }

    public ProcessorSystemModelView AssignedProcessorSystemModelView
    {
        get
        {
            // Returns null when the bridge is not assigned to any processor system; otherwise the
            // system's view comes from ModelViewCache.
            if (this.BelridorConnectBridge.ProcessorSystemAssignedTo != null)
            {
                return ModelViewCache.GetModelView<ProcessorSystemModelView>(this.BelridorConnectBridge.ProcessorSystemAssignedTo);
            }
            else
            {
                return null;
            }
        }
    }

    public IPAddress IPAddress { get { return this.BelridorConnectBridge.IPAddress; } set { this.BelridorConnectBridge.IPAddress = value; } }

    public bool DHCPEnabled { get { return this.BelridorConnectBridge.DHCPEnabled; } set { this.BelridorConnectBridge.DHCPEnabled = value; } }

    public Belridor.Gulliver.DomainObjects.BelridorConnectBridge BelridorConnectBridge
    {
        get
        {
            return (Belridor.Gulliver.DomainObjects.BelridorConnectBridge)DomainObject;
        }
    }

    /// <summary>
    /// This hides the base SerialNumber with new, so code holding a base-typed reference reads the
    /// base member instead.
    /// </summary>
    public new uint SerialNumber
    {
        get { return this.BelridorConnectBridge.SerialNumber; }
        set
        {
            this.BelridorConnectBridge.SerialNumber = value;
            // IsSerialNumberSelected is computed, so its change must be raised here whenever the
            // serial number is written.
            this.OnPropertyChanged(nameof(this.IsSerialNumberSelected));
        }
    }

    /// <summary>
    /// Zero means no serial number has been chosen; DeactivateDevice resets it to 0.
    /// </summary>
    public bool IsSerialNumberSelected => this.SerialNumber != 0;

    public string MacAddress { get { return this.BelridorConnectBridge.MacAddress; } set { this.BelridorConnectBridge.MacAddress = value; } }

    public IPAddress DefaultGateway { get { return this.BelridorConnectBridge.DefaultGateway; } set { this.BelridorConnectBridge.DefaultGateway = value; } }

    public IPAddress SubnetMask { get { return this.BelridorConnectBridge.SubnetMask; } set { this.BelridorConnectBridge.SubnetMask = value; } }

    public string PublicKey { get { return this.BelridorConnectBridge.PublicKey; } set { this.BelridorConnectBridge.PublicKey = value; } }

    public string EncKey { get { return this.BelridorConnectBridge.EncKey; } set { this.BelridorConnectBridge.EncKey = value; } }

    public string EncData { get { return this.BelridorConnectBridge.EncData; } set { this.BelridorConnectBridge.EncData = value; } }

    /// <summary>
    /// This is kept only in this view and not on the domain object. The private setter raises a
    /// change notice only when the value actually changes.
    /// </summary>
    public ProcessorStatus Status
    {
        get
        {
            return this.bridgeStatus;
        }

        private set
        {
            if (this.bridgeStatus != value)
            {
                this.bridgeStatus = value;
                this.OnPropertyChanged("Status");
            }
        }
    }

    /// <summary>
    /// Status information of Central Bridge
    /// </summary>
    public string ConnectBridgeStatus { get; set; }

    public override void DeactivateDevice(DateTime? timeOfDeactivation = null)
    {
        // The discovered device is looked up before MacAddress is cleared below, because
        // afterwards the lookup key would be empty. If no device matches, that step is skipped.
        DiscoveredDeviceModelView discoveredDevice = DeviceIPModelView.Instance.GetDeviceWithMacAddress(this.MacAddress);
        discoveredDevice?.DeactivateConnectBridge();

        // After the base deactivation, the bridge's identity is wiped: Status becomes Unknown, the
        // MAC is emptied and the serial goes to 0, which makes IsSerialNumberSelected false.
        base.DeactivateDevice(timeOfDeactivation);
        this.Status = ProcessorStatus.Unknown;
        this.MacAddress = string.Empty;
        this.SerialNumber = 0;
    }
}
