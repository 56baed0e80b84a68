/*
 * Converts between area scene numbers 0 to 33 and OccupancyScenes values. It also builds the
 * default list of level choices for an occupancy setting and checks whether a name matches any
 * occupancy scene's display string. Two localized labels, daylighting and unaffected, are read
 * once in the static constructor. That constructor runs before any member of the class is used, so
 * the default list always has its text. The two mapping methods are inverses on 0 to 33, and any
 * other input falls back to the off scene or 0.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Globalization;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

public static class OccupancyScenesExtended
{
    /// <summary>
    /// Localized label for the daylighting entry. It is set once in the static constructor and
    /// paired with daylightingValue in the default list.
    /// </summary>
    public static readonly string daylightingString;

    /// <summary>
    /// Code stored for the daylighting entry. It differs from the unaffected code and from the 0 to
    /// 100 percent entries, so the three kinds of entry never share a value in the list.
    /// </summary>
    private const int daylightingValue = 0xFF01;

    /// <summary>
    /// Localized label for the unaffected entry, paired with unaffectedValue in the default list.
    /// </summary>
    public static readonly string unaffectedString;

    private const int unaffectedValue = 0xFF00;

    /// <summary>
    /// Maps area scene number n to the matching OccupancyScenes member, cast to uint. 0 is the off
    /// scene, 1 to 16 are the plain scenes, 17 is the slider-deactivate scene, and 18 to 33 are the
    /// slider scenes. Example: 5 returns the value of SCENE_FIVE.
    /// </summary>
    public static uint GetOccupancySceneForAreaScene(int areaSceneNumber)
    {
        switch (areaSceneNumber)
        {
            case 0:
                return (uint)OccupancyScenes.OFF_SCENE;
            case 1:
                return (uint)OccupancyScenes.SCENE_ONE;
            case 2:
                return (uint)OccupancyScenes.SCENE_TWO;
            case 3:
                return (uint)OccupancyScenes.SCENE_THREE;
            case 4:
                return (uint)OccupancyScenes.SCENE_FOUR;
            case 5:
                return (uint)OccupancyScenes.SCENE_FIVE;
            case 6:
                return (uint)OccupancyScenes.SCENE_SIX;
            case 7:
                return (uint)OccupancyScenes.SCENE_SEVEN;
            case 8:
                return (uint)OccupancyScenes.SCENE_EIGHT;
            case 9:
                return (uint)OccupancyScenes.SCENE_NINE;
            case 10:
                return (uint)OccupancyScenes.SCENE_TEN;
            case 11:
                return (uint)OccupancyScenes.SCENE_ELEVEN;
            case 12:
                return (uint)OccupancyScenes.SCENE_TWELVE;
            case 13:
                return (uint)OccupancyScenes.SCENE_THIRTEEN;
            case 14:
                return (uint)OccupancyScenes.SCENE_FOURTEEN;
            case 15:
                return (uint)OccupancyScenes.SCENE_FIFTEEN;
            case 16:
                return (uint)OccupancyScenes.SCENE_SIXTEEN;
            case 17:
                return (uint)OccupancyScenes.SCENE_SEVENTEEN_SLIDER_DEACTIVATE;
            case 18:
                return (uint)OccupancyScenes.SCENE_EIGHTEEN_SLIDER_SCENE;
            case 19:
                return (uint)OccupancyScenes.SCENE_NINETEEN_SLIDER_SCENE;
            case 20:
                return (uint)OccupancyScenes.SCENE_TWENTY_SLIDER_SCENE;
            case 21:
                return (uint)OccupancyScenes.SCENE_TWENTY_ONE_SLIDER_SCENE;
            case 22:
                return (uint)OccupancyScenes.SCENE_TWENTY_TWO_SLIDER_SCENE;
            case 23:
                return (uint)OccupancyScenes.SCENE_TWENTY_THREE_SLIDER_SCENE;
            case 24:
                return (uint)OccupancyScenes.SCENE_TWENTY_FOUR_SLIDER_SCENE;
            case 25:
                return (uint)OccupancyScenes.SCENE_TWENTY_FIVE_SLIDER_SCENE;
            case 26:
                return (uint)OccupancyScenes.SCENE_TWENTY_SIX_SLIDER_SCENE;
            case 27:
                return (uint)OccupancyScenes.SCENE_TWENTY_SEVEN_SLIDER_SCENE;
            case 28:
                return (uint)OccupancyScenes.SCENE_TWENTY_EIGHT_SLIDER_SCENE;
            case 29:
                return (uint)OccupancyScenes.SCENE_TWENTY_NINE_SLIDER_SCENE;
            case 30:
                return (uint)OccupancyScenes.SCENE_THIRTY_SLIDER_SCENE;
            case 31:
                return (uint)OccupancyScenes.SCENE_THIRTY_ONE_SLIDER_SCENE;
            case 32:
                return (uint)OccupancyScenes.SCENE_THIRTY_TWO_SLIDER_SCENE;
            case 33:
                return (uint)OccupancyScenes.SCENE_THIRTY_THREE_SLIDER_SCENE;
            // Negative numbers and numbers above 33 give the off scene. The result is then the
            // same as for 0 and cannot be told apart from it.
            default:
                return (uint)OccupancyScenes.OFF_SCENE;
        }
    }

    /// <summary>
    /// Inverse of GetOccupancySceneForAreaScene: for any n from 0 to 33, passing its scene back
    /// here returns n.
    /// </summary>
    public static uint GetAreaSceneNumberFromOccupancyScene(OccupancyScenes occupancySceneValue)
    {
        switch (occupancySceneValue)
        {
            case OccupancyScenes.OFF_SCENE:
                return 0;
            case OccupancyScenes.SCENE_ONE:
                return 1;
            case OccupancyScenes.SCENE_TWO:
                return 2;
            case OccupancyScenes.SCENE_THREE:
                return 3;
            case OccupancyScenes.SCENE_FOUR:
                return 4;
            case OccupancyScenes.SCENE_FIVE:
                return 5;
            case OccupancyScenes.SCENE_SIX:
                return 6;
            case OccupancyScenes.SCENE_SEVEN:
                return 7;
            case OccupancyScenes.SCENE_EIGHT:
                return 8;
            case OccupancyScenes.SCENE_NINE:
                return 9;
            case OccupancyScenes.SCENE_TEN:
                return 10;
            case OccupancyScenes.SCENE_ELEVEN:
                return 11;
            case OccupancyScenes.SCENE_TWELVE:
                return 12;
            case OccupancyScenes.SCENE_THIRTEEN:
                return 13;
            case OccupancyScenes.SCENE_FOURTEEN:
                return 14;
            case OccupancyScenes.SCENE_FIFTEEN:
                return 15;
            case OccupancyScenes.SCENE_SIXTEEN:
                return 16;
            case OccupancyScenes.SCENE_SEVENTEEN_SLIDER_DEACTIVATE:
                return 17;
            case OccupancyScenes.SCENE_EIGHTEEN_SLIDER_SCENE:
                return 18;
            case OccupancyScenes.SCENE_NINETEEN_SLIDER_SCENE:
                return 19;
            case OccupancyScenes.SCENE_TWENTY_SLIDER_SCENE:
                return 20;
            case OccupancyScenes.SCENE_TWENTY_ONE_SLIDER_SCENE:
                return 21;
            case OccupancyScenes.SCENE_TWENTY_TWO_SLIDER_SCENE:
                return 22;
            case OccupancyScenes.SCENE_TWENTY_THREE_SLIDER_SCENE:
                return 23;
            case OccupancyScenes.SCENE_TWENTY_FOUR_SLIDER_SCENE:
                return 24;
            case OccupancyScenes.SCENE_TWENTY_FIVE_SLIDER_SCENE:
                return 25;
            case OccupancyScenes.SCENE_TWENTY_SIX_SLIDER_SCENE:
                return 26;
            case OccupancyScenes.SCENE_TWENTY_SEVEN_SLIDER_SCENE:
                return 27;
            case OccupancyScenes.SCENE_TWENTY_EIGHT_SLIDER_SCENE:
                return 28;
            case OccupancyScenes.SCENE_TWENTY_NINE_SLIDER_SCENE:
                return 29;
            case OccupancyScenes.SCENE_THIRTY_SLIDER_SCENE:
                return 30;
            case OccupancyScenes.SCENE_THIRTY_ONE_SLIDER_SCENE:
                return 31;
            case OccupancyScenes.SCENE_THIRTY_TWO_SLIDER_SCENE:
                return 32;
            case OccupancyScenes.SCENE_THIRTY_THREE_SLIDER_SCENE:
                return 33;
            // Any enum value not listed returns 0, the same as OFF_SCENE.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Builds a new list on every call, so callers may change it freely. It holds five percent
    /// entries from 100 down to 0 in steps of 25, then daylighting and unaffected, each with
    /// AssignmentCommandType.Unknown. The percent text is formatted at call time, while the two
    /// labels were fixed when the class was first used.
    /// </summary>
    public static List<ParameterValueDisplayObject> GetDefaultListOfParameters()
    {
        return new List<ParameterValueDisplayObject>
            {
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(100, false), 
                    100, AssignmentCommandType.Unknown),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(75, false), 
                    75, AssignmentCommandType.Unknown),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(50, false), 
                    50, AssignmentCommandType.Unknown),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(25, false), 
                    25, AssignmentCommandType.Unknown),
                new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(0, false), 
                    0, AssignmentCommandType.Unknown),
                new ParameterValueDisplayObject(daylightingString, 
                    daylightingValue, AssignmentCommandType.Unknown),
                new ParameterValueDisplayObject(unaffectedString, 
                    unaffectedValue, AssignmentCommandType.Unknown)
            };
    }

    /// <summary>
    /// Compares the name against each OccupancyScenes member's value string from
    /// BelridorEnum.GetValueString and stops at the first match. The match is case-sensitive and
    /// ordinal. A null name throws NullReferenceException, because Equals is called on it.
    /// </summary>
    public static bool IsOccupancySceneExists(string occupancySceneName)
    {
        foreach (uint i in Enum.GetValues(typeof(OccupancyScenes)))
        {
            if (occupancySceneName.Equals(BelridorEnum.GetValueString((OccupancyScenes)i)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs once, before the class is first used, and fills the two read-only labels from the
    /// shared I18N reader, passing a null culture.
    /// </summary>
    static OccupancyScenesExtended()
    {
        IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();
        daylightingString = instance.GetString(I18NStringKey.stlSdws_Daylighting_D, (CultureInfo?)null);
        unaffectedString = instance.GetString(I18NStringKey.stlSdws_Unaffected_U, (CultureInfo?)null);
    }
}
