/*
 * Names the role of a four-button Pico; Unknown comes first, so it is value 0 and the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum Pico4ButtonType
    {
        [I18NInformation(20307)]
        Unknown,
        [I18NInformation(25307)]
        RaiseLowerGroup,

        [I18NInformation(25308)]
        ScenePreset,

        [I18NInformation(25309)]
        DualGroup,

        [I18NInformation(25310)]
        ToggleGroup,
        // named by 033, written here; numbers not in the first commit
        Standard = 9,
        // members named by 047, written here; numbers not in the first commit
        Milliken = 10

    }
}
