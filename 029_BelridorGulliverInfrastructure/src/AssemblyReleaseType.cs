using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
	/// The assembly release type
	/// </summary>
	public enum AssemblyReleaseType
	{
        /// <summary>
        /// Development
        /// </summary>
        [I18NInformation(Strings.Development)]
        Development,

        /// <summary>
        /// Alpha
        /// </summary>
        [I18NInformation(Strings.Alpha)]
        Alpha,

        /// <summary>
        /// Beta
        /// </summary>
        [I18NInformation(Strings.Beta)]
        Beta,

        /// <summary>
        /// Public
        /// </summary>
        Public
	}
}
