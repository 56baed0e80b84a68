/*
 * Written for the build: one cable of an OblaniaLoadGraphicalData, leading to a graphical fixture assignment of the
 * switch leg, at a place in the circuit (SortOrder), with the catalogue cable chosen for it (OblaniaCableInfo, none
 * until one is chosen: the validator then measures the drawing). The first commit declares it nowhere; its callers
 * (the cable validator, UpdateOblaniaCableCommand, the BOM, 020 and 047) name these members. It is stored with its
 * owner as JSON: the fixture assignment and the cable by their ids.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OblaniaCableData
    {
        [JsonProperty]
        private uint graphicalObjectId;

        [JsonProperty]
        private uint? cableInfoId;

        private GraphicalFixtureAssignment associatedGraphicalDomainObject;

        [JsonConstructor]
        private OblaniaCableData()
        {
        }

        internal OblaniaCableData(OblaniaLoadGraphicalData owner, GraphicalFixtureAssignment graphicalObject, ushort sortOrder)
        {
            Owner = owner;
            associatedGraphicalDomainObject = graphicalObject;
            graphicalObjectId = graphicalObject.Id;
            SortOrder = sortOrder;
        }

        internal OblaniaLoadGraphicalData Owner { get; set; }

        /// <summary>The place of the cable's fixture assignment in the circuit, from 0.</summary>
        [JsonProperty]
        public ushort SortOrder { get; set; }

        public GraphicalFixtureAssignment AssociatedGraphicalDomainObject
        {
            get
            {
                if (associatedGraphicalDomainObject == null && Owner != null)
                {
                    associatedGraphicalDomainObject = Owner.FindGraphicalObject(graphicalObjectId);
                }

                return associatedGraphicalDomainObject;
            }
        }

        /// <summary>The catalogue cable, or null while none is chosen.</summary>
        public OblaniaCableInfo OblaniaCableInfo
        {
            get
            {
                return cableInfoId.HasValue
                    ? ModelInfoController.GetController().OblaniaCableInfos.FirstOrDefault(info => info.Id == cableInfoId.Value)
                    : null;
            }

            set
            {
                cableInfoId = value?.Id;
                Owner?.OnPropertyChanged(nameof(OblaniaCableInfo));
            }
        }

        /// <summary>Sets the property through UpdateOblaniaCableCommand.</summary>
        public void SetProperty(string propertyName, object propertyValue)
        {
            new UpdateOblaniaCableCommand(AssociatedGraphicalDomainObject, this, propertyName, propertyValue).Execute();
        }

        /// <summary>Sets the named property (OblaniaCableInfo or SortOrder) to the value.</summary>
        internal void UpdateOblaniaCableInternal(string propertyName, object propertyValue)
        {
            GetType().GetProperty(propertyName).SetValue(this, propertyValue);
        }
    }
}
