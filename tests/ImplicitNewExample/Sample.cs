using System.Collections.Generic;

namespace ImplicitNewExample;

public class Sample
{
    // reported: the initializer repeats the declared type
    private readonly List<string> names = new List<string>();

    // not reported: the initializer's type differs from the declared one
    private readonly IEnumerable<string> others = new List<string>();

    public int Count()
    {
        var counts = new Dictionary<string, int>();
        return names.Count + counts.Count;
    }
}
