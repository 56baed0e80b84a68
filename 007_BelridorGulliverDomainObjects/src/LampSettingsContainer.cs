/*
 * Stores two lamp values for one device, lamp life expectancy and pre-warning time, each starting
 * at its default until InitializeFromDatabase overwrites both from a data reader. Public setters
 * do not assign fields directly: they build an UpdateLampSettingsCommand for the owner and execute
 * it, and that command comes back through SetPropertyInternal, which converts the value, stores it
 * only when it differs, and notifies the owner. When asked to, a change is pushed upward by
 * calling the parent container's recalculation hook, which does nothing here unless a subclass
 * overrides it. WriteProperties reads through the public getters, so a null field is saved as its
 * default.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates additional settings related to the lamp. 
    /// </summary>
    /// <remarks>
    /// This class is a helper component of <see cref="EquipmentDevice"/> class. The use of this component allows
    /// especially devices which incorporate several 'sub devices', like HF2100, to deal with (publicly available) database
    /// level values independently for each element.
    /// 
    /// When using a container instance, you must first initialize it by calling <see cref="InitializeFromDatabase"/>. 
    /// </remarks>
    public class LampSettingsContainer
    {
        /// <summary>
        /// The default lamp life expectancy
        /// </summary>
        public const uint DefaultLampLifeExpectancy = 20000;

        /// <summary>
        /// The lamp life expectancy minimum value
        /// </summary>
        public const ushort LampLifeExpectancyMinValue = 1000;

        /// <summary>
        /// The lamp life expectancy maximum value
        /// </summary>
        public const uint LampLifeExpectancyMaxValue = 438000; // 50 years

        /// <summary>
        /// The default lamp pre warning time
        /// </summary>
        public const ushort DefaultLampPreWarningTime = 100;

        /// <summary>
        /// The lamp pre warning time minimum value
        /// </summary>
        public const ushort LampPreWarningTimeMinValue = 1;

        /// <summary>
        /// The lamp pre warning time maximum value
        /// </summary>
        public const ushort LampPreWarningTimeMaxValue = 65000;

        /// <summary>
        /// Initializes a new instance of the <see cref="LampSettingsContainer"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        internal LampSettingsContainer(ILampSettingsContainerOwner owner)
        {
            // The owner receives every change notification and supplies the parent link used for
            // recursive recalculation, so it must not be null for either to work.
            Owner = owner;
        }

        /// <summary>
        /// Gets the object which owns this container, i.e. the object which created this container.
        /// </summary>
        protected ILampSettingsContainerOwner Owner { get; private set; }

        #region Public Properties (Database Values)

        /// <summary>
        /// Gets or sets the lamp life expectancy.
        /// </summary>
        /// <remarks>
        /// NOTE: This value CAN be computed from the lamps installed in the containing device. You should have this in mind when setting this
        /// value directly (and not using the getter or setter for the owner device, for example).
        /// 
        /// Note also that at any time new value public property should be used, not the protected attribute.
        /// </remarks>
        /// <value>
        /// The lamp life expectancy.
        /// </value>
        public virtual uint? LampLifeExpectancy
        {
            get
            {
                // A null field is replaced by the default on read, so this getter never returns
                // null even though the property type is nullable.
                if (lampLifeExpectancy == null)
                {
                    lampLifeExpectancy = DefaultLampLifeExpectancy;
                }
                return lampLifeExpectancy.Value;
            }

            set
            {
                // Goes through a command instead of writing the field, so the change is applied by
                // SetPropertyInternal with its notification and parent-update rules.
                SetProperty(nameof(LampLifeExpectancy), value);
            }
        }

        /// <summary>
        /// Gets or sets the lamp pre warning time in hours.
        /// </summary>
        /// <remarks>
        /// NOTE: This value CAN be computed from the lamps installed in the containing device. You should have this in mind when setting this
        /// value directly (and not using the getter or setter for the owner device, for example).
        /// 
        /// Note also that at any time new value public property should be used, not the protected attribute.
        /// </remarks>
        /// <value>
        /// The lamp pre warning time.
        /// </value>
        public virtual ushort? LampPreWarningTime
        {
            get
            {
                if (lampPreWarningTime == null)
                {
                    // The same null-to-default rule as the life expectancy getter, here giving 100
                    // hours.
                    lampPreWarningTime = DefaultLampPreWarningTime;
                }
                return lampPreWarningTime.Value;
            }

            set
            {
                // Like the life expectancy setter, the new value is applied only through the
                // command, never written here.
                SetProperty(nameof(LampPreWarningTime), value);
            }
        }

        #endregion

        #region Internal and Protected Database Value Attributes and Methods

        /// <summary>
        /// The lamp life expectancy
        /// </summary>
        protected uint? lampLifeExpectancy = DefaultLampLifeExpectancy;

        /// <summary>
        /// The lamp pre warning time
        /// </summary>
        protected ushort? lampPreWarningTime = DefaultLampPreWarningTime;

        #endregion

        #region Database Reading and Writing (Internal and Protected)

        /// <summary>
        /// Initializes from database. This method must be called before using an instance of this class.
        /// </summary>
        /// <param name="reader">The database reader.</param>
        internal void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Overwrites the field defaults with the stored values; until this runs the instance
            // reports 20000 and 100.
            lampLifeExpectancy = reader.GetUInt32("LampLifeExpectancy");
            lampPreWarningTime = reader.GetUInt16("LampPreWarningTime");
        }

        /// <summary>
        /// Writes the properties to a project file.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal void WriteProperties(IWriter writer)
        {
            // Uses the properties, not the fields, so a missing value is written as its default.
            writer.Write("LampLifeExpectancy", LampLifeExpectancy);
            writer.Write("LampPreWarningTime", LampPreWarningTime);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the owner's PropertyChange event, used to notify the clients of the change in the property value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisePropertyChange(string propertyName)
        {
            // The container has no event of its own; notifications are raised through the owner
            // under this container's property names.
            Owner.RaisePropertyChange(propertyName);
        }

        private void SetProperty(string propertyname, object value)
        {
            ICommand command = new UpdateLampSettingsCommand(Owner, propertyname, value);
            // Runs the command right away, so the change and any notifications have happened
            // before the setter returns.
            command.Execute();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the property internal. Internal API, used by <see cref="UpdateLampSettingsCommand"/>.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <param name="recursiveUpdate">if set to <c>true</c> [recursive update].</param>
        /// <returns> Old value of the property.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        internal virtual object SetPropertyInternal(string propertyName, object propertyValue, bool recursiveUpdate)
        {
            // Holds the value seen before the change; the command can keep it to restore the
            // earlier state.
            object oldValue;
            switch (propertyName)
            {
                case nameof(LampLifeExpectancy):
                    // Reading through the property first turns a null field into the default, so
                    // the comparison below never sees null and the returned old value is never
                    // null.
                    oldValue = LampLifeExpectancy;
                    // Invariant-culture conversion accepts any convertible value; a null value
                    // becomes 0, while a negative or too large number raises OverflowException
                    // before the field is touched.
                    uint lampLifeExpectancyValue = Convert.ToUInt32(propertyValue, Infrastructure.I18N.I18NManager.InvariantCulture);
                    // Setting the same value again raises no notification and triggers no parent
                    // recalculation, though the old value is still returned.
                    if (lampLifeExpectancy != lampLifeExpectancyValue)
                    {
                        lampLifeExpectancy = lampLifeExpectancyValue;
                        RaisePropertyChange(nameof(LampLifeExpectancy));

                        // if specified, update the parent
                        if (recursiveUpdate && Owner.LampSettingsContainerParent != null)
                        {
                            // Only a real change with recursiveUpdate set reaches the parent;
                            // passing true lets the parent's override continue the recalculation
                            // further up the chain.
                            Owner.LampSettingsContainerParent.LampSettingsContainer.RecalculateLampLifeExpectancy(true);
                        }
                    }

                    break;
                case nameof(LampPreWarningTime):
                    oldValue = LampPreWarningTime;
                    // Converts to ushort, so a value above 65535 fails with OverflowException and
                    // leaves the stored value unchanged.
                    ushort lampPreWarningTimeValue = Convert.ToUInt16(propertyValue, Infrastructure.I18N.I18NManager.InvariantCulture);
                    if (lampPreWarningTime != lampPreWarningTimeValue)
                    {
                        lampPreWarningTime = lampPreWarningTimeValue;
                        RaisePropertyChange(nameof(LampPreWarningTime));

                        // if specified, update the parent
                        if (recursiveUpdate && Owner.LampSettingsContainerParent != null)
                        {
                            // As with life expectancy, the parent's pre-warning time is
                            // recalculated only after a real change and only when a parent exists.
                            Owner.LampSettingsContainerParent.LampSettingsContainer.RecalculateLampPreWarningTime(true);
                        }
                    }

                    break;
                default:
                    // Any name other than the two property names is rejected, so callers must pass
                    // exactly nameof(LampLifeExpectancy) or nameof(LampPreWarningTime).
                    throw new NotSupportedException();
            }

            // For example, changing the life expectancy from 20000 to 30000 stores 30000, notifies
            // the owner, and returns 20000.
            return oldValue;
        }

        /// <summary>
        /// Recalculates the lamp life expectancy for sub-elements. This can be used if child device supports it.
        /// </summary>
        /// <param name="recursivelyUpdateParent">if set to <c>true</c> [recursively update parent].</param>
        internal virtual void RecalculateLampLifeExpectancy(bool recursivelyUpdateParent)
        {

        }

        /// <summary>
        /// Recalculates the lamp pre warning time for sub-elements. This can be used if child device supports it.
        /// </summary>
        /// <param name="recursivelyUpdateParent">if set to <c>true</c> [recursively update parent].</param>
        internal virtual void RecalculateLampPreWarningTime(bool recursivelyUpdateParent)
        {

        }

        #endregion
    }
}
