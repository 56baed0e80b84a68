/*
 * Exposes an LED fixture's configurable dimensions, such as control method, colour temperature,
 * trim, beam and voltage, as read-write properties that pass straight through to the domain
 * object. It also forwards the per-dimension queries: which values a dimension definition offers,
 * and which other dimensions must change when one value is picked. The class keeps no state of its
 * own; every read and write goes to the wrapped object, and one domain property-change name is
 * translated for binding. A static helper clears the domain type's dimension definitions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// LedFixtureModelView.
	/// </summary>
	public class LedFixtureModelView : FixtureModelView
    {
        #region Constants
        public const int DefaultHighEndForIvaloFixture = 99;
        public const int DefaultLowEndForIvaloFixture = 28;

        #endregion

        #region Internal Properties 

        internal LedFixture LedFixture
        {
            // The as cast gives null for any other domain object type, after which every property
            // here throws.
            get { return this.DomainObject as LedFixture; }
        }

        #endregion

        #region Public Properties 
        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureControlMethodType ControlMethod
        {
            get
            {
                // Getters read the domain object on every call, so values always reflect its
                // current state and no copy is held here.
                return this.LedFixture.ControlMethod;
            }
            set
            {
                // Setters write every value through without comparing it to the current one first,
                // so repeated identical assignments still reach the domain object.
                this.LedFixture.ControlMethod = value;
            }
        }
        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureColorTempType ColorTemp
        {
            get
            {
                return this.LedFixture.ColorTemp;
            }
            set
            {
                // This layer does not adjust other dimensions after a write. Callers use
                // GetListOfPropertiesNeedToBeChanged to learn which dimensions to update once a
                // value is picked.
                this.LedFixture.ColorTemp = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureHangingOptionType HangingOption
        {
            get
            {
                return this.LedFixture.HangingOption;
            }
            set
            {
                this.LedFixture.HangingOption = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureCeilingThicknessType CeilingThickness
        {
            get
            {
                return this.LedFixture.CeilingThickness;
            }
            set
            {
                this.LedFixture.CeilingThickness = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureColorType Color
        {
            get
            {
                return this.LedFixture.Color;
            }
            set
            {
                this.LedFixture.Color = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureLensType Lens
        {
            get
            {
                return this.LedFixture.Lens;
            }
            set
            {
                this.LedFixture.Lens = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureOptionType Options
        {
            get
            {
                return this.LedFixture.Options;
            }
            set
            {
                this.LedFixture.Options = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureSeriesType Series
        {
            get
            {
                return this.LedFixture.Series;
            }
            set
            {
                this.LedFixture.Series = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureFlangeType Flange
        {
            get
            {
                return this.LedFixture.Flange;
            }
            set
            {
                this.LedFixture.Flange = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureApertureType Aperture
        {
            get
            {
                return this.LedFixture.Aperture;
            }
            set
            {
                this.LedFixture.Aperture = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureBeamType Beam
        {
            get
            {
                return this.LedFixture.Beam;
            }
            set
            {
                this.LedFixture.Beam = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureFamilyType Family
        {
            get
            {
                return this.LedFixture.Family;
            }
            set
            {
                this.LedFixture.Family = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureSizeType Size
        {
            get
            {
                return this.LedFixture.Size;
            }
            set
            {
                this.LedFixture.Size = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureHousingType Housing
        {
            get
            {
                return this.LedFixture.Housing;
            }
            set
            {
                this.LedFixture.Housing = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureTrimStyleType TrimStyle
        {
            get
            {
                return this.LedFixture.TrimStyle;
            }
            set
            {
                this.LedFixture.TrimStyle = value;
            }
        }

        /// <summary>
        /// Gets the dimension values for a dimension definition
        /// </summary>
        /// <param name="dimensionDefinition">LedFixtureDimensionDefinition</param>
        /// <returns></returns>
        public IDictionary<LedFixtureDimension, bool> GetLedFixtureDimensionValue(LedFixtureDimensionDefinition dimensionDefinition)
        {
            // Each key is a value of the given dimension and the bool is whatever the domain
            // object assigns to it; the dictionary comes back from the domain object unchanged.
            return this.LedFixture.GetLedFixtureDimensionValue(dimensionDefinition);
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureLampWattageType LedFixtureLampWattage
		{
            get
            {
                // This property's name differs from the domain object's LampWattage change name,
                // which is why the event handler raises it again.
                return this.LedFixture.LedFixtureLampWattage;
            }
            set
            {
                this.LedFixture.LedFixtureLampWattage = value;
            }
        }

        /// <summary>
        /// Description for this Enumeration
        /// </summary>
        public LedFixtureVoltageType LEDVoltageType
        {
            get
            {
                return this.LedFixture.LEDVoltageType;
            }
            set
            {
                this.LedFixture.LEDVoltageType = value;
            }
        }
        #endregion

        #region Event handler

        /// <summary>
        /// Catches the property changed event from underlying domain object.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first, then the LampWattage change is raised again as
            // LedFixtureLampWattage so bindings to this property refresh.
            base.DomainObject_PropertyChanged(sender, e);

            if (e.PropertyName == "LampWattage")
            {
                this.OnPropertyChanged("LedFixtureLampWattage");
            }
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Clear the collection
        /// </summary>
        public static void ClearLedFixtureDimensionDefinitions()
        {
            // Call the domainobject routine. No need to make it in modelview level.
            LedFixture.ClearLedFixtureDimensionDefinitions();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets a list of properties that need to be changed based on the new selection
        /// </summary>
        /// <param name="dimValue">Changed dimension value</param>
        /// <returns>Dimension value type with new value to be changed</returns>
        public IDictionary<LedFixtureDimensionType, LedFixtureDimension> GetListOfPropertiesNeedToBeChanged(LedFixtureDimension dimValue)
        {
            // Keys are dimension types, and each value is the new dimension value that type must
            // take after dimValue is picked. The computation lives entirely in the domain object.
            return this.LedFixture.GetListOfPropertiesNeedToBeChanged(dimValue);
        }
        #endregion
	}
}
