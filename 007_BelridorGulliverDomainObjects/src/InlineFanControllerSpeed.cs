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
    }
}
