/*
 * Opening kinds numbered by declaration order: Unknown 0, NoOpening 1, Designer 2. Inserting a
 * member renumbers those after it.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum OpeningType
    {
        [I18NInformation(9685)]
        Unknown,
        [I18NInformation(13252)]
        NoOpening,
        [I18NInformation(13251)]
        Designer,
        // members named by 007, written here; numbers not in the first commit
        None,
        Architrave,
        European,
        MultiControlWall,
        DoubleInsert,
        ManualSingleInsert,
        Arch,
        Horizontal,
        // named by 021's control-station display; numbers not in the first commit
        STANDARD = 12,
        // members named by 047, written here; numbers not in the first commit
        EngravableFlat = 14
    }
}
