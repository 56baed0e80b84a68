/*
 * The common contract for devices placed on a link. It covers area, faceplate, backbox, link
 * position, enclosure facts, power-flow directions and transformer data. Many of these members are
 * settable.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineDevice : IOneLineItem
    {
        string Faceplate { get; set; }

        string AreaName { get; }

        uint BackboxSize { get; set; }

        bool IsSingleTTapDevice { get; set; }

        string Description { get; }

        int PositionOnLink { get; }

        bool IsFirstOnLink { get; }

        bool IsLastOnLink { get; }

        DevicePositionOnLink DevicePositionOnLink { get; }

        bool IsIndirectlyPlacedOnLink { get; set; }

        IOneLineLink Link { get; }

        bool IsEnclosureDevice { get; }

        EnclosureDeviceType EnclosureDeviceType { get; }

        EnclosureType EnclosureType { get; }

        bool IsModularPanel { get; }

        int DeviceReferenceIndex { get; set; }

        IOneLineItem ParentTLink { get; set; }

        bool IsEmergencyMode { get; }

        PowerFlowDirection PowerDirectionInLink{get; set;}

        /// <summary>
        /// A second direction, kept apart from PowerDirectionInLink, for use alongside
        /// IsSingleTTapDevice.
        /// </summary>
        PowerFlowDirection PowerDirectionForSingleTTapDevice{get; set;}

        bool IsPoweredByTransformer { get; set; }

        string TransformerInputVoltage{get; set;}
    }
}
