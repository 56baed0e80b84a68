/*
 * Pairs a voltage with a breaker size and renders the pair as localized text.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public struct VoltageBreakerSizePair
    {
        private VoltageTypes voltage;
        private BreakerSizeTypes breakerSize;
        /// <summary>
        /// The setters make the struct mutable, so changing a copy taken from a collection or a
        /// property leaves the original unchanged.
        /// </summary>
        public VoltageTypes Voltage
        {
            get { return voltage; }
            set { voltage = value; }
        }

        public BreakerSizeTypes BreakerSize
        {
            get { return breakerSize; }
            set { breakerSize = value; }
        }

        public VoltageBreakerSizePair(VoltageTypes voltage, BreakerSizeTypes breakerSize)
        {
            this.voltage = voltage;
            this.breakerSize = breakerSize;
        }

        /// <summary>
        /// Looks up the I18NInformationAttribute text of each enum member and formats both through
        /// VOLTAGE_BREAKER_SIZE_VALUE, with voltage as the first argument and breaker size as the
        /// second.
        /// </summary>
        public override string ToString()
        {
            string voltageValue = BelridorEnum.GetValueString(Voltage, typeof(I18NInformationAttribute));
            string breakerSizeValue = BelridorEnum.GetValueString(BreakerSize, typeof(I18NInformationAttribute));
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VOLTAGE_BREAKER_SIZE_VALUE, voltageValue, breakerSizeValue);
        }
    }
}
