namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>Specifies how to interpret a paired value returned by implementations of IBelridorQContract.IsEnabled.</summary>
    public enum EnabledState
    {
        /// <summary>Default value prior to determining state.</summary>
        Unknown = 0,

        /// <summary>Indicates the asset is enabled.</summary>
        Enabled = 1,

        /// <summary>Indicates the asset is disabled.</summary>
        Disabled = 2,
    }
}
