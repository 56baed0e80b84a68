/*
 * A connectable ballast interface item. It has two interface input voltages, a backbox size, an
 * appearance type and a set of read-only boolean checks for model variants and emergency use.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineBallastInterface : IOneLineItem, IConnectableOneLineItem, IOneLineInterface
    {
        int BackboxSize { get; }
        ModelAppearanceType.BallastInterface Type { get; }
        bool IsBMJ { get; }
        bool IsXPJ { get; }
        bool IsBMF { get; }
        bool IsLMF { get; }
        bool IsBMJWBX { get; }
        bool IsBMJTVI { get; }

        bool IsHiLume0Point1Percent { get; }
        bool IsHiLume1Percent { get; }
        bool IsBMJWBXORTVI { get; }

        bool IsEmergency { get; }
    }
}
