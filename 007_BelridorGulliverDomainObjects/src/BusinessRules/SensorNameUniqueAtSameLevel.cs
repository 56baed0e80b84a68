/*
 * Enforces case-insensitive sensor name uniqueness among the sensors of one Area. There are two
 * entry points. The property path checks a rename of an existing sensor and skips the sensor
 * itself. The command path checks a sensor being added directly, added through a graphical sheet,
 * or moved into an area. Names are compared with the invariant culture, ignoring case.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// All Sensors must have unquie name at the same level.
    /// For example: Two sensors can't have the same name in a kivalu area
    ///              Two sensors are allowed have the same name in a system of mullion sensors
    /// </summary>
    class SensorNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        private SensorNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        private SensorNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static SensorNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SensorNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static SensorNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new SensorNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// The property value is compared as given, through ToString, while the command path trims
        /// names first.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            SensorBase sensor = (SensorBase)target;
            // Only area parents are checked against siblings. ControlStationDevice and SensorGroup
            // parents always pass. Any other parent fails the rule.
            if (sensor.BelridorParent is Area)
            {
                List<SensorBase> siblings = ((Area)sensor.BelridorParent).GetSensorBase().ToList();
                foreach (SensorBase siblngSensor in siblings)
                {
                    //Skip validation against itself
                    if (!sensor.Equals(siblngSensor))
                    {
                        // Self is skipped with Equals, so renaming "Lobby" to "LOBBY" is not a
                        // clash with itself.
                        if (String.Compare(propertyValue.ToString(), siblngSensor.Name, true, I18NManager.InvariantCulture) == 0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (sensor.BelridorParent is ControlStationDevice) //one cannot change name so return true
            {
                return true;
            }
            else if (sensor.BelridorParent is SensorGroup) //one cannot change name so return true
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The target decides which area is searched. A GraphicalSheet target means the command is
        /// taken to be a graphical add, and the area comes from its ParentObject. Any other target
        /// is cast to Area.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Area oArea = null;
            Belridor.Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectCommand = null;
            if (target is GraphicalSheet)
            {
                addNewGraphicalObjectCommand = (Belridor.Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand)command;
                oArea = (Area)(addNewGraphicalObjectCommand.ParentObject as Area);
            }
            else
            {
                oArea = (Area)target;
            }

            bool isValid = true;

            string movingDomainObjectName = string.Empty;

            // A new sensor has no entry among the siblings yet, so no self-exclusion is needed,
            // unlike the move path below.
            if (command is Belridor.Gulliver.DomainObjects.Commands.AddNewAreaChildSensorCommand)
            {
                Belridor.Gulliver.DomainObjects.Commands.AddNewAreaChildSensorCommand addNewAreaChildSensorCommand = command as Belridor.Gulliver.DomainObjects.Commands.AddNewAreaChildSensorCommand;
                isValid = IsSensorNameUnique(oArea, Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.TrimString(addNewAreaChildSensorCommand.ChildName));
            }
            else if (addNewGraphicalObjectCommand != null)
            {
                // A graphical add of anything other than a sensor leaves isValid true.
                if (addNewGraphicalObjectCommand.ChildObjectType == ObjectType.Sensor)
                {
                    isValid = IsSensorNameUnique(oArea, Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.TrimString(addNewGraphicalObjectCommand.ChildName));
                }
            }
            else
            {
                // Every remaining command is read as a move, either MoveChildCommand or
                // MoveGraphicalShapeCommand, and the moved child's current name is checked against
                // the destination area.
                DomainObjectBase domainObject = null;
                if (command is Belridor.Gulliver.DomainObjects.Commands.MoveChildCommand)
                {
                    domainObject = (command as Belridor.Gulliver.DomainObjects.Commands.MoveChildCommand).Child;
                }
                else
                {
                    domainObject = (command as Belridor.Gulliver.DomainObjects.Commands.MoveGraphicalShapeCommand).Child;
                }
                movingDomainObjectName = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.TrimString(domainObject.Name);

                List<SensorBase> siblings = oArea.GetSensorBase().ToList();
                foreach (SensorBase sensor in siblings)
                {
                    //Skip validation against itself
                    if (!domainObject.Equals(sensor))
                    {
                        if (String.Compare(movingDomainObjectName, sensor.Name, true, I18NManager.InvariantCulture) == 0)
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns false on the first sibling whose name matches ignoring case. A null childName
        /// never matches, so it counts as unique.
        /// </summary>
        private bool IsSensorNameUnique(Area parentArea, string childName)
        {
            bool isValid = true;
            List<SensorBase> siblings = parentArea.GetSensorBase().ToList();
            foreach (SensorBase sensor in siblings)
            {
                if (childName != null && String.Compare(childName, sensor.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    isValid = false;
                    break;
                }
            }
            return isValid;
        }
    }
}
