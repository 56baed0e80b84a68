/*
 * String table GeneralLanguageResourceIdInfoObject: the generated table is absent from the first commit, so it is written here in its
 * plainest working form. Its callers cast the members to int ids, so it is an enum numbered from 1
 * (id 0 means no key). Only the members that the part names are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public enum GeneralLanguageResourceIdInfoObject
    {
        BacklightIntensity = 1,
        CommunicationSettings_InvalidType_ErrorMessage = 2,
        ControlTypesLimelight = 3,
        ControlTypesMyRoomLegacy = 4,
        ControlTypesMyRoomXC = 5,
        ControlTypesMyRoomXCPlus = 6,
        ControlTypesOblania = 7,
        ControlTypesSeeTouch = 8,
        ControlTypesVive = 9,
        DMX1ChannelIntegration = 10,
        DMX3ChannelLighting = 11,
        Device_None_Text = 12,
        EmergencyHeat = 13,
        FanSpeed = 14,
        LsiPlatformAthenaAluminum = 15,
        OperatingModeText = 16,
        StatusIntensity = 17,
        TopTreatmentFascia = 18,
        TopTreatmentFasciaWithTopBack = 19,
        TopTreatmentMixed = 20,
        TopTreatmentTopBackCover = 21,
        TopTreatmentUnspecified = 22,
        TouchscreenButtonTypeLower = 23,
        TouchscreenButtonTypeRaise = 24,
        TouchscreenButtonTypeRegular = 25,
        TouchscreenFunctionGroupTypeAudio = 26,
        TouchscreenFunctionGroupTypeEnergy = 27,
        TouchscreenFunctionGroupTypeFavorites = 28,
        TouchscreenFunctionGroupTypeLights = 29,
        TouchscreenFunctionGroupTypeShades = 30,
        TouchscreenFunctionGroupTypeTemperature = 31,
        WallMountedSensor_OrientationHallWay_Text = 32,
        WallMountedSensor_OrientationNinety_Text = 33,
        WallMountedSensor_OrientationOneEighty_Text = 34,
    }
}
