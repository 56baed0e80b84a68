using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    //<summary>
    //Possible speeds of a three speed Variable Speed Fan Controller
    //</summary>
    public enum InlineFanControllerSpeed : byte
    {
        //<summary>
        //one
        //</summary>
        [I18NInformation(16660)]
        One = 1,

        //<summary>
        //two
        //</summary>
        [I18NInformation(16661)]
        Two = 2,

        //<summary>
        //three
        //</summary>
        [I18NInformation(13380)]
        Three = 3,

        //<summary>
        //four
        //</summary>
        [I18NInformation(13397)]
        Four = 4,

        //<summary>
        //five
        //</summary>
        [I18NInformation(15502)]
        Five = 5,

        //<summary>
        //six
        //</summary>
        [I18NInformation(15503)]
        Six = 6,
        // members named by 047, written here; numbers not in the first commit
        Full = 7,
        High = 8,
        Low = 9,
        Medium = 10,
        MediumHigh = 11,
        Off = 12
    }
}
