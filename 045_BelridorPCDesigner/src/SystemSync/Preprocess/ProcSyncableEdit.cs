/*
 * Wraps one processor change record as a syncable edit tagged with the processor source, copying
 * its ID, modification type and type code.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.Preprocess;

public record ProcSyncableEdit : ISyncableEdit<uint>
{
    public uint ObjectID { get; private set; }

    public ObjectType ObjectType { get; private set; }

    public EntityModificationType ModificationType { get; private set; }

    public ModificationSource Source => ModificationSource.Processor;

    public ProcSyncableEdit(ProcessorModification mod)
    {
        ObjectID = mod.ObjectID;
        // A plain numeric cast: the processor's type code becomes the ObjectType value unchecked,
        // so a code with no named member passes through as a bare number.
        ObjectType = (ObjectType)mod.ObjectType;
        ModificationType = mod.ModificationType;
    }

    public override string ToString()
    {
        return $"ObjectID = {ObjectID} | " +
               $"ObjectType = {ObjectType} | " +
               $"ModificationType = {ModificationType} | " +
               $"Source = {Source}";
    }
}
