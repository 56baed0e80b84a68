/*
 * Wraps an enclosure model view as the accessor's Data for an HVAC controller input option; it
 * defines no options of its own, since InitializeInputOutputOptions is empty.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.ModelViews
{
    public class PalladiomHVACControllerInputAccessor : InputOutputAccessor
    {
        #region Constructor

        public PalladiomHVACControllerInputAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType): base(optionType)
        {
            Data = enclosure;
        }

        #endregion
        #region InputOutputAccessor Implementation

        public override object Data { get; protected set; }

        protected override void InitializeInputOutputOptions()
        {
        }

        #endregion
     
    }
}
