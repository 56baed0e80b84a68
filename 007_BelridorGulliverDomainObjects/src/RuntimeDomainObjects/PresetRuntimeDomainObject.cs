/*
 * Represents a preset at runtime with no tracked properties: Update ignores every monitor value,
 * and GetPropertyName returns an empty string for any number.
 */
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class PresetRuntimeDomainObject : RuntimeDomainObjectBase
    {
        public const ushort DefaultPresetNumber = 32;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #region init
        internal PresetRuntimeDomainObject(Preset domainObject)
            : base(domainObject)
        {
            // The parameter is already typed as Preset, so this assertion passes exactly when
            // domainObject is non-null.
            Trace.Assert(domainObject is not null || domainObject is Scene, stringManager.GetString(I18NStringKey.FW_SH_TYPE_MISMATCH_MESSAGE, "Preset"));
        }
        #endregion
        /// <summary>
        /// Updates the Preset properties based on the monitorValue.
        /// </summary>
        public override void Update(Infrastructure.RuntimeDomainObjectFramework.MonitorValue value)
        {
        }

        /// <summary>
        /// Gets the property name.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            // Returning String.Empty for every number means no number is rejected here, whereas
            // the other runtime objects throw for unknown numbers.
            return String.Empty;
        }
    }
}
