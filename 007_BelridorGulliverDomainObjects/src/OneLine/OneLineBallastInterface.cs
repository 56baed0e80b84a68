/*
 * One-line diagram item for a ballast interface, typed BMJXPJ, that copies model data and area
 * details from the switch leg it hangs under. The model appearance selects the interface variant,
 * and each Is property compares that variant with one enumeration value, with IsBMJWBXORTVI
 * combining two of them. The wire index comes from the zone the interface is assigned to when that
 * zone is a ballast zone.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    using System.Collections.Generic;

    public class OneLineBallastInterface : OneLineItem, IOneLineBallastInterface
    {
        #region Public Properties

        /// <summary>
        /// parent must be a OneLineSwitchLeg, because any other type makes the casts below throw
        /// InvalidCastException.
        /// </summary>
        public OneLineBallastInterface(ModelInfo modelInfo, IOneLineItem parent, IOneLineItem assignedToZone, bool isEmergency)
            : base(OneLineItemType.BMJXPJ, parent)
        {
            var owner = assignedToZone as OneLineBallastZone;
            if (owner != null)
            {
                ConnectionOwnerWireIndex = owner.ConnectionOwnerWireIndex;
            }
            else
            {
                // With no ballast-zone owner, the interface defaults to wire index 1.
                ConnectionOwnerWireIndex = 1;
            }

            this.ModelNumber = modelInfo.BelridorModelNumberBase;
            this.ModelAppearanceValue = modelInfo.ModelAppearanceEnumerationValue;
            this.IsEmergency = isEmergency;
            // A model with no appearance maps to BallastInterface.None, so every Is check returns
            // false.
            this.Type = modelInfo.ModelAppearance != null ? (ModelAppearanceType.BallastInterface)modelInfo.ModelAppearance : ModelAppearanceType.BallastInterface.None;
            this.InputVoltageOfFirstInterface = ((OneLineSwitchLeg)parent).Voltage;
            // The second interface's voltage comes from the model, not from the switch leg.
            this.InputVoltageofSecondInterface = OneLineUtils.GetVoltageOfSecondInterface(modelInfo);
            this.AreaId = ((OneLineSwitchLeg)parent).AreaId;
            this.AreaLabel = ((OneLineSwitchLeg)parent).AreaLabel;
            this.AreaMultiplier = ((OneLineSwitchLeg)parent).AreaMultiplier;
        }

        public int BackboxSize { get; private set; }

        public ModelAppearanceType.BallastInterface Type { get; private set; }

        public bool IsBMJ
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.BMJ;
            }
        }

        public bool IsXPJ
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.XPJ;
            }
        }

        public bool IsBMF
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.BMF;
            }
        }
        
        public int AreaMultiplier { get; protected set; }
        
        public uint AreaId { get; protected set; }

        public string AreaLabel { get; protected set; }

        public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

        public bool IsLMF
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.LMF;
            }
        }

        public bool IsBMJWBX
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.BMJWBX;
            }
        }

        public bool IsBMJTVI
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.BMJTVI;
            }
        }

        public bool IsHiLume0Point1Percent
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.HI0Point1Percent;
            }
        }

        public bool IsHiLume1Percent
        {
            get
            {
                return this.Type == ModelAppearanceType.BallastInterface.HI1Percent;
            }
        }

        public bool IsBMJWBXORTVI
        {
            get
            {
                return this.IsBMJWBX || this.IsBMJTVI;
            }
        }

        public bool IsEmergency { get; private set; }

        /// <summary>
        /// The only property with a public setter, so the wire index can be changed after
        /// construction.
        /// </summary>
        public int ConnectionOwnerWireIndex { get; set; }

        public string InputVoltageOfFirstInterface { get; private set; }

        public string InputVoltageofSecondInterface { get; private set; }

        #endregion
    }
}
