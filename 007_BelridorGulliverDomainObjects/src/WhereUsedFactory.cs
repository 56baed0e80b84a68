/*
 * Maps a usage-scope id to a scope object: 0 means the scope does not matter, int.MaxValue
 * (2147483647) means global, and any other id is looked up as a processor system. The two fixed
 * scopes are single shared instances created in the static constructor, together with the
 * factory's only instance.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class GlobalWhereUsed : IWhereUsable
    {
        /// <summary>
        /// Id and ScopeType are fixed, so any two instances are interchangeable.
        /// </summary>
        public uint Id { get { return WhereUsedFactory.GlobalScopeId; } }

        public WhereUsedScopeType ScopeType { get { return WhereUsedScopeType.Global; } }

        public GlobalWhereUsed()
        {
        }
    }

    public class NotApplicableWhereUsed : IWhereUsable
    {
        public uint Id { get { return WhereUsedFactory.DoNotCareScopeId; } }

        public WhereUsedScopeType ScopeType { get { return WhereUsedScopeType.None; } }

        public NotApplicableWhereUsed()
        {
        }
    }

    internal class WhereUsedFactory
    {
        private WhereUsedFactory() { }
        /// <summary>
        /// Static fields are set once, before first use, so DoNotCare and GlobalScope always return
        /// the same objects.
        /// </summary>
        static WhereUsedFactory()
        {
            instance = new WhereUsedFactory();
            doNotCare = new NotApplicableWhereUsed();
            globalScope = new GlobalWhereUsed();
        }
        private static WhereUsedFactory instance;
        internal static WhereUsedFactory Instance { get { return instance; } }

        private static IWhereUsable doNotCare;

        public static IWhereUsable DoNotCare
        {
            get { return WhereUsedFactory.doNotCare; }
        }
        private static IWhereUsable globalScope;

        public static IWhereUsable GlobalScope
        {
            get { return WhereUsedFactory.globalScope; }
        }

        public const int DoNotCareScopeId = 0;
        public const int GlobalScopeId = int.MaxValue;

        public IWhereUsable GetWhereUsed(uint id)
        {
            // GetWhereUsed(0) returns DoNotCare, GetWhereUsed(2147483647) returns GlobalScope, and
            // GetWhereUsed(5) returns ProcessorSystem.Fetch(5).
            switch (id)
            {
                case DoNotCareScopeId:
                    return DoNotCare;
                case GlobalScopeId:
                    return GlobalScope;
                default:
                    return ProcessorSystem.Fetch(id);
            }

        }
    }
}
