/*
 * Partition wall state stored as a byte, with localized display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Specifies the possible values for Partition Wall Status.
    /// </summary>
    public enum PartitionWallStateEnum : byte
    {
        [I18NInformation(15809/*Message already localized capital letter Unknown*/)]
        Unknown = 0,
        /// <summary>
        /// Close and Open take implicit values 1 and 2, so reordering these members changes the
        /// stored numbers.
        /// </summary>
        [I18NInformation(2277/*Message already localized capital letter Close*/)]
        Close,
        [I18NInformation(27195/*Message already localized capital letter Open*/)]
        Open,
    }
}
