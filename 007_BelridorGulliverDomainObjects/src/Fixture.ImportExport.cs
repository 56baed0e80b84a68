/*
 * Turns a fixture into name/value pairs for export and builds a fixture from one CSV import row,
 * so that exported values can be read back in. Export walks Fixture.PropertyNames and reads each
 * matching property by reflection. Model references are written as their Id, and a property that
 * refuses the current load type is written as null. Import consumes the row in a fixed order:
 * LoadType first, then SetLoadTypeProperties, then the keys that depend on the load type. Each
 * handled key is removed, and the generic importer applies whatever is left. The
 * colour-temperature getters work only for lighting load types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using System.Reflection;
using System.Linq.Expressions;
using Belridor.Gulliver.CoreInfrastructure.Logging;



namespace Belridor.Gulliver.DomainObjects
{
    public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
    {


        internal override List<KeyValuePair<string, object>> GetExportableData()
        {
            // GetProperties returns public properties only, and a parallel list of their names is
            // built so that IndexOf on a name gives the matching index in this array.
            PropertyInfo[] propertyInfo = this.GetType().GetProperties();
            List<string> importableProperty = Fixture.PropertyNames;
            List<string> propertyInfoNameList = new List<string>();
            List<KeyValuePair<string, object>> exportableData = new List<KeyValuePair<string, object>>();

            foreach (PropertyInfo property in propertyInfo)
            {
                propertyInfoNameList.Add(property.Name);                
            }

            // Output order follows Fixture.PropertyNames, not reflection order, and each listed
            // name yields exactly one pair; a name with no matching property is exported with a
            // null value.
            foreach (string property in importableProperty)
            {
                if (propertyInfoNameList.Contains(property))
                {
                    object propertyValue = GetFixturePropertyValue(propertyInfo, propertyInfoNameList.IndexOf(property));
                    exportableData.Add(new KeyValuePair<string, object>(property, propertyValue));
                }                
                else
                    exportableData.Add(new KeyValuePair<string, object>(property, null));
            }
            return exportableData;
        }

        internal virtual object GetFixturePropertyValue(PropertyInfo[] propertyInfos, int propertyIndex)
        {
            object propertyValue = null;
            try
            {
                // A getter that throws inside GetValue surfaces as TargetInvocationException,
                // which is why the catch below unwraps InnerException.
                propertyValue = this.GetType().GetProperty(propertyInfos[propertyIndex].Name).GetValue(this, null);

                // A model reference is exported as its Id, the numeric form InitializeFromCSVFile
                // converts with Convert.ToUInt32 and looks up again.
                if (propertyInfos[propertyIndex].PropertyType == typeof(ModelInfo) && propertyValue != null)
                    propertyValue = (propertyValue as ModelInfo).Id;
            }
            catch (TargetInvocationException exception)
            {
                // Getters that do not apply to the current load type throw
                // InvalidLoadTypePropertyException, and that property is then exported as null;
                // any other failure is rethrown with its stack intact.
                if (!(exception.InnerException is InvalidLoadTypePropertyException))
                    throw;
            }
            return propertyValue;
        }

        #region Implementation of IDomainObject
        /// <summary>
        /// initialize the Object from CSV file
        /// </summary>
        /// <param name="propertiesMap">dictionary containing the Property nama as key and property Value as value</param>
        /// <returns>true if successfull else false</returns>
        internal virtual bool InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            // Becomes false when a referenced model id is not found, but the import still runs to
            // the end and the fixture is still cached.
            bool isSucessfull = true;
            if (propertiesMap.ContainsKey("LoadType"))
            {
                // LoadType is applied first because SetLoadTypeProperties and every IsLighting
                // check below depend on it. Enum.Parse throws on an unknown name, and without the
                // key the current LoadType is kept.
                this.LoadType = (LoadType)Enum.Parse(typeof(LoadType), propertiesMap["LoadType"]);
                // Removing handled keys stops DomainObjectInitializer at the end from applying
                // them a second time.
                propertiesMap.Remove("LoadType");
            }

            if (propertiesMap.ContainsKey("FixtureLampType"))
            {
                LampType lampType;
                // Only NoLamp_OLV is rewritten, to LampType.None; any other value stays in the map
                // for the generic initializer.
                if (Enum.TryParse(propertiesMap["FixtureLampType"], out lampType) && (lampType == LampType.NoLamp_OLV))
                {
                    this.FixtureLampType = LampType.None;
                    propertiesMap.Remove("FixtureLampType");
                }
            }

            // Must run before the CurrentLoadTypePropertiesType checks below, which read the
            // properties set up here.
            SetLoadTypeProperties(this.LoadType);

            if (CurrentLoadTypePropertiesType.IsLighting() && propertiesMap.ContainsKey("BallastInfo"))
            {
                // An empty value removes the key without touching BallastInfo and without failing.
                // A value such as "12" looks up model 12, and non-numeric text makes
                // Convert.ToUInt32 throw.
                if (!String.IsNullOrEmpty(propertiesMap["BallastInfo"]))
                {
                    ModelInfo ballastInfo = ModelInfoController.GetController().GetModelInfo(Convert.ToUInt32(propertiesMap["BallastInfo"]));
                    if (ballastInfo == null) 
                        isSucessfull = false;
                    else
                       this.BallastInfo = ballastInfo; 
                }
                propertiesMap.Remove("BallastInfo");
            }
            if (CurrentLoadTypePropertiesType.IsLighting() || CurrentLoadTypePropertiesType == LoadTypePropertiesType.DALIEMERGENCY)
            {
                // For lighting and DALIEMERGENCY loads FixtureWattage is dropped and never
                // applied; for other load types it passes through to the generic initializer.
                if (propertiesMap.ContainsKey("FixtureWattage"))
                {
                    propertiesMap.Remove("FixtureWattage");
                }                
            }
            if (CurrentLoadTypePropertiesType.IsLighting() && propertiesMap.ContainsKey("BallastInterface"))
            {
                if (!String.IsNullOrEmpty(propertiesMap["BallastInterface"]))
                {
                    ModelInfo ballastInterface = ModelInfoController.GetController().GetModelInfo(Convert.ToUInt32(propertiesMap["BallastInterface"]));
                    if (ballastInterface == null)
                        isSucessfull = false;
                    else
                        this.BallastInterface = ballastInterface;
                }
                propertiesMap.Remove("BallastInterface");
            }

            // Kept in a local and assigned only after DomainObjectInitializer has applied the
            // remaining properties.
            ModelInfo fixtureControllerModelInfo = null;
            if (propertiesMap.ContainsKey("FixtureControllerModelInfo"))
            {
                if (!String.IsNullOrEmpty(propertiesMap["FixtureControllerModelInfo"]))
                {
                    fixtureControllerModelInfo = ModelInfoController.GetController().GetModelInfo(Convert.ToUInt32(propertiesMap["FixtureControllerModelInfo"]));
                    if (fixtureControllerModelInfo == null)
                        isSucessfull = false;
                }
                propertiesMap.Remove("FixtureControllerModelInfo");
            }

            if (propertiesMap.ContainsKey("LowEnd"))
            {
                // If parsing fails, the key stays in the map and the generic initializer gets the
                // raw text; the initial 1 is overwritten by TryParse either way.
                UInt16 lowEnd = 1;
                if (UInt16.TryParse(propertiesMap["LowEnd"], out lowEnd))
                {
                    propertiesMap.Remove("LowEnd");
                    this.LowEnd = lowEnd;
                }
            }
            // PhysicalLowEnd and LampWattage are parsed here only for lighting loads; otherwise
            // they stay in the map for the generic initializer.
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                if (propertiesMap.ContainsKey("PhysicalLowEnd"))
                {
                    UInt16 physicalLowEnd = 1;
                    if (UInt16.TryParse(propertiesMap["PhysicalLowEnd"], out physicalLowEnd))
                    {
                        propertiesMap.Remove("PhysicalLowEnd");
                        this.PhysicalLowEnd = physicalLowEnd;
                    }
                }
                if (propertiesMap.ContainsKey("LampWattage"))
                {
                    uint lampWattage = 1;
                    if (UInt32.TryParse(propertiesMap["LampWattage"], out lampWattage))
                    {
                        propertiesMap.Remove("LampWattage");
                        this.LampWattage = lampWattage;
                    }
                }
            }
            // Smart-lamp rows first try SmartLampFixtureType.ParseFromName and set the type on the
            // load-type properties. If that fails they fall back to GetFixtureTypeFromString and
            // set the type on the fixture itself.
            if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.KETRASMARTLAMP && propertiesMap.ContainsKey("FixtureProductType"))
            {
                SmartLampFixtureType fixtureType;
                OblaniaLightingLoadTypeProperties prop = CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                if (SmartLampFixtureType.ParseFromName(propertiesMap["FixtureProductType"], out fixtureType))
                {
                    if (prop != null)
                    {
                        prop.SetPropertyInternalForFixtureType("FixtureType", fixtureType);
                        prop.InitializeFromCSVFile(propertiesMap);
                    }
                    // After a successful parse the key is removed even when the load-type
                    // properties are not OblaniaLightingLoadTypeProperties.
                    propertiesMap.Remove("FixtureProductType");
                }
                else
                {
                    fixtureType = prop.GetFixtureTypeFromString(propertiesMap["FixtureProductType"]);
                    // When the fallback yields None, the key stays in the map for the generic
                    // initializer.
                    if (fixtureType != SmartLampFixtureType.None)
                    {
                        this.SetPropertyInternalWithoutValidation("FixtureProductType", fixtureType);
                        prop.InitializeFromCSVFile(propertiesMap);
                        propertiesMap.Remove("FixtureProductType");
                    }
                }
            }
            // Applies every entry not removed above to this fixture.
            DomainObjectImporter.DomainObjectInitializer(propertiesMap, this);

            if (fixtureControllerModelInfo != null)
            {
                this.FixtureControllerModelInfo = fixtureControllerModelInfo;
            }

            // The fixture is cached even when isSucessfull is false.
            Cache.GetCache().Add(this);

            return isSucessfull;
        }

        #endregion
        /// <summary>
        /// If loadtype is lighting,Gets maximun color tempreture high end depending on the loadtype else raises and expception
        /// </summary>
        /// <returns></returns>
        public ushort GetMaxColorTempHighEnd()
        {
            // The limit depends only on LoadType; any non-lighting load type throws
            // InvalidLoadTypePropertyException, which GetFixturePropertyValue turns into a null
            // export.
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                return LightingLoadTypeProperties.GetMaxColorTempHighEndLowEnd(LoadType);
            }
            else
            {
                throw new InvalidLoadTypePropertyException(this.loadType, "PhysicalLowEnd");
            }
        }

        /// <summary>
        /// If loadtype is lighting,Gets minimun color tempreture low end depending on the loadtype else raises and expception
        /// </summary>
        /// <returns></returns>
        public ushort GetMinColorTempLowEnd()
        {
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                // Returns the value of GetMinColorTempHighEndLowEnd for this load type.
                return LightingLoadTypeProperties.GetMinColorTempHighEndLowEnd(this.loadType);
            }
            else
            {
                throw new InvalidLoadTypePropertyException(this.loadType, "PhysicalLowEnd");
            }
        }

        /// <summary>
        /// If loadtype is lighting,Gets maximun color tempreture low end depending on the loadtype else raises and expception
        /// </summary>
        /// <returns></returns>
        public ushort GetMaxColorTempLowEnd()
        {
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                // Returns the value of GetMaxColorTempHighEndLowEnd for this load type, the same
                // call GetMaxColorTempHighEnd makes.
                return LightingLoadTypeProperties.GetMaxColorTempHighEndLowEnd(this.loadType);
            }
            else
            {
                throw new InvalidLoadTypePropertyException(this.loadType, "PhysicalLowEnd");
            }
        }

        /// <summary>
        /// If loadtype is lighting,Gets minimun color tempreture high end depending on the loadtype else raises and expception
        /// </summary>
        /// <returns></returns>
        public ushort GetMinColorTempHighEnd()
        {
            if (CurrentLoadTypePropertiesType.IsLighting())
            {
                // Returns the value of GetMinColorTempHighEndLowEnd, as GetMinColorTempLowEnd
                // does.
                return LightingLoadTypeProperties.GetMinColorTempHighEndLowEnd(this.loadType);
            }
            else
            {
                throw new InvalidLoadTypePropertyException(this.loadType, "PhysicalLowEnd");
            }
        }

        /// <summary>
        /// Method to set property on Internal  object.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="propertyValue">Value of the property to set.</param>
        /// <returns>Old value of the property.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules run before the value changes, so a rejection leaves the property
            // untouched; callers that must skip the rules, such as the smart-lamp fallback in the
            // import, call SetPropertyInternalWithoutValidation directly.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            return SetPropertyInternalWithoutValidation(propertyName, propertyValue);
        }
        
    }
}
