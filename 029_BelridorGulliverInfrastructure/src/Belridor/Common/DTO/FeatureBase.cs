/*
 * Defines the serializable base for shade features: a non-generic layer with visibility,
 * dependency and current-value members, and a generic layer that adds a string default. The
 * KnownType list lets a serializer round-trip every concrete feature wherever only FeatureBase is
 * declared.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Common.DTO {
    [DataContract]
    [KnownType(typeof(OptionFeature<Fabric>))]
    [KnownType(typeof(OptionFeature<string>))]
    [KnownType(typeof(OptionFeature<IDictionary<string, string>>))]
    [KnownType(typeof(DoubleRangeFeature))]
    [KnownType(typeof(ListDoubleRangeFeature))]
    [KnownType(typeof(YesNoFeature))]
    [KnownType(typeof(ListNumberRangeFeature))]
    [KnownType(typeof(NumberRangeFeature))]
    [KnownType(typeof(TextFeature))]
    public class FeatureBase {
        #region Public Properties

        /// <summary>
        /// EmitDefaultValue false leaves out null here and false on the bool members below, so
        /// readers must treat a missing member as null or false; IsDependent is always written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool? AllowNone { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsVisible { get; set; }

        [DataMember]
        public bool IsDependent { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsResultant { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public object CurrentValue { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public IList<string> DepedentFeatures { get; set; }
        #endregion
    }

    [DataContract]
    public abstract class FeatureBase<D> : FeatureBase {
        #region Public Properties

        [DataMember]
        public string DefaultValue { get; set; }

        #endregion
    }
}
