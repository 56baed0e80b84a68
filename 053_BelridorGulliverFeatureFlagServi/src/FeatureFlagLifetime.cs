/*
 * Defines attributes placed on feature flag fields that record how long each flag should exist and
 * check that choice. LifetimeBaseAttribute holds the shared AddedIn version and Reason, formats
 * them in ToString, and answers TryValidate from the IsValid value each subclass supplies.
 * Permanent flags always pass. Limited-time flags pass while the designer assembly's version has
 * not gone past their last supported version. Country-availability flags instead check the flag's
 * current value against a pattern. All versions are cut to major.minor, so comparisons ignore
 * build and revision numbers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.FeatureFlagServiceProvider;

public static partial class FeatureFlagLifetime
{
    /// <summary>
    /// Encapsulates pertinent lifetime information for feature flag <see cref="FeatureFlagType"/> values.
    /// When a constant is decorated with <see cref="LifetimeBaseAttribute"/>, the pertinent tickets
    /// for that feature flag can be found in the <see cref="Description"/>, including a <see href="https://belridor.atlassian.net">Jira</see>
    /// hyperlink. Lifetime information *may* be validated using <see cref="TryValidate(FeatureFlagType, out string)"/>.
    /// <br/><br/>
    /// A feature flag <i>without</i> a lifetime attribute is considered <i>permanent</i> -
    /// and if permanence is being considered, the specific feature flag in question should be
    /// decorated with a <see cref="PermanentAttribute"/> or <see cref="ModelCountryAvailabilityAttribute"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public abstract class LifetimeBaseAttribute : Attribute
    {
        /// <summary>
        /// Static, so it is loaded once and shared by every lifetime attribute;
        /// CurrentDesignerVersion fills it on first read.
        /// </summary>
        private static Version? currentDesignerVersion;

        public abstract string Description { get; }
        protected abstract bool IsValid { get; }

        // ReSharper disable once UnusedParameter.Local - we want to force this constructor to be private
        private protected LifetimeBaseAttribute() { }

        /// <summary>
        /// <i>Optional</i>. Reason behind why the feature flag must exist beyond
        /// the limited time frame provided by the attribute.
        /// </summary>
        /// <example>
        /// People depend on this
        /// </example>
        public string? Reason { get; init; }

        /// <summary>
        /// <i>Required</i>. A <see cref="Version"/> signifying the release number <b>following</b>
        /// the one in which the feature flag was introduced; <i>i.e. starting in which version?</i>
        /// The setter requires a <see cref="Version"/>; the Version must only consist of 2 parts
        /// (<see cref="Version.Major"/> and <see cref="Version.Minor"/>).
        /// </summary>
        /// <example>
        /// Versions 23, 24, and 25 use this feature flag: AddedInVersion => Version{23, 2}.
        /// </example>
        public Version AddedInVersion { get; set; } = null!;

        /// <summary>
        /// <i>Required</i>. A <see cref="string"/> signifying the release number <b>following</b>
        /// the one in which the feature flag was introduced; <i>i.e. starting in which version?</i>
        /// The getter returns <see cref="AddedInVersion"/> as a <see cref="string"/>; the setter
        /// requires a <see cref="string"/> representing a <see cref="Version"/> and the
        /// Version must only consist of 2 parts (<see cref="Version.Major"/> and <see cref="Version.Minor"/>).
        /// </summary>
        /// <example>
        /// Versions 23, 24, and 25 use this feature flag: AddedIn => "23.2.0.0".
        /// </example>
        public required string AddedIn
        {
            get => this.AddedInVersion?.ToString();
            // A string that is not a valid version makes the Version constructor throw, and a
            // single part such as "23" is rejected too, because at least major and minor are
            // needed.
            set => this.AddedInVersion = value is null ? null! : TwoPartVersion(new(value));
        }

        public virtual bool TryValidate(FeatureFlagType flag, [NotNullWhen(false)] out string? message)
        {
            // The message is filled in even when the result is true, so callers can log it either
            // way.
            message = $"Feature flag {flag} lifetime: {this}";
            return this.IsValid;
        }

        /// <summary>
        /// Null pieces add nothing to the string; for example, Description "Permanent", Reason "x"
        /// and version 23.2 give "Permanent (x) (Added in 23.2)".
        /// </summary>
        public override string ToString() =>
            this.Description //
            + (this.Reason is null ? null : " (" + this.Reason + ")") //
            + (this.AddedInVersion is null ? null : $" (Added in {this.AddedInVersion})");

        // ReSharper disable once UnusedExplicitlyImplementedMember
        protected static Version CurrentDesignerVersion =>
            currentDesignerVersion ??= TwoPartVersion(Assembly //
                .Load("Belridor.Gulliver.QuantumResi") //
                .GetName() //
                .Version!);

        protected static Version TwoPartVersion(Version version) => new(version.Major, version.Minor);
    }

    /// <summary>
    /// Indicates the feature flag is permanent: it will not be removed - and its requirement
    /// <b>must never be overridden</b>.
    /// </summary>
    public sealed class PermanentAttribute : LifetimeBaseAttribute
    {
#pragma warning disable CS8793 // Don't require initializing reasons
        /// <summary>
        /// This marks the parameterless constructor as setting required members, so the attribute
        /// compiles without AddedIn or Reason, and both may then stay null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
        public PermanentAttribute() { }
#pragma warning restore CS8793 // Don't require initializing reasons

        /// <inheritdoc cref="LifetimeBaseAttribute.Reason"/>
        /// <remarks>
        /// <i>Required</i>, must documents why the feature flag is <b>permanent</b>.
        /// </remarks>
        public required new string Reason { get => base.Reason!; init => base.Reason = value; }

        public override string Description => "Permanent";
        protected override bool IsValid => true;
    }

    /// <summary>
    /// <i>For feature flags that control the appearance of UI controls.</i>
    /// Documents permanent country availability for various products.
    /// </summary>
    public sealed partial class ModelCountryAvailabilityAttribute : LifetimeBaseAttribute
    {
        /// <summary>
        /// Accepts an empty string, "ALL", two-letter uppercase codes joined by commas with no
        /// spaces, or that list inside "ALL EXCEPT {...}". For example, "US,CA" and "ALL EXCEPT
        /// {GB}" pass, while "US, CA" and "us" fail.
        /// </summary>
        [GeneratedRegex("^(?:|ALL|[A-Z]{2}(?:,[A-Z]{2})*|ALL EXCEPT {[A-Z]{2}(?:,[A-Z]{2})*})$")]
        private static partial Regex CountryCodesFlagValueRegex();

        /// <summary>
        /// Models is only used in Description; it has no part in validation.
        /// </summary>
        public ModelCountryAvailabilityAttribute(string models) => this.Models = models;

        public string Models { get; }
        public override string Description => "Country Availability for [" + this.Models + "]";
        /// <summary>
        /// Never reached through TryValidate, because this class overrides it; only a direct read
        /// of IsValid hits the throw.
        /// </summary>
        protected override bool IsValid => throw new NotSupportedException("Country availability is validated per flag value; use TryValidate.");

        public override bool TryValidate(FeatureFlagType flag, [NotNullWhen(false)] out string? message)
        {
            // A null value is replaced by "<null>", which the pattern rejects, so a flag with no
            // value fails validation.
            var value = flag.GetFeatureFlagValue() ?? "<null>";
            if (!CountryCodesFlagValueRegex().IsMatch(value))
            {
                message = $"Feature flag {flag} value [{value}] is not a valid country code string " +
                          "(should be ALL, <codes>, or ALL EXCEPT {<codes>} where <codes> is comma-separated country codes)";

                return false;
            }

            // Unlike the base version, the message is null on success.
            message = null;
            return true;
        }
    }

    /// <summary>
    /// Indicates the feature flag has a limited-time requirement: it will be removed in the
    /// specified release.
    /// </summary>
    public class UntilVersionAttribute : LifetimeBaseAttribute
    {
        /// <summary>
        /// Create an instance of <see cref="UntilVersionAttribute"/>.
        /// </summary>
        /// <param name="lastSupported">
        /// Inclusive <see cref="LastSupportedVersion"/> for this flag to be available.
        /// MUST refer to a <b>RELEASED VERSION</b> - the version in which the feature flag is
        /// <b>to be removed</b> - i.e. this flag will be removed in the NEXT version.
        /// </param>
        public UntilVersionAttribute(string lastSupported)
        {
            // Trimmed to two parts, so "26.9.1" is stored as 26.9; a malformed string throws when
            // the attribute is constructed.
            this.LastSupportedVersion = TwoPartVersion(new Version(lastSupported));
        }

        /// <summary>
        /// <i>Required</i>. Inclusive <see cref="Version"/> for the feature flag to be available.
        /// MUST refer to a <b>RELEASED VERSION</b> - the version in which the feature flag is
        /// <b>to be removed</b> - i.e. this flag will be removed in the NEXT version.
        /// </summary>
        public Version LastSupportedVersion { get; }

        /// <summary>
        /// <i>Required</i>. Issue Key of the Jira Issue ticket for removal of the feature flag/flag requirement(s).
        /// </summary>
        /// <example>
        /// For example: "<c>ECLFE-68353</c>" or "<c>TF-2318</c>"
        /// </example>
        public required string RemovalTicket { get; init; }

        /// <summary>
        /// Hyperlink to the Jira Issue for removal for the feature flag/flag requirement(s).
        /// </summary>
        public string RemovalTicketUrl => $"https://belridor.atlassian.net/browse/{this.RemovalTicket}";

        /// <summary>
        /// Both the description and ToString carry the removal ticket link.
        /// </summary>
        public override string Description => $"Until {this.LastSupportedVersion} ({this.RemovalTicketUrl})";

        /// <summary>
        /// The comparison is by version parts, not text: with last supported 26.9, designer 26.9 is
        /// valid, while 26.10 is not, because minor 10 is greater than 9.
        /// </summary>
        protected override bool IsValid => LifetimeBaseAttribute.CurrentDesignerVersion <= this.LastSupportedVersion;
    }

    /// <summary>
    /// <i>For feature flags that started AND ENDED prior to 2025.</i>
    /// <br/>
    /// Indicates the flag should have been cleaned up, but wasn't.
    /// Marked to be <b>reviewed</b> during <b>Rocinante's 2026-PI2 flag cleanup</b>.
    /// </summary>
    public sealed class Pre2025LegacyCleanupNeededAttribute : UntilVersionAttribute
    {
        /// <summary>
        /// Marked because the constructor sets RemovalTicket itself; AddedIn is then no longer
        /// demanded and may stay null, in which case ToString leaves out "Added in".
        /// </summary>
        [SetsRequiredMembers]
        public Pre2025LegacyCleanupNeededAttribute()
            : base("26.9")
        {
            // Every flag with this attribute shares the same ticket, the same reason and the 26.9
            // limit from the base constructor, so all of them turn invalid together once the
            // designer version goes past 26.9.
            this.RemovalTicket = "SYSENG-126340";
            this.Reason = "Will be reviewed in Rocinante's 2026-PI2 flag cleanup";
        }
    }
}
