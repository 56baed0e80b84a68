/*
 * Supplies the client's concrete flag classes when the shared core asks for a boolean, int, double
 * or string flag.
 */
using System.Collections.Generic;
using Io.Braledex.Rox.Core.Entities;

namespace Io.Braledex.Rox.Client.Flags
{
    public class ClientEntitiesProvider : IEntitiesProvider
    {
        public RoxStringBase CreateDouble(double defaultValue, IEnumerable<double> variations)
            => new RoxDouble(defaultValue, variations);

        public RoxStringBase CreateFlag(bool defaultValue)
            => new RoxFlag(defaultValue);

        public RoxStringBase CreateInt(int defaultValue, IEnumerable<int> variations)
            => new RoxInt(defaultValue, variations);

        /// <summary>
        /// Explicitly implemented, so string flags can be created only through an IEntitiesProvider
        /// reference.
        /// </summary>
        RoxStringBase IEntitiesProvider.CreateVariant(string defaultValue, IEnumerable<string> variations)
            => new RoxString(defaultValue, variations);
    }
}
