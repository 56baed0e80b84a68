/*
 * Changes the load interface model and quantity on one numbered output of a device. The device
 * arrives as a general domain object, becomes Target, and is viewed as a DomainDeviceBase through
 * the Device property when executing. Undo is refused with a localized exception, so this command
 * gives no way back to the earlier interface. CommandParameters lists Target first and then every
 * other constructor input.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.Commands;
internal class UpdateLoadInterfaceForDeviceCommand : CommandBase
{
    private ModelInfo deviceModelInfo;
    private ModelInfo loadInterface;
    private int loadInterfaceQuantity;
    private uint outputNumber;

    internal int LoadInterfaceQuantity
    {
        get { return loadInterfaceQuantity; }
    }

    internal ModelInfo LoadInterface
    {
        get { return loadInterface; }
    }

    internal uint OutputNumber
    {
        get { return outputNumber; }
    }

    /// <summary>
    /// Target must be a DomainDeviceBase, because Device casts it with as and ExecuteDo calls
    /// through the result.
    /// </summary>
    public UpdateLoadInterfaceForDeviceCommand(uint outputNumber, DomainObjectBase switchLegController, ModelInfo deviceModelInfo, ModelInfo loadInterface, int loadInterfaceQuantity) 
        : base(switchLegController)
    {
        this.deviceModelInfo = deviceModelInfo;
        this.loadInterface = loadInterface;
        this.loadInterfaceQuantity = loadInterfaceQuantity;
        this.outputNumber = outputNumber;
    }

    protected override void ExecuteDo()
    {
        // No earlier output state is captured before this call, which matches UndoDo offering no
        // reversal.
        Device.UpdateLoadInterfaceForDeviceInternal(outputNumber, deviceModelInfo, loadInterface, loadInterfaceQuantity);
    }

    protected override void UndoDo()
    {
        // The error carries a translation key rather than literal text, so the message shown
        // follows the user's language.
        throw new BelridorException(I18NStringKey.CommandUndoNotSupported);
    }

    protected override string GetName()
    {
        return "UpdateLoadInterfaceForDeviceCommand";
    }

    public override object[] CommandParameters
    {
        // Target comes first here, whereas the constructor takes outputNumber before the
        // controller.
        get { return new object[] { Target, outputNumber, deviceModelInfo, loadInterface, loadInterfaceQuantity }; }
    }

    public DomainDeviceBase Device
    {
        get { return Target as DomainDeviceBase; }
    }
}
