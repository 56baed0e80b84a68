/*
 * Post-validation warning for a shade group sensor association whose processors map to more than
 * one processor system. When that happens, it finds the system of the sensor and of the owning
 * shade group, taking the first system id of each. It resolves each id to a processor system name
 * within the enclosing domain, and it returns a warning that names both paths and both system
 * names.
 */
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates the ShadeGroupSensorAssociation objects for cross system assoiciation
    /// </summary>
    internal class ShadeGroupSensorAssociationSpanningMultipleSystems : PostValidationBusinessRuleBase
    {
        #region Constants

        /// <summary>
        /// Index of the system id used for naming, taken from each list of system ids.
        /// </summary>
        private const int PrimaryIndex = 0; 
        /// <summary>
        /// Threshold for the system id count. A count above this value triggers the warning.
        /// </summary>
        private const int One = 1; 
        private const int ErrorMessageStringID = 20341; 
        /// <summary>
        /// Cast to I18NStringKey where it is used, to fetch the reason text that is formatted with
        /// the sensor path, the sensor's system name, the shade group path and the shade group's
        /// system name.
        /// </summary>
        private const int ReasonMessageStringID = 20342; 

        #endregion Constants

        #region Contructors

        /// <summary>
        /// The domain object type, message key and Warning severity are fixed here, which is why
        /// Create takes no arguments.
        /// </summary>
        private ShadeGroupSensorAssociationSpanningMultipleSystems()
            : base(typeof(ShadeGroupSensorAssociation), true, I18NStringKeys.ERROR_SENSOR_SHADE_GROUPS_CROSS_SYSTEM_ASSOC_OCCUPANCY, BusinessRuleSeverity.Warning)
        {
        }

        #endregion Contructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeGroupSensorAssociationSpanningMultipleSystems"/>.
        /// </summary>
        /// <returns>ShadeGroupSensorAssociationSpanningMultipleSystems rule</returns>
        public static ShadeGroupSensorAssociationSpanningMultipleSystems Create()
        {
            return new ShadeGroupSensorAssociationSpanningMultipleSystems();
        }

        /// <summary>
        /// Validates if the ShadeGroup Sensor associations spans across multiple systems and give a warning .
        /// </summary>
        /// <param name="target">The target DomainObject, on which, this rule is being validated.</param> 
        /// <returns> A valid/invalid validationError object with validationfailed true/false;for cross sys association.</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is ShadeGroupSensorAssociation)
            {
                ShadeGroupSensorAssociation shadeGroupSensorAssoc = (ShadeGroupSensorAssociation)target;

                // The association's processor ids are copied to a list and mapped to system ids.
                // Only a count above One goes on to build a warning.
                if (ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(shadeGroupSensorAssoc.ProcessorsToTransferToIds.ToList()).Count > One)
                {
                    Domain domain = shadeGroupSensorAssoc.GetAncestorObject(ObjectType.Domain) as Domain;
                    SensorBase sensor = shadeGroupSensorAssoc.SensorAssignedTo;
                    // The association's parent is expected to be a ShadeGroup, because the cast
                    // throws otherwise.
                    ShadeGroup shadeGroup = (ShadeGroup)shadeGroupSensorAssoc.BelridorParent;

                    ReadOnlyCollection<uint> sensorProcessorSystemsId = ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(sensor.ProcessorsToTransferToIds.ToList());
                    // This requires the sensor's processors to map to at least one system, and the
                    // domain to hold a processor system with that id, because First throws when
                    // nothing matches.
                    string sensorProcessorSysName = domain.GetChildProcessorSystems().First(PS => PS.Id == sensorProcessorSystemsId[PrimaryIndex]).Name;

                    ReadOnlyCollection<uint> shadeGroupProcessorSystemsId = ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(shadeGroup.ProcessorsToTransferToIds.ToList());
                    // The same lookup as for the sensor, applied to the shade group's processors,
                    // with the same requirement of a matching system in the domain.
                    string shadeGroupProcessorSysName = domain.GetChildProcessorSystems().First(PS => PS.Id == shadeGroupProcessorSystemsId[PrimaryIndex]).Name;

                    string sensorPath = sensor.Path.FullPath;
                    string shadeGroupPath = shadeGroup.Path.FullPath;

                    // The formatted reason text and the rule's errorMessage are passed with
                    // Warning severity.
                    return new ValidationError(
                        BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)ReasonMessageStringID, new object[] { sensorPath, sensorProcessorSysName, shadeGroupPath, shadeGroupProcessorSysName }),
                        errorMessage, BusinessRuleSeverity.Warning);
                }
            }

            // Null means no warning. This covers associations within one system and targets of
            // other types.
            return null;
        }

        #endregion Methods
    }
}
