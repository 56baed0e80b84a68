/*
 * Records one created, updated or deleted cloud area or device by its string ID. Two instances are
 * equal when the ID, the entity type and the modification type all match, so duplicate records
 * collapse in hash sets and dictionary keys.
 */
namespace Belridor.PCDesigner.SystemSyncCommon
{
    public enum CloudEntityType
    {
        Area,
        Device
    }

    public sealed class CloudModification:IModification<string,CloudEntityType>, System.IEquatable<CloudModification>
    {
        
        public CloudModification(string objectID, CloudEntityType cloudEntityType, EntityModificationType modificationType)
        {
            ObjectID = objectID;
            ObjectType = cloudEntityType;
            ModificationType = modificationType;
        }
        public string ObjectID { get; }
        public CloudEntityType ObjectType { get; }
        public EntityModificationType ModificationType { get; }
        public override string ToString()
        {
            return $"ObjectID = {ObjectID} | ObjectType = {ObjectType} | ModificationType = {ModificationType}";
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CloudModification);
        }

        public bool Equals(CloudModification other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // ObjectID is compared ordinally and case-sensitively, and a null ID equals only
            // another null ID.
            return string.Equals(ObjectID, other.ObjectID) && Equals(ObjectType, other.ObjectType) && ModificationType == other.ModificationType;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null ID hashes as 0, so it still gets a consistent hash. Each field is folded
                // in with multiply-by-397 and XOR, and unchecked lets the multiply wrap instead of
                // throwing.
                var hashCode = (ObjectID != null ? ObjectID.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ObjectType.GetHashCode();
                hashCode = (hashCode * 397) ^ (int) ModificationType;
                return hashCode;
            }
        }

        public static bool operator ==(CloudModification left, CloudModification right)
        {
            // This is checked first so that Equals is never called on a null left side.
            if (left is null)
            {
                return right is null; // True if both left+right are null
            }
            return left.Equals(right);
        }

        public static bool operator !=(CloudModification left, CloudModification right)
        {
            return !(left == right);
        }
    }
}
