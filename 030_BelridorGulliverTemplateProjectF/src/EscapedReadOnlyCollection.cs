/*
 * A read-only list of values that the template save data carries (Pegasus and CCA channels, CCA
 * subnets); its text lists the values, as the log lines that print it expect.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public class EscapedReadOnlyCollection<T> : ReadOnlyCollection<T>
    {
        public EscapedReadOnlyCollection(IList<T> list) : base(list)
        {
        }

        public override string ToString()
        {
            return string.Join(", ", this);
        }
    }
}
