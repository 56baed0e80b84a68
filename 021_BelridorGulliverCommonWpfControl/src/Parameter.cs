/*
 * Holds a property path and turns it into a data binding whose source is the object passed in.
 */
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class Parameter
    {
        public string Path { get; set; }

        internal Binding GetBinding(object Source)
        {
            return new Binding(Path)
                       {
                           Source = Source
                       };
        }
    }
}
