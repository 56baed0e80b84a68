/*
 * Comparison, logic and membership operators for programming evaluations, each with a localized
 * text id; Unknown is zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.I18N;

    public enum EvaluationOperator
    {
        [I18NInformation(893)]
        Unknown = 0,

        /// <summary>
        /// Text ids do not follow declaration order, e.g. GreaterThan is 20380 while IsNotFrom,
        /// declared last, is 20381; look members up by name, not by id.
        /// </summary>
        [I18NInformation(20380)]
        GreaterThan,

        [I18NInformation(20382)]
        LessThan,

        [I18NInformation(20383)]
        Equal,

        [I18NInformation(20384)]
        NotEqual,

        [I18NInformation(20385)]
        And,

        [I18NInformation(20386)]
        OR,

        [I18NInformation(20387)]
        Nand,

        [I18NInformation(20388)]
        Nor,

        [I18NInformation(20553)]
        IsFrom,

        [I18NInformation(20381)]
        IsNotFrom,
        // members named by 007, written here; numbers not in the first commit
        None = 11,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        NoOperator = 12,
        // members named by 047, written here; numbers not in the first commit
        Null = 13
    }
}
