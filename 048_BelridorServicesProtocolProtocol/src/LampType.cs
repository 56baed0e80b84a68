namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// Defines the Lamp types
    /// </summary>
    public enum LampType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// CFL triple tube
        /// </summary>
        CompactFluorescentTripleTube,

        /// <summary>
        /// CFL quad Tube
        /// </summary>
        CompactFluorescentQuadTube,

        /// <summary>
        /// T5 Twin Tube
        /// </summary>
        T5TwinTube,

        /// <summary>
        /// T5 Linear
        /// </summary>
        T5Linear,

        /// <summary>
        /// T5 high output Linear
        /// </summary>
        T5HighOutputLinear,

        /// <summary>
        /// T8
        /// </summary>
        T8,

        /// <summary>
        /// LED
        /// </summary>
        Led,

        /// <summary>
        /// T5HE
        /// </summary>
        T5HE,

        /// <summary>
        /// T8 Reduced Wattage
        /// </summary>
        T8ReducedWattage,

        /// <summary>
        /// BiaxCFL
        /// </summary>
        BiaxCFL,

        /// <summary>
        /// T8UBend
        /// </summary>
        T8UBend,

        /// <summary>
        /// CFL
        /// </summary>
        CFL
    }
}
