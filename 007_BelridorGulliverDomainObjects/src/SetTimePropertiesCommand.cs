/*
 * Command that writes a time offset and time setting onto one natural show step by calling that
 * step's SetTimePropertiesInternal. The step is passed to the base as the command's parent, and
 * the command exposes the target, step, setting and offset as its parameters.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Sets <see cref="NaturalShowStep.Time"/> and <see cref="NaturalShowStep.TimeOffset"/> properties.
    /// </summary>
    internal class SetTimePropertiesCommand : CommandBase
    {
        internal NaturalShowStep NaturalShowStep { get; private set; }
        internal int TimeOffset { get; private set; }
        internal BelridorTime TimeSettings { get; private set; }        
        internal SetTimePropertiesCommand(NaturalShowStep naturalShowStep, int timeOffset, BelridorTime timeSettings) : base(naturalShowStep)
        {
            NaturalShowStep = naturalShowStep;
            TimeOffset = timeOffset;
            TimeSettings = timeSettings;
        }
        protected override void ExecuteDo()
        {
            // A null step makes execution a no-op rather than an error.
            if (NaturalShowStep != null)
            {
                NaturalShowStep.SetTimePropertiesInternal(TimeOffset, TimeSettings);
            }
        }
        protected override void UndoDo()
        {
            // This is an internal use-only command. There should not a need for this function to be called for this command. Function exists to satisfy compiler only. 
            throw new BelridorException(I18NStringKey.FatalInternalError);
        }

        protected override string GetName()
        {
            return "SetTimePropertiesCommand";
        }

        public override object[] CommandParameters
        {
            // The order here is target, step, time setting, then offset, which differs from the
            // constructor's offset-then-setting order.
            get { return [Target, NaturalShowStep, TimeSettings, TimeOffset]; }
        }
    }
}
