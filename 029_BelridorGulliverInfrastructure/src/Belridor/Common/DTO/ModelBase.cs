/*
 * Shared base for catalog models: Id is the only serialized member and is also the ToString text,
 * while subclasses choose whether to expose the other members.
 */
using System.Runtime.Serialization;

namespace Belridor.Common.DTO {
    [DataContract]
    public abstract class ModelBase {
        [DataMember]
        public virtual string Id { get; set; }

        public virtual string Name { get; set; }

        public virtual string PartNumber { get; set; }

        public virtual double PriceAdder { get; private set; }

        public virtual double LeadTimeAdder { get; private set; }

        public override string ToString() {
            return Id;
        }
    }
}
