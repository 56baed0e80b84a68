/*
 * Contract for identified, named objects that write themselves into export XML beneath a given
 * parent node.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public partial interface INodeObject
    {
        long Id { get; }

        string Key { get; }

        string ObjectName { get; set; }

        string DisplayName { get; }
    }
}
