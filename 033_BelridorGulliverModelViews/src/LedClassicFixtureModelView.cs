/*
 * Presents a classic LED fixture to the UI as a thin layer over its domain object. The info,
 * finish and voltage properties are read straight through, and the dimension queries, matching and
 * cloning calls are forwarded unchanged. GetSolution and SetSolution let an option picker treat
 * info, finish pair and voltage as a single value: the model view packs them into a solution
 * object, and on the way back unpacks it into the domain object's own solution type. Voltage
 * changes from the domain object are announced again under this class's property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BelridorDO = Belridor.Gulliver.DomainObjects;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// ModelView for LedClassicFixture.
	/// </summary>
	public class LedClassicFixtureModelView : FixtureModelView
	{
		#region Internal Properties 

		private BelridorDO.LedClassicFixture LedClassicFixture
		{
			// Returns null when the domain object is of another type, and every member below that
			// reads it then throws.
			get { return DomainObject as BelridorDO.LedClassicFixture; }
		}
        #endregion

        #region Public Properties 

        /// <summary>
        /// LED Classic Fixture InfoObject for this
        /// </summary>
        public ModelInfo.LedClassicFixtureInfo LedClassicFixtureInfo
		{
            get { return LedClassicFixture.LedClassicFixtureInfo; }
		}

		/// <summary>
		/// Color values for chassisfinish.
		/// </summary>
		/// <value>The chassis finish.</value>
        public ModelInfo.LedClassicFixtureChassisFinish ChassisFinish
		{
			get { return LedClassicFixture.ChassisFinish; }
		}

		/// <summary>
		/// Color values for Shell Finish.
		/// </summary>
		/// <value>The shell finish.</value>
        public ModelInfo.LedClassicFixtureShellFinish ShellFinish
		{
			get { return LedClassicFixture.ShellFinish; }
		}

		/// <summary>
		/// Voltage values for the fixture.
		/// </summary>
		/// <value>The fixture voltage.</value>
        public ModelInfo.LedClassicFixtureVoltages LedClassicFixtureVoltage
		{
			get { return LedClassicFixture.LedClassicFixtureVoltage; }
		}
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the matching values.
        /// </summary>
        /// <param name="changingDimension">The changing dimension.</param>
        public void SetMatchingValues(ModelInfo.LedClassicFixtureDimension changingDimension)
        {
            // Delegates the whole matching step to the domain object; this layer adds no checks
            // and raises no notifications of its own.
            LedClassicFixture.SetMatchingValues(changingDimension);
        }
        
        /// <summary>
        /// Sets the cloned values.
        /// Used for History Clone/Copy scenario 
        /// </summary>
        /// <param name="changingDimension">The changing dimension.</param>
        public void SetClonedValues(ModelInfo.LedClassicFixtureDimension changingDimension)
        {
            // Same pass-through as SetMatchingValues, but it calls the domain object's clone
            // variant instead.
            LedClassicFixture.SetClonedValues(changingDimension);
        }

		/// <summary>
		/// Gets the LEDFixtureDimensionValue dictionnary.
		/// </summary>
		/// <param name="dimensionType">Type of the dimension.</param>
		/// <returns>Dictionary of LEDFixtureDimensionValue</returns>
        public Dictionary<ModelInfo.LedClassicFixtureDimension, bool> DimensionValues(ModelInfo.LedClassicFixtureDimensionType dimensionType)
        {
            // Each key is a possible value for the given dimension type, and the bool flag comes
            // from the domain object and is returned as is.
            return LedClassicFixture.GetAllPossibleDimensionValues(dimensionType);
        }

		/// <summary>
		/// Gets the list of properties need to be changed based on the new value changed
		/// </summary>
		/// <param name="changedValue">the new value</param>
		/// <returns></returns>
        public ReadOnlyCollection<ModelInfo.LedClassicFixtureDimension> GetListOfPropertiesNeedToBeChanged(
            ModelInfo.LedClassicFixtureDimension changedValue)
        {
            // The returned collection is read-only, so callers can inspect but not edit the list
            // of dimensions the domain object says must change.
            return LedClassicFixture.GetListOfPropertiesNeedToBeChanged(changedValue);
        }
    
        #region Static methods
        /// <summary>
        /// Gets the available options.
        /// </summary>
        /// <param name="dimensionType">Type of the dimension.</param>
        /// <returns>Available options array.</returns>
        public static ModelInfo.LedClassicFixtureDimension[] GetAvailableOptions(ModelInfo.LedClassicFixtureDimensionType dimensionType)
        {
            // Static, so options can be listed before any fixture exists; it calls the domain
            // type's own static method.
            return BelridorDO.LedClassicFixture.GetAvailableOptions(dimensionType);
        }

        #endregion

        /// <summary>
        /// Gets the equivalent LedClassicFixtureModelViewSolution for this instance.
        /// This serves as a helper method for the LedClassicFixtureOptionPicker. 
        /// The option picker cannot handle the Shell/Chassis finish property pair.
        /// But this class can in turn be configured using a single instance of this class.
        /// </summary>
        /// <returns>This instance of LedClassicFixtureModelView as a LedClassicFixtureModelViewSolution</returns>
        public LedClassicFixtureModelViewSolution GetSolution()
        {
            // The two finish IDs are combined through FixtureColorCombination.CreateNew, chassis
            // first and shell second. The voltage comes from the base class Voltage property
            // rather than from LedClassicFixtureVoltage.
            return new LedClassicFixtureModelViewSolution(LedClassicFixtureInfo,
                                                          ModelInfo.FixtureColorCombination.CreateNew(ChassisFinish.ID, ShellFinish.ID),
                                                          this.Voltage);
        }

        /// <summary>
        /// Configures this instance based on the LedClassicFixtureModelViewSolution provided
        /// </summary>
        /// <param name="solution">LedClassicFixtureModelViewSolution which needs to be applied to this instance.</param>
        public void SetSolution(LedClassicFixtureModelViewSolution solution)
        {
            // The model-view solution is copied field by field into the domain solution type,
            // because the domain object's SetSolution takes only that type.
            BelridorDO.LedClassicFixtureSolution domainObjectSolution = new BelridorDO.LedClassicFixtureSolution(solution.LedClassicFixtureInfo,
                                                                                                              solution.ColorCombination,
                                                                                                              solution.VoltageType);
            this.LedClassicFixture.SetSolution(domainObjectSolution);
 
        }
        #endregion

        #region Event handler 

        /// <summary>
        /// Catches the property changed event from underlying domain object.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first. The extra event is needed because the domain property is
            // named Voltage while bindings here use LedClassicFixtureVoltage.
            base.DomainObject_PropertyChanged(sender, e);

            if (e.PropertyName == "Voltage")
            {
                RaisePropertyChangedEvent("LedClassicFixtureVoltage");
            }
        }
       
        #endregion

        public LedClassicFixtureModelView()
		{ }
    }
}
