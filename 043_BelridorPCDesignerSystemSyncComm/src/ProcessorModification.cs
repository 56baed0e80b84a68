/*
 * Records one created, updated or deleted processor entity by numeric ID and numeric type code.
 * The ID and type are fixed at construction, but ModificationType can still be set afterwards.
 */
namespace Belridor.PCDesigner.SystemSyncCommon
{
    
    public sealed class ProcessorModification:IModification<uint, ushort>
    {
        public ProcessorModification(uint objectID, ushort objectType, EntityModificationType modificationType)
        {
            ObjectID = objectID;
            ObjectType = objectType;
            ModificationType = modificationType;
        }

        public uint ObjectID { get; private set; }
        public ushort ObjectType { get; private set; }
        /// <summary>
        /// No equality is defined here, so two instances with the same fields are still distinct
        /// objects.
        /// </summary>
        public EntityModificationType ModificationType { get; set; }

        public override string ToString()
        {
            return $"ObjectID = {ObjectID} | ObjectType = {ObjectType} | ModificationType = {ModificationType}";
        }
    }
}
