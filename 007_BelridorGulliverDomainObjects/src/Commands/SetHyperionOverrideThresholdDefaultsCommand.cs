/*
 * Sets one property on the brightness or shadow threshold defaults of a HyperionInfo, choosing
 * which one from the generic type argument. It reuses the property name and value stored by
 * SetPropertyCommand but replaces its ExecuteDo and UndoDo: the level replaced on execute is kept
 * and written back to the same threshold defaults on undo.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class SetHyperionOverrideThresholdDefaultsCommand<HOS> : SetPropertyCommand where HOS : HyperionOverrideSettings
    {
        private object oldValue;

        public SetHyperionOverrideThresholdDefaultsCommand(HyperionInfo target, string propertyName, object propertyValue) : base(target, propertyName, propertyValue) { }

        protected override void ExecuteDo()
        {
            // A type argument other than the two settings types checked here makes the command
            // change nothing.
            if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                oldValue = ((HyperionInfo)Target).HyperionBrightnessThresholdDefaults.SetPropertyInternal(this.PropertyName, this.PropertyValue);
            if (typeof(HOS) == typeof(HyperionShadowSettings))
                oldValue = ((HyperionInfo)Target).HyperionShadowThresholdDefaults.SetPropertyInternal(this.PropertyName, this.PropertyValue);
        }

        protected override void UndoDo()
        {
            if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                ((HyperionInfo)Target).HyperionBrightnessThresholdDefaults.SetPropertyInternal(this.PropertyName, this.oldValue);
            if (typeof(HOS) == typeof(HyperionShadowSettings))
                ((HyperionInfo)Target).HyperionShadowThresholdDefaults.SetPropertyInternal(this.PropertyName, this.oldValue);
        }
    }
}
