namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// EngravingCodeType
    /// </summary>
    public enum EngravingCodeType
    {
        /// <summary>
        /// NotApplicable
        /// </summary>
        NotApplicable = -1,

        /// <summary>
        /// NONE
        /// </summary>
        NONE = 0,

        /// <summary>
        /// NST
        /// </summary>
        NST,

        /// <summary>
        /// E01
        /// </summary>
        E01,

        /// <summary>
        /// EGN
        /// </summary>
        EGN,

        /// <summary>
        /// G
        /// </summary>
        G,

        /// <summary>
        /// S
        /// </summary>
        S,

        /// <summary>
        /// H
        /// </summary>
        H,

        /// <summary>
        /// A
        /// </summary>
        A,

        /// <summary>
        /// B
        /// </summary>
        B,

        /// <summary>
        /// C
        /// </summary>
        C,

        /// <summary>
        /// D
        /// </summary>
        D,

        /// <summary>
        /// K
        /// </summary>
        K,

        /// <summary>
        /// U
        /// </summary>
        U,

        /// <summary>
        /// Q
        /// </summary>
        Q,

        /// <summary>
        /// L
        /// </summary>
        L,

        /// <summary>
        /// M
        /// </summary>
        M,

        /// <summary>
        /// P
        /// </summary>
        P,

        /// <summary>
        /// R
        /// </summary>
        R,

        /// <summary>
        /// T
        /// </summary>
        T,

        /// <summary>
        /// Z
        /// </summary>
        Z,
        // members named by 007, written here; numbers not in the first commit
        Default = 20,
        EngravingSuggestionUserIndividual = 21,
        NotDefined = 23

        //Do not add enum values at the end
        //If required add above the last enum value
    }
}
