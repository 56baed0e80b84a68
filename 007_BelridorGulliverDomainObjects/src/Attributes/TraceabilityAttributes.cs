/*
 * Written for the build: the first commit names these marker attributes and the constants they take,
 * and declares them nowhere. They carry their arguments and do nothing else.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>The design documents that a member is traced to.</summary>
    public enum DesignDocs
    {
        DomainObjects,
    }

    /// <summary>The properties whose changes the programming log tracks.</summary>
    [Flags]
    public enum ProgrammingLogger
    {
        None = 0,
        ButtonType = 1,
        ButtonNumber = 2,
        BackLight = 4,
        EngravingOptions = 8,
    }

    /// <summary>The keys under which injected objects are registered.</summary>
    public static class IocKeyConstants
    {
        public const string PreValidationBusinessRuleKey = "PreValidationBusinessRuleKey";
    }

    /// <summary>Names the section of a design document that a member implements.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class DesignTraceabilityIntentAttribute : Attribute
    {
        public DesignTraceabilityIntentAttribute(DesignDocs document, string section)
        {
            Document = document;
            Section = section;
        }

        public DesignDocs Document { get; }

        public string Section { get; }
    }

    /// <summary>Names the team that owns a class.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class OwningProgrammerTeamAttribute : Attribute
    {
        public OwningProgrammerTeamAttribute(string team)
        {
            Team = team;
        }

        public string Team { get; }
    }

    /// <summary>A property whose changes the programming log tracks.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class TrackPropertyAttribute : Attribute
    {
        public TrackPropertyAttribute()
        {
        }

        public TrackPropertyAttribute(ProgrammingLogger logger, bool track)
        {
            Logger = logger;
            Track = track;
        }

        public ProgrammingLogger Logger { get; }

        public bool Track { get; } = true;
    }

    /// <summary>A property whose changes the programming log leaves out.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DoNotTrackPropertyAttribute : Attribute
    {
    }

    /// <summary>A member that the logging of a [BelridorLogging] class leaves out.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class BelridorDoNotLogAttribute : Attribute
    {
    }

    /// <summary>Registers a class with the container under a key.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class BelridorDependencyInjectAttribute : Attribute
    {
        public BelridorDependencyInjectAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>Names the properties of a class whose changes the programming log tracks, and the method that gives the log file's suffix.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrackObjectPropertiesAttribute : Attribute
    {
        public TrackObjectPropertiesAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; }

        public string GetFileNameSuffixMethod { get; set; }
    }

    /// <summary>Names the properties of a class whose changes can be undone.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UndoablePropertiesAttribute : Attribute
    {
        public UndoablePropertiesAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; }
    }
}
