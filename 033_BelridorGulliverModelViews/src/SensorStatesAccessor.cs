/*
 * Wraps a control station as the accessor's data: the constructor stores it, only code within the
 * class hierarchy can replace Data, and InitializeInputOutputOptions adds no options.
 */
#region USING NAMESPACES

using Belridor.Gulliver.InfoObjects;

#endregion

namespace Belridor.Gulliver.ModelViews
{
  internal class SensorStatesAccessor : InputOutputAccessor
  {
    #region ctor
    public SensorStatesAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType) : base(optionType)
    {
      this.Data = controlStation;
    }
    #endregion
    #region InputOutputAccessor Implementations

    public override object Data
    {
      get;
      protected set;
    }
    protected override void InitializeInputOutputOptions()
    {
    }

    #endregion
  }
}
