/*
 * Tracks freezable flags by namespace and broadcasts freeze-level changes and unfreeze requests to
 * them. A level set once is remembered and given to each flag registered afterwards, so the order
 * of registration and SetFreezeLevel does not matter. Both broadcasts go through Iterate, where a
 * null namespace means every registered flag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Io.Braledex.Rox.Client.Flags
{
    class FlagFreezeManager
    {
        // [namespace => [flag]]
        private readonly ConcurrentDictionary<string, ICollection<IFreezable>> _flags = new ConcurrentDictionary<string, ICollection<IFreezable>>();
        
        private Freeze? _freeze;

        internal void RegisterFlag(string @namespace, IFreezable flag)
        {
            if (@namespace == null) throw new ArgumentNullException(nameof(@namespace));
            if (flag == null) throw new ArgumentNullException(nameof(flag));

            // TryAdd creates a namespace's list only for its first flag; later flags are appended
            // to that same list.
            _flags.TryAdd(@namespace, new List<IFreezable>());
            var list = _flags[@namespace];
            lock (list)
            {
                list.Add(flag);
            }

            if (_freeze.HasValue)
            {
                flag.SetFreezeLevel(_freeze.Value);
            }
        }

        internal void SetFreezeLevel(string @namespace, Freeze freeze)
        {
            _freeze = freeze;

            Iterate(@namespace, flag =>
            {
                flag.SetFreezeLevel(freeze);
            });
        }

        internal void Unfreeze(string @namespace, Freeze freeze)
        {
            Iterate(@namespace, flag =>
            {
                // Each flag decides for itself whether this level thaws it; see
                // FreezeContext.Unfreeze.
                flag.Unfreeze(freeze);
            });
        }

        /// <summary>
        /// Iterates over flags.
        /// </summary>
        /// <param name="namespace">If namespace is set, executes only for the given namespace, otherwise iterates over all flags</param>
        /// <param name="func">The function</param>
        private void Iterate(string @namespace, Action<IFreezable> func)
        {
            if (@namespace == null)
            {
                foreach (var freezable in _flags.Values.SelectMany(list => Snapshot(list)))
                    func(freezable);
            }
            else
            {
                // An unknown namespace is skipped without raising an error.
                if (_flags.TryGetValue(@namespace, out var flags))
                {
                    foreach (var freezable in Snapshot(flags))
                        func(freezable);
                }
            }
        }

        private static IFreezable[] Snapshot(ICollection<IFreezable> list)
        {
            lock (list)
            {
                return list.ToArray();
            }
        }
    }
}
