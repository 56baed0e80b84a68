/*
 * Sets one named property on a cable data object by name and value. The fixture assignment is
 * passed to the base as Target, but the separately held cable data is the object actually changed.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

/// <summary>
/// Command that updates the property of an oblania cable data
/// </summary>
public class UpdateOblaniaCableCommand : CommandBase
{
    private OblaniaCableData oblaniaCableData;
    private readonly string propertyName;
    private readonly object propertyValue;

    /// <summary>
    /// Constructor
    /// </summary>
    public UpdateOblaniaCableCommand(GraphicalFixtureAssignment graphicalFixtureAssignment, OblaniaCableData cableData, string propertyName, object propertyValue) 
        : base(graphicalFixtureAssignment)
    {
        this.oblaniaCableData = cableData;
        this.propertyName = propertyName;
        // Name and value are passed on without checks here; any validation is left to
        // UpdateOblaniaCableInternal.
        this.propertyValue = propertyValue;
    }

    protected override void ExecuteDo()
    {
        // The fixture assignment given to the base is not touched; only the cable data receives
        // the update.
        oblaniaCableData.UpdateOblaniaCableInternal(this.propertyName, this.propertyValue);
    }

    protected override string GetName()
    {
        return "UpdateOblaniaCableCommand";
    }
    
    protected override void UndoDo()
    {
        throw new NotImplementedException();
    }
}
