/*
 * Sets which options this shade schedule offers: fabric, top treatment and power supply choices
 * are available, while shade group numbering, power type, side channel and mount type are not.
 */

namespace Belridor.Gulliver.QuantumResi.Design
{
  public class StandaloneQSShadeScheduleViewModel : ShadeScheduleViewModel
  {
    public override bool IsShadeGroupNumberCustomizable => false;

    public override bool IsPowerTypeSupported => false;
    
    public override bool IsFabricSelectionSupported => true;

    public override bool IsTopTreatmentSupported => true;

    public override bool IsSideChannelSupported => false;

    public override bool IsPowerSupplySupported => true;
    
    public override bool IsMountTypeSupported => false;
  }
}
