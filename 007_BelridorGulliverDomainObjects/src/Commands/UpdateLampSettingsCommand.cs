/*
 * Sets one named lamp setting on an owner's settings container and keeps the value the setter
 * returns as the previous value, so undo can write it back. ExecuteDo must run before UndoDo,
 * because only ExecuteDo fills oldValue.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

internal class UpdateLampSettingsCommand : CommandBase
{
    private string propertyName;
    private object propertyValue;
    private object oldValue;
    public string PropertyName
    {
        get { return propertyName; }
    }

    public object PropertyValue
    {
        get { return propertyValue; }
    }

    internal UpdateLampSettingsCommand(ILampSettingsContainerOwner owner, string propertyName, object value)
        : base(owner as DomainObjectBase)
    {
        this.propertyName = propertyName;
        this.propertyValue = value;
    }

    protected override void ExecuteDo()
    {
        // SetPropertyInternal returns the value being replaced, which is kept for UndoDo. A second
        // execution overwrites it with whatever value is current at that time.
        oldValue = (Target as ILampSettingsContainerOwner).LampSettingsContainer.SetPropertyInternal(propertyName, propertyValue, true);
    }

    protected override void UndoDo()
    {
        (Target as ILampSettingsContainerOwner).LampSettingsContainer.SetPropertyInternal(propertyName, oldValue, true);
    }

    protected override string GetName()
    {
        return "UpdateLampSettingsCommand";
    }

    public override object[] CommandParameters
    {
        // These parameters report only the new value; oldValue is not included.
        get { return new object[] { Target, propertyName, propertyValue }; }
    }
}
