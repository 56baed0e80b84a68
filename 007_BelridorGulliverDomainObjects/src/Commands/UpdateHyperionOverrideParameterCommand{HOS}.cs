/*
 * Sets one named numeric property on an override-settings container, typed by the settings class
 * it holds. The command targets the container's owner, records the property name and value, and
 * writes them through the container's internal setter on execute. Undo is not supported.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// HOS must derive from HyperionOverrideSettings, which ties the command to a matching
    /// container type.
    /// </summary>
    internal class UpdateHyperionOverrideParameterCommand<HOS> : CommandBase where HOS : HyperionOverrideSettings
    {
        #region Private Members

        private String propertyName;
        private UInt32 propertyValue;
        private HyperionOverrideSettingsContainer<HOS> container;

        #endregion

        #region Public Properties

        public String PropertyName
        {
            get
            {
                return propertyName;
            }
        }

        public UInt32 PropertyValue
        {
            get
            {
                return propertyValue;
            }
        }

        #endregion

        #region Ctor and Dtor
        /// <summary>
        /// The owner is cast explicitly, so an owner that is not a ProjectDomainObjectBase makes
        /// construction throw.
        /// </summary>
        internal UpdateHyperionOverrideParameterCommand(HyperionOverrideSettingsContainer<HOS> container, String propertyName, UInt32 value)
            : base((ProjectDomainObjectBase)container.Owner)
        {
            this.container = container;
            this.propertyName = propertyName;
            this.propertyValue = value;
        }

        #endregion

        protected override void ExecuteDo()
        {
            // The unsigned value is cast to int; in the default unchecked context, values above
            // int.MaxValue wrap, e.g. 4294967295 becomes -1.
            container.SetPropertyInternal(propertyName, (int)propertyValue, true);
        }

        protected override void UndoDo()
        {
            throw new System.NotSupportedException();
        }

        protected override String GetName()
        {
            return "UpdateHyperionOverrideParameterCommand";
        }

        /// <summary>
        /// The container is not listed; only the target owner, property name and value are.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target, propertyName, propertyValue };
    }
}
