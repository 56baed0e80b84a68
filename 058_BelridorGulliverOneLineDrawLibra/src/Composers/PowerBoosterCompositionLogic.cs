/*
 * Picks the drawing symbol name for a power booster from its model appearance value, its emergency
 * flag and the page size given at construction. GetBaseComponentName is the only override. On each
 * call it reads the booster from the one-line item and returns either one of the fixed names below
 * or a name built from the model value itself.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class PowerBoosterCompositionLogic : CompositionLogic
    {
        #region Constants

        private const string PowerBooster = "PowerBooster";
        private const string GRX = "GRX";
        private const string EmgPowerBooster = "Power Booster Block Emg";
        private const string EmgGRX = "GRX-TVI Emg";
        private const string LUTLBX = "LUTLBX";
        private const string BCI = "LI_BCI";
        private const string BCIWBX = "LI_BCI_WBX";
        private const string Emergency = "Emg";
        private const string HiLume01Percent = "HiLume01Percent";
        private const string PowerBoosterLSize = "PowerBooster LSize";
        private const string GRXLSize = "GRX LSize";
        private const string LUTLBXLSize = "LUTLBX LSize";
        private const string GRXTVI = "GRX_TVI";
        private const string PWM = "PWM";
        private const string LoadBox = "LoadBox";
        private const string HiLume = "Hi_Lume";
        private const string PA_LBX = "LI_PA_LBX";
        private const string WBX_LBX = "LI_WBX_LBX";

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// Set once in the constructor. Only PageSizeType.D selects the plain symbols; every other
        /// page size selects the LSize variants.
        /// </summary>
        private PageSizeType pageSize;

        #endregion Private Fields

        #region Constructor

        public PowerBoosterCompositionLogic(IOneLineItem oneLineItem, PageSizeType pageSize) : base(oneLineItem)
        {
            this.pageSize = pageSize;
        }

        #endregion Constructor

        #region Protected Methods

        protected override string GetBaseComponentName()
        {
            string shapeName;
            IOneLinePowerBooster powerBooster = oneLineItem.GetObjectOfType<IOneLinePowerBooster>();
            // Any model value not named in a case falls to default and draws as the generic power
            // booster.
            switch (powerBooster.ModelAppearanceValue)
            {
                case GRXTVI:
                case PWM:
                    {
                        // For GRX_TVI and PWM the emergency flag takes priority over page size, so
                        // an emergency booster draws as GRX-TVI Emg on every page size.
                        if (powerBooster.IsEmergency)
                        {
                            shapeName = EmgGRX;
                        }
                        else
                        {
                            shapeName = pageSize == PageSizeType.D ? GRX : GRXLSize;
                        }
                        break;
                    }
                case LoadBox:
                    {
                        // LoadBox ignores the emergency flag and varies only by page size.
                        shapeName = pageSize == PageSizeType.D ? LUTLBX : LUTLBXLSize;
                        break;
                    }
                case HiLume:
                    {
                        // Hi_Lume ignores both the emergency flag and page size.
                        shapeName = HiLume01Percent;
                        break;
                    }
                case BCI:
                case BCIWBX:
                case WBX_LBX:
                case PA_LBX:
                    {
                        // These four models use their own value as the symbol name, with Emg
                        // appended in emergency; for example, LI_BCI in emergency becomes
                        // LI_BCIEmg.
                        shapeName = powerBooster.ModelAppearanceValue;
                        if (powerBooster.IsEmergency)
                        {
                            shapeName += Emergency;
                        }
                        break;
                    }
                default:
                    {
                        // The generic symbol follows the same rule as GRX: emergency wins,
                        // otherwise page size chooses the plain or LSize name.
                        if (!powerBooster.IsEmergency)
                        {
                            shapeName = pageSize == PageSizeType.D ? PowerBooster : PowerBoosterLSize;
                        }
                        else
                        {
                            shapeName = EmgPowerBooster;
                        }
                        break;
                    }
            }
            return shapeName;
        }

        #endregion Protected Methods
    }
}
