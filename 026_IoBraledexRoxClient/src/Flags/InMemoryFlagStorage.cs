/*
 * Keeps the override map only in memory, behind read-only wrappers, when no cache path is set and
 * before FlagOverrides is set up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Io.Braledex.Rox.Core.Client;

namespace Io.Braledex.Rox.Client.Flags
{
    class InMemoryFlagStorage : ICache<IDictionary<string, string>>
    {
        /// <summary>
        /// Starts empty rather than null, so Read never returns null.
        /// </summary>
        private IDictionary<string, string> _values = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());

        public IDictionary<string, string> Read()
        {
            return _values;
        }

        public void Save(IDictionary<string, string> flagValues)
        {
            // ReadOnlyDictionary wraps the given map instead of copying it, so later changes to
            // that map show through Read.
            _values = new ReadOnlyDictionary<string, string>(flagValues);
        }

        public void Clear()
        {
            _values = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());
        }

        public Task<IDictionary<string, string>> ReadAsync() => Task.FromResult(Read());

        public Task SaveAsync(IDictionary<string, string> flagValues)
        {
            Save(flagValues);
            return Task.CompletedTask;
        }
    }
}
