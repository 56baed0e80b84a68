/*
 * Extends Scene into a template that also stores a command type and a shade level. Templates come
 * from the Create factories, which read the global override default. They are also loaded through
 * FetchInternal, which returns null for ids queued for deletion, prefers the cache and otherwise
 * reads a database row. Shade level is kept as an integer override parameter in hundredths and
 * exposed as a double, with -1 meaning unaffected. Changes go through SetPropertyInternal, which
 * may switch the command type before setting a value, because a switch clears the override
 * parameters.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using System;
using System.Collections.ObjectModel;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class SceneTemplate : Scene
    {
        /// <summary>
        /// This backing field is assigned directly when loading from the database and by
        /// UpdateAssignableCommandType; the public setter instead goes through SetPropertyInternal.
        /// </summary>
        private AssignmentCommandType assignmentCommandType;

        #region Constructor and Destructors

        /// <summary>
        /// Sentinel shade level meaning unaffected; in hundredths it is -100, which is the value
        /// SetPropertyInternal checks for.
        /// </summary>
        private const double UnaffectedLevelValue = -1;
        static SceneTemplate()
        {
            // Registers a SceneNameUniqueAtSameLevel rule on the Name property of this type,
            // reported with the not-unique message key.
            SceneNameUniqueAtSameLevel.Create(typeof(SceneTemplate), "Name", I18NStringKey.BelridorDomainObject_NAME_NOT_UNIQUE_AT_SAME_LEVEL);
        }
        #endregion

        #region Factory Method

        internal static SceneTemplate Create(string name, SceneController belridorParent)
        {
            // A template created without a number gets scene number 0.
            return Create(name, belridorParent, 0);
        }

        internal static SceneTemplate Create(string name, SceneController belridorParent, uint sceneNumber)
        {
            //Here default values are getting taken from Global defaults
           bool useOverrideFader = Singleton<DefaultAssignableObjectValues>.Instance.DefaultUseOverrideParameters; 
           // The one global default is used for both the fade and the delay override flags.
           return new SceneTemplate(name, belridorParent, sceneNumber, useOverrideFader, useOverrideFader);
        }

        internal static SceneTemplate Create(string name, SceneController belridorParent, uint sceneNumber, uint defaultSceneNumberToCopy)
        {          
            bool useOverrideFader = Singleton<DefaultAssignableObjectValues>.Instance.DefaultUseOverrideParameters;
            return new SceneTemplate(name, belridorParent, sceneNumber, defaultSceneNumberToCopy, useOverrideFader, useOverrideFader);
        }

        internal static SceneTemplate Create(string name, SceneController belridorParent, uint sceneNumber, SceneTemplate sceneToCopyFrom)
        {
            bool useOverrideFader = Singleton<DefaultAssignableObjectValues>.Instance.DefaultUseOverrideParameters;

            // The copy takes the source's name, not the name passed in, and is given the new
            // number under the given parent.
            var sceneTemplateToCopyTo = new SceneTemplate(sceneToCopyFrom.Name, belridorParent, sceneNumber, useOverrideFader, useOverrideFader);

            foreach (PresetAssignment preset in sceneTemplateToCopyTo.ObservablePresetAssignments)
            {
                // Each preset assignment of the new template receives only the source's first
                // override parameter, because the inner loop stops after one. A source with no
                // override parameters leaves the presets as they were built.
                foreach (AssignmentCommandParameter assignableCommandParameter in sceneToCopyFrom.GetOverrideParameters())
                {
                    // update the assignment with the appropriate Shade Level setttings
                    preset.UpdateParameter(assignableCommandParameter.ParameterType, assignableCommandParameter.ParameterValue);
                    break;
                }
            }
            return sceneTemplateToCopyTo;       
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Passing no reader makes FetchInternal load the template by id from the database.
        /// </summary>
        public static SceneTemplate FetchSceneTemplate(uint id)
        {
            return FetchInternal(id, null);
        }

        internal static SceneTemplate CreateNewSceneTemplateIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row so that the cache can be checked before the rest
            // of the row is used.
            uint id = GetSceneIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        #endregion


        #region Private Methods

        private static SceneTemplate FetchInternal(uint id, IBelridorDataReader reader )
        {
            // An id queued for deletion yields null, so every caller has to cope with a missing
            // template.
            if (DeleteManager.IsContained(ObjectType.SceneTemplate, id))
            {
                return null;
            }

            // Fetch scene template from cache
            SceneTemplate newDomainObject = Cache.GetCache().Get(ObjectType.SceneTemplate, id) as SceneTemplate;

            // A new object is built only on a cache miss: from the current reader row when one is
            // given, otherwise by querying the database for the id.
            if (newDomainObject == null)
            {
                newDomainObject = new SceneTemplate();
                if (reader == null)
                {
                    newDomainObject.DBFetch(id);
                }
                else
                {
                    newDomainObject.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(newDomainObject);
        }
        #endregion



        #region Protected Methods
        protected override void DBFetch(UInt32 id)
        {
            using (var provider = DataAccessManager.NewProjectProvider("sel_SceneTemplate"))
            {
              provider.Add("@InpSceneID", id);
              IBelridorDataReader reader = provider.ExecuteReader();

              // If no row matches, the object stays as the parameterless constructor left it.
              if (reader.Read())
              {
                  InitializeFromDatabase(reader);
              }
          }  
        }
        public static void LoadAllSceneTemplatesFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorFramework_REQUIRED_PARAMETER, new object[]{"reader"});
            }
    
            // The outer loop walks every result set and the inner loop every row, so the reader is
            // fully drained; the returned templates are not collected here.
            do
            {
                while (reader.Read())
                {
                    CreateNewSceneTemplateIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Private and used only by FetchInternal, where the fields are then filled from a row.
        /// </summary>
        private SceneTemplate()
            : base(ObjectType.SceneTemplate)
        {
        }

        private SceneTemplate(string name, SceneController belridorParent, uint number, bool useOverrideForFade, bool useOverrideForDelay)
           : base( name,  belridorParent,  number,  useOverrideForFade,  useOverrideForDelay, ObjectType.SceneTemplate)
        {
        }

        protected SceneTemplate(string name, SceneController belridorParent, uint number, uint defaultSceneNumberToCopy, bool useOverrideForFade, bool useOverrideForDelay)
            : this(name, belridorParent, number, useOverrideForFade, useOverrideForDelay)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Assignment Command Type
        /// </summary>
        public AssignmentCommandType AssignmentCommandType
        {
            get { return assignmentCommandType;}
            // Routed through SetPropertyInternal, so an unchanged value does nothing and a new
            // value rebuilds the override parameters.
            set { SetPropertyInternal("AssignmentCommandType", value); }
        }

        /// <summary>
        /// Gets or sets the Shade Level
        /// </summary>
        public double ShadeLevel
        {
            get
            {
                // Reads -1 when the scene has no shade level parameter; otherwise the stored
                // hundredths are divided by 100 and rounded to two places, so 42 reads as 0.42.
                double dblShadeLevel = UnaffectedLevelValue;
                int? shadeLevel = GetParameterValueFromScene(AssignmentCommandParameterType.ShadeLevel);
                if (shadeLevel.HasValue)
                    dblShadeLevel = Math.Round(shadeLevel.Value / 100.00, 2);

                return dblShadeLevel;

            }
            // Stored as whole hundredths, so 0.42 becomes 42 and -1 becomes -100.
            set { SetProperty("ShadeLevel", Math.Round(value * 100)); }
        }
        #endregion
        #region Public Override Methods

        public override Object SetPropertyInternal(string propertyName, Object propertyValue)
        {
            // Business rules are checked before any change is applied.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            Object toReturn;
            switch (propertyName)
            {
                case "ShadeLevel":
                    // The previous value is what the method returns.
                    toReturn = ShadeLevel;
                    int shadeLavelValue = Convert.ToInt32(propertyValue);
                    // Nothing changes when the new hundredths equal the current level. Example:
                    // the level is -1 and 42 arrives. Since 0.42 differs and 42 is not -100, the
                    // command type becomes GoToShadeLevel and the parameter is set to 42. For
                    // -100, the type becomes Generic, which clears all override parameters.
                    if (ShadeLevel != (shadeLavelValue / 100.00))
                    {
                        // we are setting ShadeLevelAssignableValue = -1, i.e. Unaffected
                        if (shadeLavelValue == (int)(UnaffectedLevelValue * 100))
                            AssignmentCommandType = AssignmentCommandType.Generic;
                        else
                            SetOverrideParameters(AssignmentCommandParameterType.ShadeLevel, shadeLavelValue);
                        // Raised after either branch, so the unaffected case is also marked dirty.
                        RaisePropertyChangeAndMarkDirty("ShadeLevel");
                    }
                    break;

                case "AssignmentCommandType":
                    toReturn = AssignmentCommandType;
                    AssignmentCommandType assignableCommandType = (AssignmentCommandType)propertyValue;
                    if (AssignmentCommandType != assignableCommandType)
                        UpdateAssignableCommandType(assignableCommandType);
                    break;

                default:
                    toReturn = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return toReturn;
        }

        protected override void AddDefaultParametersToOverrideParameters()
        {
            base.AddDefaultParametersToOverrideParameters();
            // The base defaults are added first, but switching to GoToShadeLevel clears them.
            // The template therefore ends up with only the default shade level.
            UpdateAssignableCommandType(AssignmentCommandType.GoToShadeLevel);
        }
        #endregion

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);        

            // Assigned to the field rather than the property, so loading neither rebuilds
            // parameters nor marks the object dirty.
            assignmentCommandType = (AssignmentCommandType)reader.GetByte("AssignmentCommandType");
        }
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // A deleted template writes only what the base writes.
            if(!IsDeleted)
                writer.Write("AssignmentCommandType", (byte)AssignmentCommandType);
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Registers this template's own id in the processor map.
            ObjectToProcessorMap.Add(Id);
        }

        protected override void WriteAssignmentCommandParameterValues(IWriter writer)
        {
			// All four parameter slots are always written, taken by position 0 to 3 from the
			// override parameters.
			writer.Write("AssignmentCommandParameter1", OverrideParameters.GetCalculatedAssignmentCommandParamterValue(0));
			writer.Write("AssignmentCommandParameter2", OverrideParameters.GetCalculatedAssignmentCommandParamterValue(1));
			writer.Write("AssignmentCommandParameter3", OverrideParameters.GetCalculatedAssignmentCommandParamterValue(2));
			writer.Write("AssignmentCommandParameter4", OverrideParameters.GetCalculatedAssignmentCommandParamterValue(3));
        }

        #region HelperMethods
        /// <summary>
        /// update the parameters and state of the scene based on the command type
        /// </summary>
        private void UpdateAssignableCommandType(AssignmentCommandType commandType)
        {
            // clear command parameters
            OverrideParameters.Clear();

            // Only GoToShadeLevel gets a parameter back: the shade level comes from the third
            // entry of the default QSShade parameter list, so that list needs at least three
            // entries. Every other command type is left with no override parameters.
            if (commandType == AssignmentCommandType.GoToShadeLevel)
            {
                ReadOnlyCollection<ControlCommandParameterValue> assignableCommandParameterValues = Singleton<DefaultAssignableObjectValues>.Instance.GetParameterValueList(this, ControlType.QSShade, AssignmentCommandType.GoToShadeLevel);
                SetAssignmentCommandParameter(
                    AssignmentCommandParameterType.ShadeLevel,
                    assignableCommandParameterValues[2].ParameterValue.Value);
            }

            // The field is set after the parameters are rebuilt, and the change is raised on every
            // call, including the call from AddDefaultParametersToOverrideParameters.
            assignmentCommandType = commandType;

            RaisePropertyChangeAndMarkDirty("AssignmentCommandType");
        }

        private void SetOverrideParameters(AssignmentCommandParameterType parameterType, int shadeLavelValue)
        {
            // The command type is switched first because the switch clears the override
            // parameters, and setting the value afterwards keeps it. If the type is already
            // GoToShadeLevel, nothing is cleared.
            if(parameterType == AssignmentCommandParameterType.ShadeLevel)
                    AssignmentCommandType = AssignmentCommandType.GoToShadeLevel;
            
            ControlCommandParameterValue assignmentCommandParameter = new ControlCommandParameterValue(parameterType, shadeLavelValue);
            SetOverrideParameters(assignmentCommandParameter);
        }
        #endregion
    }   
}
