/*
 * Pairs a zone reference with the fade, delay and level that a scene sets for that zone, with the
 * last three held as strings in the property bag. For XmlSerializer, each Specified property
 * decides whether its element is written, so empty strings and a zone without data are left out.
 * For the data-contract serializer, the ForJsonSerializer wrappers return null in the same cases
 * so that EmitDefaultValue drops them. HasData is true when any of the four carries data, and
 * Clone copies the zone through the zone's own Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [XmlType(TypeName = "ScenePresetAssignment")]
    [DataContract]
    public class AreaScenePresetAssignment : PropertyValueObjectBase
    {
        #region Constructors

        public AreaScenePresetAssignment() { }
        public AreaScenePresetAssignment(PropertyValueDictionary values) : base(values) { }

        public AreaScenePresetAssignment(ZoneHyperReference zoneHyperReference, string fade, string delay, string level)
        {
            Zone = zoneHyperReference;
            Fade = fade;
            Delay = delay;
            Level = level;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Zone is the only member that both serializers handle directly; XML omits it through
        /// ZoneSpecified, while JSON omits it only when it is null.
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public ZoneHyperReference Zone
        {
            get => GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference);
            set => UpdateValue(PropertyType.ZoneHyperReference, value);
        }
        [XmlIgnore]
        public bool ZoneSpecified => Zone != null && Zone.HasData;

        /// <summary>
        /// Fade, Delay and Level stay as text and are never parsed here, so any string round-trips
        /// unchanged.
        /// </summary>
        [XmlElement]
        public string Fade
        {
            get => GetValue<string>(PropertyType.Fade);
            set => UpdateValue(PropertyType.Fade, value);
        }

        [XmlIgnore]
        public bool FadeSpecified => !string.IsNullOrEmpty(Fade);

        [XmlIgnore]
        [DataMember(Name = "Fade", EmitDefaultValue = false)]
        public string FadeForJsonSerializer
        {
            get
            {
                return FadeSpecified ? Fade : null;
            }
            set
            {
                Fade = value;
            }
        }

        [XmlElement]
        public string Delay
        {
            get => GetValue<string>(PropertyType.Delay);
            set => UpdateValue(PropertyType.Delay, value);
        }

        [XmlIgnore]
        public bool DelaySpecified => !string.IsNullOrEmpty(Delay);

        [XmlIgnore]
        [DataMember(Name = "Delay", EmitDefaultValue = false)]
        public string DelayForJsonSerializer
        {
            get
            {
                return DelaySpecified ? Delay : null;
            }
            set
            {
                Delay = value;
            }
        }

        [XmlElement]
        public string Level
        {
            get => GetValue<string>(PropertyType.Level);
            set => UpdateValue(PropertyType.Level, value);
        }

        [XmlIgnore]
        public bool LevelSpecified => !string.IsNullOrEmpty(Level);

        [XmlIgnore]
        [DataMember(Name = "Level", EmitDefaultValue = false)]
        public string LevelForJsonSerializer
        {
            get
            {
                return LevelSpecified ? Level : null;
            }
            set
            {
                Level = value;
            }
        }
        #endregion Properties

        #region HasData Override
        /// <summary>
        /// A zone that exists but holds no data does not count, so an assignment holding only an
        /// empty ZoneHyperReference reports false.
        /// </summary>
        public override bool HasData => base.HasData || ZoneSpecified || FadeSpecified || DelaySpecified || LevelSpecified;
        #endregion HasData Override

        #region Object Overrides
        public override object Clone()
        {
            // The null checks keep Clone from being called on a missing string, and the
            // null-conditional operator does the same for Zone.
            return new AreaScenePresetAssignment((ZoneHyperReference)Zone?.Clone(), Fade == null ? null : (string)Fade.Clone(), Delay == null ? null : (string)Delay.Clone(), Level == null ? null : (string)Level.Clone());
        }
        #endregion Object Overrides

        #region Property Bag Helpers
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Replaces the base list rather than extending it, so only these four keys are listed.
            return new[] { PropertyType.ZoneHyperReference, PropertyType.Fade, PropertyType.Delay, PropertyType.Level };
        }
        #endregion Property Bag Helpers
    }
}
