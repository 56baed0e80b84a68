/*
 * Pre-validation rule that keeps device bucket names unique, ignoring case, among the buckets of
 * one device toolbox. The property overload checks a rename of a bucket against its siblings,
 * skipping the bucket itself. The command overload checks a bucket that is being added to, or
 * moved into, a toolbox against every bucket already there. Comparison uses String.Compare with
 * ignoreCase and the invariant culture from I18NManager, so "Lobby" and "LOBBY" collide regardless
 * of UI culture.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates if device bucket name is unique at same level
    /// within the device toolbox.
    /// </summary>
    internal class DeviceBucketNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBucketNameUniqueAtSameLevel"/> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private DeviceBucketNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBucketNameUniqueAtSameLevel"/> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private DeviceBucketNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion
        #region Factory Methods
        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns></returns>
        public static DeviceBucketNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Property-based registration, used when a bucket's name is edited.
            return new DeviceBucketNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns></returns>
        public static DeviceBucketNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Command-based registration; the argument order differs from the base constructor,
            // which takes the command type first.
            return new DeviceBucketNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target is taken to be a DeviceBucket whose parent is a DeviceToolbox; either
            // cast throws otherwise.
            DeviceBucket currentDeviceBucket = (DeviceBucket)target;
            DeviceToolbox parentDeviceToolbox = (DeviceToolbox)currentDeviceBucket.BelridorParent;
            // Walks every sibling in the parent toolbox, including the bucket being renamed.
            foreach (DeviceBucket childDeviceBucket in parentDeviceToolbox.GetChildDeviceBuckets())
            {
                // The bucket being renamed is skipped, so keeping its own name or changing only
                // its case is accepted.
                if (!childDeviceBucket.Equals(currentDeviceBucket)
                      && String.Compare(propertyValue.ToString(), childDeviceBucket.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    // The first sibling with the same name, ignoring case, rejects the rename.
                    return false;
                }
            }
            // No sibling or only the bucket itself: the name is unique.
            return true;
        }

        /// <summary>
        /// This method validates whether name property of a device bucket is unique across its siblings.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is the toolbox receiving the bucket, not the bucket; the cast throws for
            // any other target.
            DeviceToolbox parentDeviceToolbox = (DeviceToolbox)target;
            if (command is AddNewChildCommand)
            {
                AddNewChildCommand addNewChildCommand = command as AddNewChildCommand;
                // The new child's name is trimmed first, so " Lobby " collides with an existing
                // "Lobby".
                return CheckForAlreadyExistingDeviceBucket(addNewChildCommand.ChildName.Trim(), parentDeviceToolbox);
            }
            if (command is MoveChildCommand)
            {
                // The moved bucket's current parent decides whether this is a reorder or a move
                // between toolboxes.
                DeviceToolbox childDeviceToolbox = ((MoveChildCommand)command).Child.BelridorParent as DeviceToolbox;
                MoveChildCommand moveChildCommand = (MoveChildCommand)command;
                // Moving a bucket within its own toolbox leaves the set of names unchanged, so it
                // passes without checking; otherwise it would collide with itself.
                if (childDeviceToolbox == parentDeviceToolbox)
                {
                    return true;
                }
                // A bucket moving in from another toolbox must not match any name in the target
                // toolbox.
                return CheckForAlreadyExistingDeviceBucket(moveChildCommand.Child.Name.Trim(), parentDeviceToolbox);
            }
            // Other commands are not restricted by this rule.
            return true;

        }

        /// <summary>
        /// Check for already existing DeviceBucket and return true if not found else return false.
        /// </summary>
        /// <param name="name">Name of the device bucket.</param>
        /// <returns>True if no device bucket with the name is present else false.</returns>
        private bool CheckForAlreadyExistingDeviceBucket(string name, DeviceToolbox deviceToolbox)
        {
            // Unlike the property overload, no bucket is skipped, because the named bucket is not
            // yet in this toolbox.
            foreach (DeviceBucket deviceBucket in deviceToolbox.GetChildDeviceBuckets())
            {
                if (String.Compare(name, deviceBucket.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }
            // True also when the toolbox has no buckets.
            return true;
        }

        #endregion
    }
}
