/*
 * Implements how a fixture domain object is saved, loaded, cloned and checked, for a fixture whose
 * parent is the project root, a fixture assignment or a smart lamp. WriteProperties sends the
 * fixture and its load-type properties to a writer. The loader methods turn project database rows
 * into cached fixtures, fixture assignments and smart lamps, and place the children in association
 * lists. Assign and unassign requests go through command objects, and the internal switch methods
 * route each child by object type into the fixture assignment list or the smart lamp list.
 * CalibrateSetpoints widens and clamps a heat/cool pair from the fixture's min, max and delta
 * properties, then passes it to the Celsius routine, which tests each candidate by running an
 * update command.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents fixtures defined in PCProject
    /// </summary>
    public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
    {
        /// <summary>
        /// Method to Check if setpoint values are within range
        /// </summary>
        /// <param name="heatSetpoint"></param>
        /// <param name="coolSetpoint"></param>
        /// <returns></returns>
        public bool AreValidHeatCoolSetPoints(double heatSetpoint, double coolSetpoint, bool doesSetPointHaveMultiplyFactor = false)
        {
            // A pair counts as invalid only when the command throws PreValidationException. Any
            // other exception type is not caught and reaches the caller.
            try
            {
                // The command is built and executed, not only validated. When the values pass,
                // whatever the command does to this fixture takes effect as part of this check.
                var cmdAdjustSetpoints = new UpdateHeatCoolSetpointsCommand(this, heatSetpoint, coolSetpoint,
                                                                       doesSetPointHaveMultiplyFactor);
                cmdAdjustSetpoints.Execute();
            }
            catch (PreValidationException)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Copying is left to CopySingleChildPropertyInternal. CloneInternal uses this method to
        /// fill a fixture it has just created.
        /// </summary>
        public void CopyFixtureTo(Fixture targetFixture)
        {
            CopySingleChildPropertyInternal(targetFixture);
        }


        #region WriteProperties



        /// <summary>
        /// This method Writes out the base class properties into a specified Binary Writer Object. This is called by both derived classes of this class because the base class properties of both the derived classes are saved into the same table.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for a deleted fixture. Every other column is written only when
            // IsDeleted is false, so a deleted row carries just its key.
            writer.Write("Id", this.Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ObjectType", (ushort)this.ObjectType);

                if (!IsUserDefined)
                {
                    // A fixture that is not user defined has its template IDs refreshed from its
                    // parent first. The four template fields below must be written after this
                    // call, or they would hold the values from before the refresh.
                    SetTemplateIDBasedOnParent();
                }

                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                // BelridorParent is read for both Id and ObjectType with no null check, so a
                // fixture must have a parent by the time it is written.
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
				// DesignRevision is read through Value and narrowed to ushort before it is
				// written.
				ushort designRevision = (ushort)DesignRevision.Value;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                // LoadType and CurrentLoadTypePropertiesType are narrowed to byte, and Voltage is
                // written as int.
                writer.Write("LoadType", (byte)this.LoadType);
                writer.Write("CurrentLoadTypePropertiesType", (byte)this.CurrentLoadTypePropertiesType);
                writer.Write("FixtureWattage", this.FixtureWattage);
                writer.Write("ManufacturerModel", this.ManufacturerModel);
                writer.Write("ManufacturerName", this.ManufacturerName);
                writer.Write("Notes", this.Notes);
                writer.Write("PriceCurrency", this.PriceCurrency);
                writer.Write("PriceValue", this.PriceValue);
                writer.Write("Voltage", (int)this.Voltage);
                writer.Write("FixtureDescription", this.FixtureDescription);

                // When no fixture group is set, an explicit null is written rather than leaving
                // the column out. The controller model column below follows the same rule.
                if (this.AssociatedFixtureGroup != null)
                {
                    writer.Write("AssociatedFixtureGroupId", AssociatedFixtureGroup.Id);
                }
                else
                {
                    writer.Write("AssociatedFixtureGroupId", (uint?)null);
                }

                if (FixtureControllerModelInfo != null)
                {
                    writer.Write("FixtureControllerModelInfo", FixtureControllerModelInfo.Id);
                }
                else
                {
                    writer.Write("FixtureControllerModelInfo", (uint?)null);
                }

                // A load-type properties object, when present, writes its own columns into the
                // same writer, between the fixture's common columns and FixtureInfoID.
                if (currentLoadTypeProperties != null)
                {
                    currentLoadTypeProperties.WriteProperties(writer);
                }

                // Only Belridor, LED and LSI fixtures write a real FixtureInfo id, so FixtureInfo
                // must be non-null for them. Other types write 0, except when their properties
                // type is NoAdvancedProperties; then FixtureInfoID is not written at all.
                if (this.ObjectType == ObjectType.BelridorFixture ||
                    this.ObjectType == ObjectType.LedFixture ||
                    this.ObjectType == ObjectType.LSIFixture)
                {
                    writer.Write("FixtureInfoID", this.FixtureInfo.Id);
                }
                else if (CurrentLoadTypePropertiesType != Infrastructure.DomainObjectFramework.LoadTypePropertiesType.NoAdvancedProperties)
                {
                    //Not used when CurrentLoadTypePropertiesType is 'NoAdvancedProperties'
                    writer.Write("FixtureInfoID", (uint)0);
                }
                writer.Write("Xid", this.Xid);


                // Five subtypes, including LED classic and ecosystem embedded, write their own
                // extra columns through the virtual method below. Every other type writes the null
                // property set of all five subtypes, so each subtype column still gets a value for
                // that row.
                if (ObjectType == ObjectType.BelridorFixture ||
                    ObjectType == ObjectType.LedClassicFixture ||
                    ObjectType == ObjectType.LedFixture ||
                    ObjectType == ObjectType.EcosystemEmbeddedFixture ||
                    ObjectType == ObjectType.LSIFixture)
                {
                    WriteCustomFixtureSpecificProperties(writer);
                }
                else
                {
                    LedFixture.WriteNullProperties(writer);
                    BelridorFixture.WriteNullProperties(writer);
                    EcosystemEmbeddedFixture.WriteNullProperties(writer);
                    LedClassicFixture.WriteNullProperties(writer);
                    LSIFixture.WriteNullProperties(writer);
                }

            }
        }

        /// <summary>
        /// Writes the custom fixture properties.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected virtual void WriteCustomFixtureSpecificProperties(IWriter writer)
        {
            // Each subtype listed in the type check in WriteProperties must override this method,
            // because the base version always throws NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion WriteProperties

        #region LoaderFramework
        /// <summary>
        /// All Fixtures will be reteived from the Database
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with an invalid-argument exception before anything is
            // read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CLASS_NULL_OR_INVALID_ARGUMENT, "reader");
            }

            // The do-while reads the first result set before calling NextResult, so every result
            // set in the reader is walked row by row. Each row yields a fixture, and a cached
            // instance is reused when one is already present.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                }
            } while (reader.NextResult());

        }

        /// <summary>
        /// Method to fetch fixture assignments directly from database
        /// </summary>
        private void LoadAllFixtureAssignments()
        {
            // Change events are suppressed and the dirty flag is captured before loading, so
            // filling the association list from saved rows is not taken as a user edit.
            var initialDirty = false;
            var oldSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            initialDirty = IsDirty;

            // New fixtures have no saved rows, and override fixtures are not user defined, so both
            // skip the query and leave the list unchanged.
            if (!IsNew && IsUserDefined)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_FixtureAssignmentsInFixture"))
                {

                    provider.Add("@InpFixtureID", this.Id);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row becomes a cached or new FixtureAssignment. A null result is
                        // skipped, and the others go to LoadItemInternal, which uses LoadItem
                        // instead of AddItem.
                        var fixtureAssignment = FixtureAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (fixtureAssignment != null)
                        {
                            LoadItemInternal(fixtureAssignment);
                        }
                    }

                }
            }

            // If the fixture was clean before the load, it is marked clean again. A fixture that
            // was already dirty stays dirty.
            if (!initialDirty)
            { MarkClean(); }
            // The earlier SuppressEvent value is restored rather than set to false, so a caller
            // that had already suppressed events keeps them suppressed.
            SuppressEvent = oldSuppressEvent;
        }

        /// <summary>
        /// Method to fetch smart lamps directly from database
        /// </summary>
        private void LoadAllSmartLamps()
        {
            // Event and dirty handling work as for fixture assignments, but there is no
            // IsUserDefined check here, so override fixtures load their smart lamps as well.
            var oldSuppressEvent = SuppressEvent;
            var isDirty = IsDirty;
            SuppressEvent = true;

            if (!IsNew)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_SmartLampsInFixture"))
                {

                    provider.Add("@InpFixtureID", Id);
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        var smartLampBase = SmartLampBase.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (smartLampBase != null)
                        {
                            LoadItemInternal(smartLampBase);
                        }
                    }

                }
            }

            // The fixture is marked clean only when it was clean before and the load itself made
            // it dirty.
            if (!isDirty && IsDirty)
            {
                MarkClean();
            }

            SuppressEvent = oldSuppressEvent;
        }
        #endregion LoaderFramework

        #region CloneRegion
        /// <summary>
        /// To clone a Fixture
        /// </summary>
        /// <returns></returns>
        internal virtual Fixture CloneFixture(ProjectDomainObjectBase newParent)
        {
            Fixture returnFixture;
            // Every copy is named Override Fixture and placed under newParent. Shade and KoMaxxl
            // shade fixtures are built by ShadeFixture.Create with this object type; every other
            // type, LED classic and ecosystem embedded included, is built by Create.
            switch(this.ObjectType)
            {
                case ObjectType.BelridorShadeFixture:
                case ObjectType.BelridorKoMaxxlFixture:
                    returnFixture = ShadeFixture.Create(this.ObjectType, "Override Fixture", newParent);
                    break;
                case ObjectType.LedClassicFixture:
                    returnFixture = Create("Override Fixture",newParent);
                    break;
                case ObjectType.EcosystemEmbeddedFixture:
                    returnFixture = Create("Override Fixture", newParent);
                    break;
                default:
                    returnFixture = Create("Override Fixture",newParent);
                    break;
            }

            // Load type, wattage and voltage are always copied.
            returnFixture.LoadType = LoadType;
            // Lamp wattage, lamp quantity and ballast are copied only when the load-type
            // properties are lighting.
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                returnFixture.LampWattage = LampWattage;
                returnFixture.LampQuantity = LampQuantity;
                returnFixture.BallastInfo = BallastInfo;
            }
            // Wattage and voltage are set through the fixtureWattage and voltage fields, not
            // through the FixtureWattage and Voltage properties.
            returnFixture.fixtureWattage = FixtureWattage;
            returnFixture.voltage = Voltage;
            return returnFixture;
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The new fixture comes from the project factory for this ObjectType with a default
            // name, then receives this fixture's properties through CopyFixtureTo.
            Fixture newFixture = Project.Fetch().CreateFixtureBasedOnLoadType(ObjectType, GetDefaultNewFixtureName());            
            CopyFixtureTo(newFixture);
            return newFixture;
        }

        internal override void CloneAssociations()
        {
            //nothing to be cloned here
        }

        private string GetDefaultNewFixtureName()
        {
            // for shade and roller shade fixtures name shold check for shade name
            // for other fixtures check for name
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                if (this.ObjectType.IsShadeFixture())
                {
                    // Shade fixtures take the next free name from the list for their own object
                    // type, using the shade fixture string as the base.
                    return Project.Fetch().GetNextAvailableNameInList(ObjectType, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DeviceView_FixtureRB));
                }
                else
                {
                    // All other fixtures draw on the generic Fixture list and the default fixture
                    // string, so they share one naming sequence whatever their subtype.
                    return Project.Fetch().GetNextAvailableNameInList(ObjectType.Fixture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DEFAULT_FIXTURE));
                }
        }
            else
            {
                // For product types outside that check, the default name is an empty string.
                return string.Empty;
            }
        }


        #region Clone our from off template state and create localized version
        /// <summary>
        /// Checks that the passed object is similar to this object
        /// </summary>
        /// <param name="cloneDomainObject"></param>
        /// <returns></returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The result is true only when the other object is a Fixture and every property listed
            // below equals this fixture's value.
            Fixture fixture = cloneDomainObject as Fixture;
            bool result = false;
            if (
                fixture != null &&
                fixture.FixtureWattage == this.FixtureWattage &&
                fixture.LoadType == this.LoadType &&
                fixture.ManufacturerModel == this.ManufacturerModel &&
                fixture.ManufacturerName == this.ManufacturerName &&
                fixture.Notes == this.Notes &&
                fixture.FixtureDescription == this.FixtureDescription &&
                fixture.PriceCurrency == this.PriceCurrency &&
                fixture.PriceValue == this.PriceValue &&
                fixture.Voltage == this.Voltage && 
                fixture.PhaseControl == this.PhaseControl && 
                fixture.AbsoluteMinimumLevel == this.AbsoluteMinimumLevel &&
                fixture.BallastFactor == this.BallastFactor && 
                fixture.BallastInfo == this.BallastInfo && 
                fixture.BallastInterface == this.BallastInterface && 
                fixture.BlankingPulse == this.BlankingPulse && 
                fixture.BlipTimeOffset == this.BlipTimeOffset && 
                fixture.BlipWidth == this.BlipWidth && 
                fixture.DimmingRange == this.DimmingRange && 
                fixture.ElectronicBypassTime == this.ElectronicBypassTime && 
                fixture.FixtureLampType == this.FixtureLampType && 
                fixture.FrequencyFiltering == this.FrequencyFiltering && 
                fixture.HighEnd == this.HighEnd && 
                fixture.LampQuantity == this.LampQuantity && 
                fixture.LampWattage == this.LampWattage && 
                fixture.LoadInterface == this.LoadInterface && 
                fixture.LoadInterfaceQuantity == this.LoadInterfaceQuantity && 
                fixture.LowEnd == this.LowEnd && 
                fixture.Slushing == this.Slushing && 
                fixture.SoftStart == this.SoftStart && 
                fixture.SoftwarePll == this.SoftwarePll && 
                fixture.VoltageCompensationAlgorithm == this.VoltageCompensationAlgorithm && 
                fixture.FixtureControllerModelInfo == this.FixtureControllerModelInfo &&
                fixture.IsConfigurableProduct == this.IsConfigurableProduct &&
                fixture.ConfigurableProductFamily == this.ConfigurableProductFamily)
                
            {
                // if both are non-null, compare. else one of them is null.
                if (fixture.ConfigurationInformation != null || this.ConfigurationInformation != null)
                {
                    ProductConfigurationInformation clone = fixture.ConfigurationInformation as ProductConfigurationInformation;
                    ProductConfigurationInformation original = this.ConfigurationInformation as ProductConfigurationInformation;
                    // When either side has configuration information, both must be
                    // ProductConfigurationInformation and must match through IsCloneOf. For
                    // example, one null and one set gives false, while both null skips this block
                    // and gives true.
                    if (clone == null || original == null || !clone.IsCloneOf(original)) return result;
                }
                result = true;                  
            }
            return result;
        }
        #endregion

        /// <summary>
        /// return true if any of the channel in the fixture has
        /// default FA count more than 1 else return false
        /// </summary>
        /// <returns></returns>
        public bool IsFixtureUsedWithMultipleFixtureQty()
        {
            bool isMultiple = false;            
            // The assignments come from GetAllFixtureAssignments, so an override fixture has at
            // most its parent assignment to check.
            var associatedFAs = this.GetAllFixtureAssignments();
            foreach (FixtureAssignment fa in associatedFAs)
            {
                // Assignments are matched to this fixture by comparing ids. Any match whose
                // NumberOfFixtures is more than 1 makes the result true, and the
                // loop stops at the first one.
                if (this.id == fa.AssignedFixture.id)
                {
                    if (fa.NumberOfFixtures > 1)
                    {
                        isMultiple = true;
                        break;
                    }
                }
            }

            return isMultiple;
        }


        internal ModelInterfaceInfoPair GetModelInterfaceInfoPairForFixture(Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType loadType)
        {
            ModelInterfaceInfoPair defaultBallastModelPair = null;
            // Load types that are not fluorescent skip the search and return null.
            if (BallastCalculator.IsLoadTypeFluorescent(loadType))
            {
                bool defaultPairFound = false;
                ReadOnlyCollection<ModelInterfaceInfoPair> modelInfoList = null;
                
                // Get the list of filtered ballasts by querying the Ballast database for the ballasts that match the search criteria.
                Project currentProject = Project.Fetch();
                // The ballast query filters on lamp wattage and lamp quantity, both truncated to
                // int, and on dimming range, lamp type and the project's show-obsolete-ballast
                // setting.
                modelInfoList = BallastCalculator.GetFilteredBallastList(loadType, (int)LampWattage, (int)LampQuantity, DimmingRange, FixtureLampType, currentProject.ShowObsoleteBallast);

                if (this.BallastInfo != null)
                {
                    foreach (ModelInterfaceInfoPair currentBallastPair in modelInfoList)
                    {
                        // A pair matches only when its ballast id equals BallastInfo's and the
                        // interfaces agree: both set with the same id, or both null. The right
                        // ballast paired with a different interface is passed over.
                        if (this.BallastInfo.Id == currentBallastPair.ModelInfo.Id)
                        {
                            if ((this.BallastInterface != null && currentBallastPair.InterfaceModelInfo != null) &&
                                this.BallastInterface.Id == currentBallastPair.InterfaceModelInfo.Id)
                            {
                                defaultBallastModelPair = currentBallastPair;
                                defaultPairFound = true;
                                break;
                            }
                            else if (this.BallastInterface == null && currentBallastPair.InterfaceModelInfo == null)
                            {
                                defaultBallastModelPair = currentBallastPair;
                                defaultPairFound = true;
                                break;
                            }
                        }
                    }
                }

                // With no match, for example when BallastInfo is null, the first filtered pair
                // becomes the default. An empty list leaves the result null.
                if (!defaultPairFound && modelInfoList != null && modelInfoList.Count > 0)
                {
                    defaultBallastModelPair = modelInfoList[0];
                }
            }

            return defaultBallastModelPair;
        }

        /// <summary>
        /// The Phase Control for the Fixture is decided based on the loadtype of Fixture.
        /// If the Fixture is Lighting then the PhaseControl for the Fixture is as
        /// assigned in the fixture properties UI
        /// Otherwise the PhaseControl is by default set to 'Forward'
        /// </summary>
        /// <returns></returns>
        internal byte GetPhaseControl()
        {
            // Forward is returned for every properties type outside lighting, digital lighting and
            // Neo0To10, whatever PhaseControl holds. Those three types return the stored
            // PhaseControl.
            PhaseControl fixturePhaseControl = Belridor.Gulliver.DomainObjects.PhaseControl.Forward;
            if (this.CurrentLoadTypePropertiesType.IsLighting() || this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DigitalLighting
                || this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Neo0To10)
            {
                fixturePhaseControl = this.PhaseControl;
            }
            return (byte)fixturePhaseControl;

        }

        /// <summary>
        /// This method calibrates setpoints when the fixture is set to Celsius.
        /// The absolute value will be converted to a fahrenheit value, and then validated as a valid set point.
        /// </summary>
        /// <param name="heat">Heating Set point</param>
        /// <param name="cool">Cooling Set point</param>
        /// <returns>void</returns>
        public void CalibrateSetPointsForCelsius(ref double heat,ref double cool,bool doesSetpointHaveMultiplyFactor = false)
        {
            // Only HVAC fixtures set to Celsius are changed. For any other fixture, heat and cool
            // come back exactly as passed.
            if (!this.LoadType.IsHvac())  return;
            if (this.TemperatureUnits != TemperatureUnitType.Celsius) return;

            // Both inputs go through GetAbsoluteCelsius. The heat/cool delta goes through
            // GetRelativeCelsius and is truncated to byte.
            double absoluteCool = (double)TemperatureConverter.GetAbsoluteCelsius(cool);
            double absoluteHeat = (double)TemperatureConverter.GetAbsoluteCelsius(heat);

            byte deltaCelsius = (byte)TemperatureConverter.GetRelativeCelsius(this.SetPointHeatCoolDelta);

            // The ref parameters are replaced with their GetAbsoluteFahrenheit values even when
            // the first check passes, so on this path callers always get the converted pair back.
            heat =(double)TemperatureConverter.GetAbsoluteFahrenheit(absoluteHeat);
            cool = (double)TemperatureConverter.GetAbsoluteFahrenheit(absoluteCool);

            // The pair is rejected when the update command fails prevalidation or when the Celsius
            // gap is smaller than the Celsius delta. The fallbacks below are then tried in order,
            // and each replaces both values.
            if (!AreValidHeatCoolSetPoints(heat, cool,doesSetpointHaveMultiplyFactor) || (absoluteCool - absoluteHeat) < deltaCelsius)
            {
                // first check whether it is still possible to change the heat set point upward
                heat = (double)TemperatureConverter.GetAbsoluteFahrenheit(absoluteHeat);

                // If heatSetPoint is maxed out (52C), use the next permitted value(54C)),but use Fahrenheit terms
                cool = (double)TemperatureConverter.GetAbsoluteFahrenheit(absoluteHeat + deltaCelsius);

                if (!AreValidHeatCoolSetPoints(heat, cool, doesSetpointHaveMultiplyFactor))
                {
                    // next check whether it is still possible to change the cool set point downward
                    heat = (double)TemperatureConverter.GetAbsoluteFahrenheit(absoluteCool - deltaCelsius);
                    cool = (double)TemperatureConverter.GetAbsoluteFahrenheit(absoluteCool);

                    if (!AreValidHeatCoolSetPoints(heat, cool, doesSetpointHaveMultiplyFactor))
                    {
                        // check the default nominal setpoints. (both 80 F and 60 F are within range, so conversion would be as simple as it gets.
                        heat = (double)TemperatureConverter.GetAbsoluteFahrenheit((double)Convert.ToInt32(TemperatureConverter.GetAbsoluteCelsius((byte)60)));
                        cool = (double)TemperatureConverter.GetAbsoluteFahrenheit((double)Convert.ToInt32(TemperatureConverter.GetAbsoluteCelsius((byte)80)));
                    }
                }
            }
        }

        /// <summary>
        /// Calculates setpoint values within valid range
        /// </summary>
        /// <param name="heat">Heating Set Point</param>
        /// <param name="cool">Cooling Set Point</param>
        internal void CalibrateSetpoints(ref double heat, ref double cool)
        {
            //Get the closes value 1, in case it is not already a setpoint
            double minHeat = MinHeatSetpoint;
            double maxCool = MaxCoolSetpoint;
            double maxHeat = MaxHeatSetpoint;
            double minCool = MinCoolSetpoint;
            // dbDelta is compared with the raw difference cool minus heat, both before the shift
            // and after the clamps.
            byte dbDelta = SetPointHeatCoolDelta; // This is database value this value should not be edited
            // Setpoint Calibration Routine starts

            // Determine the maximum amount we are allowed to nudge the setpoints in either direction
            // First determine if the heat can come down
            double maxHeatShift = (heat > minHeat) ? (double)(heat - minHeat) : 0;

            // Second determine if the cool can go up
            double maxCoolShift = (cool < maxCool) ? (double)(maxCool - cool) : 0;

            // Now move the setpoints outward just enough to satisfy the delta, if possible, subject to the maximum shifts
            double delta_shift = (dbDelta > (cool - heat)) ? (double)(dbDelta - (cool - heat)) : 0;
            // maxHeatShift is how far heat may drop before reaching MinHeatSetpoint, and
            // maxCoolShift is how far cool may rise before reaching MaxCoolSetpoint; each is 0
            // when already at or past its limit. delta_shift is how far the gap falls short of
            // dbDelta, and 0 means no shift is needed.
            if (delta_shift != 0)
            {
                // The shortfall is split with heat taking the floor of half and cool the ceiling.
                // For example, heat 70, cool 72 and delta 5 give a shortfall of 3, so heatShift is
                // 1 and coolShift is 2, giving 69 and 74 when both fit.
                byte heatShift = (byte)Math.Floor(delta_shift / 2);
                byte coolShift = (byte)Math.Ceiling(delta_shift / 2);

                // We check to make sure an equal split will fit within both constraints,
                // this means that we can shift evenly on both sides.
                if ((heatShift <= maxHeatShift) && (coolShift <= maxCoolShift))
                {
                    heat = heat - heatShift;
                    cool = cool + coolShift;
                }
                else if (heatShift <= maxHeatShift)   //If the cool doesn't fit, check to see if the heat would fit if we increased it by the overflow from the cool
                {
                    // When cool cannot take its share, heat takes the rest. For example, heat 87
                    // and cool 90, with MaxCoolSetpoint 90 and delta 5, give shifts of 1 and 1
                    // with maxCoolShift 0; overflow is then 2, giving heat 85 and cool 90 if the
                    // heat limit allows it.
                    double overflow = (double)(heatShift + (coolShift - maxCoolShift));
                    if (overflow <= maxHeatShift)   //If the value will fit, shift the heat down and the cool up
                    {
                        heat = heat - overflow;
                        cool = cool + maxCoolShift;
                    }
                    //else the cool and the heat will overlap, so we can't accommodate the delta
                }
                else if (coolShift <= maxCoolShift)       //If the heat doesn't fit, check to see if the cool will take the overflow
                {
                    // This is the mirror case: heat drops all the way to its limit, and cool takes
                    // its own share plus the part heat could not. If neither branch fits, the
                    // values are left for the clamps below.
                    double overflow = (double)(coolShift + (heatShift - maxHeatShift));
                    if (overflow <= maxCoolShift) //If the value will fit, shift the cool up and the heat down
                    {
                        heat = heat - maxHeatShift;
                        cool = cool + overflow;
                    }
                    //else the cool and the heat will overlap, so we can't accommodate the delta
                }
            }

            // Each value is then clamped to its own minimum and maximum. This can shrink the gap
            // again after the shift.
            if(heat < (minHeat))
			{
                heat = (minHeat);
            }

            if (heat > (maxHeat))
            {
                heat = (maxHeat);
            }

            if (cool < (minCool))
            {
                cool = (minCool);
            }

            if (cool>(maxCool))
            {
                cool = (maxCool);
            }

            // If the gap is still below dbDelta after clamping, the pair is replaced by the fixed
            // values 60 and 80.
            if (dbDelta > cool - heat)
            {
                heat = 60;
                cool = 80;
            }
            // The result then passes through the Celsius routine, which changes it only for HVAC
            // fixtures in Celsius.
            CalibrateSetPointsForCelsius(ref heat,ref cool);

            // Setpoint Calibration Routine ends
        }
        
        #endregion CloneRegion

        /// <summary>
        /// method to get all fixture assignments of this fixture.
        /// </summary>
        /// <returns></returns>
        public List<FixtureAssignment> GetAllFixtureAssignments()
        {
            // User-defined fixtures return a copy of their assignment list. Override fixtures have
            // no list of their own: their only candidate is their parent, which is returned when
            // it is a FixtureAssignment that is not deleted and whose AssignedFixture equals this
            // fixture; otherwise the list is empty.
            if (IsUserDefined)
            {
                return ObservableAssociatedFixtureAssignments.ToList();
            }
            else
            {
                // For override fixtures parent assigned to it will be fixture assignmnet not switchleg
                List<FixtureAssignment> listFixtureAssignments = new List<FixtureAssignment>();
                FixtureAssignment fixtureAssignment = this.BelridorParent as FixtureAssignment;
                if ((fixtureAssignment != null) && !fixtureAssignment.IsDeleted && fixtureAssignment.AssignedFixture.Equals(this)) 
                {
                    listFixtureAssignments.Add(fixtureAssignment);
                }

                return listFixtureAssignments;
            }
        }

        public ReadOnlyCollection<SmartLampBase> GetSmartLamps()
        {           
            // AssociatedSmartLamps was created with LoadAllSmartLamps as its loader, and its
            // contents come back as a read-only collection.
            return AssociatedSmartLamps.GetContents();
        }

        /// <summary>
        /// Determines if the given load type can allow assignment of multiple fixture quantity
        /// Multiple fixture qty is not allowed for enclosures &amp; dimmers with fixture mount.
        /// </summary>
        /// <param name="loadType">the load type to be assigned to the fixture</param>
        /// <param name="ballastInterface">the interface assigned to the load type. if this is null, then interface checking is skipped</param>
        /// <returns>true if qty can be more than 1. else false</returns>
        public static bool CanAllowMultipleFixtureQuantity(LoadType loadType, ModelInfo ballastInterface = null)
        {
            // The default ballast for the load type is looked up first. A smart load type whose
            // default ballast has an enclosure never allows a quantity above one.
            ModelInterfaceInfoPair model = BallastCalculator.GetDefaultBallastForLoadType(loadType);
            if (loadType.IsSmartLoadType() && model.ModelInfo.EnclosureDeviceInfo != null)
            {
                return false;
            }
            // Separately, an interface with a fixture-mount enclosure blocks a multiple quantity.
            // A null interface skips this check.
            if (ballastInterface != null && ballastInterface.EnclosureDeviceInfo != null && ballastInterface.EnclosureDeviceInfo.IsFixtureMount)
            {
                return false;
            }

            return true;
        }

        protected override void SetParent(ObjectType parentObjectType, Nullable<uint> parentID)
        {
            // The parent is stored as a lazy reference that holds the id and the fetch function
            // for its type: project root, fixture assignment, smart lamp or linear smart lamp. Any
            // other parent type throws.
            switch (parentObjectType)
            {
                case ObjectType.Root:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Project.Fetch));
                    break;
                case ObjectType.FixtureAssignment:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, FixtureAssignment.Fetch));
                    break;
                case ObjectType.SmartLamp:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SmartLamp.Fetch));
                    break;
                case ObjectType.LinearSmartLamp:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, LinearSmartLamp.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.INVALID_ARGUMENTS);
            }
        }

        /// <summary>
        /// Changes the zone type of the fixture to the selected load type.
        /// </summary>
        /// <param name="selectedLoadType">the load type to change to</param>
        public void ChangeZoneType(LoadType selectedLoadType)
        {
            // The zone type change runs through ChangeZoneTypeCommand instead of setting LoadType
            // here.
            ChangeZoneTypeCommand command = new ChangeZoneTypeCommand(this, selectedLoadType);
            command.Execute();
        }

        /// <summary>
        /// method to assign a fixture assignment to the fixture
        /// </summary>
        /// <param name="fixtureAssignment"></param>
        internal void AssignFixtureAssignment(FixtureAssignment fixtureAssignment)
        {
            // The assignment and unassignment methods below all go through command objects rather
            // than editing the association lists themselves.
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, fixtureAssignment);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// method to unassign a fixture assignment from the fixture
        /// </summary>
        /// <param name="fixtureAssignment"></param>
        internal void UnassignFixtureAssignment(FixtureAssignment fixtureAssignment)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, fixtureAssignment);
            command.Execute();
        }

        /// <summary>
        /// method to assign a smart lamp
        /// </summary>
        /// <param name="smartLamp"></param>
        internal void AssignSmartLamp(SmartLampBase smartLamp)
        {
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, smartLamp);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// method to unassign a smart lamp
        /// </summary>
        /// <param name="smartLamp"></param>
        internal void UnassignSmartLamp(SmartLampBase smartLamp)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, smartLamp);
            command.Execute();
        }

        /// <summary>
        /// internal method to assign child selections 
        /// </summary>
        /// <param name="child"></param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.FixtureAssignment:
                    // Only user-defined fixtures keep an assignment list. Assigning a fixture
                    // assignment to an override fixture throws.
                    if (this.IsUserDefined)
                    {
                        AssociatedFixtureAssignments.AddItem((FixtureAssignment)child);
                    }
                    else
                    {
                        throw new Exception("You can not assign the override fixture");
                    }
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.SmartLamp:
                case ObjectType.LinearSmartLamp:
                    {
                        // Smart lamps and linear smart lamps share one association list.
                        AssociatedSmartLamps.AddItem((SmartLampBase)child);

                        SmartLamp smartLamp = child as SmartLamp;
                        // A SmartLamp that already has an emitter and an assigned fixture also has
                        // its emitter channel configuration set, after it has joined the list.
                        if (smartLamp != null && smartLamp.Emitter != null && smartLamp.AssignedFixture != null)
                        {
                            AssignEmitterChannelConfigOnChangingLoadTypeOrProductType(smartLamp);
                        }
                    }
                    break;
                default:
                    base.AssignItemInternal(child);
                    break;
            }
        }

        /// <summary>
        /// internal method to unassign child selections
        /// </summary>
        /// <param name="child"></param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.FixtureAssignment:
                    // Unassigning follows the same rule: an override fixture throws instead of
                    // removing the assignment.
                    if (this.IsUserDefined)
                    {
                        AssociatedFixtureAssignments.RemoveItem((FixtureAssignment)child);
                    }
                    else
                    {
                        throw new Exception("You can not un-assign the override fixture");
                    }
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.SmartLamp:
                    AssociatedSmartLamps.RemoveItem((SmartLampBase)child);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.LinearSmartLamp:
                    AssociatedSmartLamps.RemoveItem((SmartLampBase)child);
                    break;
                default:
                    // Child types not handled here are passed to the base class.
                    base.UnassignItemInternal(child);
                    break;
            }
        }

        /// <summary>
        /// Get whether or not lamps are color-tunable, white-tunable or unknown
        /// </summary>
        /// <returns>The white-tune type of the fixture's lamps</returns>
        public WhiteTuneFixtureType GetWhiteTuneFixtureType()
        {
            WhiteTuneFixtureType colorType = WhiteTuneFixtureType.Unknown;
            if (IsWhiteTunableFixture)
            {
                // A white-tunable fixture reports WhiteTune when IsColorTempFixture is true and
                // ColorTunable otherwise. A fixture that is not white-tunable reports Unknown.
                colorType = IsColorTempFixture ? WhiteTuneFixtureType.WhiteTune : WhiteTuneFixtureType.ColorTunable;
            }
            return colorType;
        }

        /// <summary>
        /// Changes the properties of Fixtures based on their Loadtype
        /// </summary>
        /// <param name="switchLeg"></param>
        public void UpdateHVACFixtureProperties(SwitchLeg switchLeg)
        {
            //Recalculate FA.
            this.RecalculateFixtureAssignmentCount(switchLeg.ChildFixtureAssignments[0]);
            //Default setpoints.
            this.SetDefaultSetPoints(Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.HVAC);
            // Operting modes and speeds.
            this.ApplyFanSpeedsAndOperatingModes(OperatingModes.HeatCool, (FanSpeeds.Intelligent | FanSpeeds.Low |
                                                                                 FanSpeeds.Medium | FanSpeeds.High));
            //Update fixture TempUnits based on the current PC user settings of Temperature Units.
            this.TemperatureUnits = Project.Fetch().TemperatureUnits;
        }

        /// <summary>
        /// method to get all linked or custom switchLeg used among fixture assignments
        /// </summary>
        /// <returns></returns>
        public List<SwitchLeg> GetLinkedOrCustomSwitchLeg(bool isCustomized)
        {
            // Takes the parent of each assignment, keeps only SwitchLeg parents, removes
            // duplicates, and then keeps those whose IsCustomized equals the argument.
            return GetAllFixtureAssignments().Select(fixtureAssignment => fixtureAssignment.BelridorParent).OfType<SwitchLeg>().Distinct().Where(swl => swl.IsCustomized == isCustomized).ToList();
        }

        /// <summary>
        /// Method to return a list of emitters associated with this fixture
        /// </summary>
        /// <returns></returns>
        public List<Emitter> GetLinkedEmitter()
        {
            // Follows the same path as the method above but keeps distinct Emitter parents, so a
            // fixture with no emitter-parented assignments gives an empty list.
            return GetAllFixtureAssignments().Select(fixtureAssignment => fixtureAssignment.BelridorParent).OfType<Emitter>().Distinct().ToList();
        }
        
        

        
        /// <summary>
        /// Create the list of AssociatedFixtureAssignments
        /// </summary>
        private void CreateAssociatedFixtureAssignmentsList()
        {
             // LoadAllFixtureAssignments is passed to this list as its loader.
             this.associatedFixtureAssignments = new AssociationList<FixtureAssignment, Fixture>(this, "AssociatedFixtureAssignments", LoadAllFixtureAssignments);
        }

        /// <summary>
        /// Create the list of AssociatedSmartLamps
        /// </summary>
        private void CreateAssociatedSmartLampsList()
        {
            //SMART-CONNECT CHANGE: Changes made to create Seperate Association List for SmartLamp and LinearSmartLamp
            associatedSmartLamps = new AssociationList<SmartLampBase, Fixture>(this, "AssociatedSmartLamps", LoadAllSmartLamps);
        }

        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            // Used when reading saved rows: it calls LoadItem on the lists, while the assign path
            // calls AddItem. Any child type other than a fixture assignment or either smart lamp
            // kind throws.
            switch (child.ObjectType)
            {
                case ObjectType.FixtureAssignment:
                    AssociatedFixtureAssignments.LoadItem((FixtureAssignment)child);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.SmartLamp:
                    //SMART-CONNECT CHANGE: Changes made to Add LinearSmartLamp into AssociatedSmartLamps
                    AssociatedSmartLamps.LoadItem((SmartLampBase)child);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.LinearSmartLamp:
                    AssociatedSmartLamps.LoadItem((SmartLampBase)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.MISCELLANEOUS_CONTROL_TYPE_INVALID, typeof(FixtureGroup).ToString());
            }
        }
    }
}
