/*
 * Applies a whole dictionary of override parameters, keyed by object type, to one shade group in a
 * single call. The same shade group is both the command's Target and the object changed.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

internal class UpdateHyperionOverrideParameterCommand : CommandBase
{
    private Dictionary<ObjectType, HyperionOverrideParameters> parameters;
    /// <summary>
    /// This field is the same shade group the base receives as Target, so ExecuteDo can call the
    /// shade-group setter without a cast.
    /// </summary>
    private ShadeGroup shadeGroup;
    public Dictionary<ObjectType, HyperionOverrideParameters> Parameters
    {
        get { return parameters; }
    }

    internal UpdateHyperionOverrideParameterCommand(ShadeGroup shadeGroup, Dictionary<ObjectType, HyperionOverrideParameters> parameters)
        : base(shadeGroup)
    {
        this.shadeGroup = shadeGroup;
        // The caller's dictionary is held by reference, not copied, so entries changed before
        // execution are what ExecuteDo applies.
        this.parameters = parameters;
    }

    protected override void ExecuteDo()
    {
        shadeGroup.SetAllHyperionOverrideParameters(parameters);
    }

    protected override void UndoDo()
    {
        throw new NotImplementedException();
    }

    protected override string GetName()
    {
        return "UpdateHyperionOverrideParameterCommand";
    }

    public override object[] CommandParameters
    {
        // Target here is the shade group given to the base constructor; a new array is built on
        // every read.
        get { return new object[] { Target, parameters }; }
    }
}
