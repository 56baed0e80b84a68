/*
 * Sorts the endpoints of a connectivity-test session into four fixed categories, plus a catch-all,
 * by testing each host against regexes in order, then turns each bucket into a display group with
 * a status, note, count line, steps and endpoint rows. BuildGroups and BuildBanner both work out a
 * RunProgress from the session state and the caller's isTracked flag, so they need the same result
 * and flag for the banner to agree with the rows. BuildBanner also reads the statuses of the
 * groups that BuildGroups returned. ScreenErrors and SupportErrors filter the same ErrorDetails in
 * different ways, treating error code 0 as discovery-incomplete. NetworkDiagnosticsFixtures builds
 * named sample sessions that walk through these paths.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

// Maps an EndpointConnectivityTestSessionResult into rows the customer can
// actually read. Categorization is a plain string match on the endpoint host.
public static class NetworkDiagnosticsCustomerView
{
    internal const int DiscoveryIncompleteErrorCode = 0;

    public static List<NetworkDiagnosticsCustomerGroup> BuildGroups(
        EndpointConnectivityTestSessionResult result,
        bool isTracked)
    {
        // A null Endpoints list is treated as empty, so every known category still gets a group
        // and ends up "notchecked".
        var endpoints = result.Endpoints ?? new List<EndpointConnectivityResult>();

        // Grouping is by category IDENTITY, not by the localized Label, so the
        // customer-visible group count is fixed regardless of the active locale.
        var known = Categories
            .Select(category => (Category: category, Results: endpoints
                .Where(endpoint => ReferenceEquals(CategoryFor(endpoint.Endpoint), category))
                .ToList()))
            .ToList();
        // Matching uses ReferenceEquals against the single static Fallback instance, so an
        // endpoint counts here only when none of the four category regexes matched it.
        var other = endpoints
            .Where(endpoint => ReferenceEquals(CategoryFor(endpoint.Endpoint), Fallback))
            .ToList();
        // The four known categories always produce a row, even with no endpoints, while the
        // catch-all row is added last and only when something actually landed in it.
        if (other.Count > 0)
        {
            known.Add((Fallback, other));
        }

        RunProgress progress = ProgressOf(result, isTracked);
        var groups = known
            .Select(row => ToGroup(row.Category, row.Results, progress))
            .ToList();
        // While the run is live the rows keep their fixed category order, so they don't jump
        // around as results arrive.
        if (progress == RunProgress.Running)
        {
            return groups;
        }

        // OrderBy is stable, so rows with the same status keep category order. In a completed run
        // where Sonos and backup fail and sign-in and remote access pass, the order is Sonos,
        // backup, sign-in, remote access, and "notchecked" rows go last.
        var ordered = groups.OrderBy(group => group.StatusKind switch
        {
            "fail" => 0,
            "ok" => 1,
            _ => 2
        }).ToList();
        return ordered;
    }

    // Screen-level error messages. Does not include the discovery-incomplete
    // error (ErrorCode 0), which is not a screen failure.
    public static IReadOnlyList<string> ScreenErrors(EndpointConnectivityTestSessionResult result)
    {
        // A null ErrorDetails gives an empty list. Errors with a blank message are dropped here as
        // well, because there is no text to show.
        return (result.ErrorDetails ?? new List<EndpointConnectivityTestSessionError>())
            .Where(IsScreenError)
            .Select(error => error.Message)
            .ToList();
    }

    // Errors for the copy-for-support report. Unlike ScreenErrors, this keeps
    // the discovery-incomplete error.
    public static IReadOnlyList<string> SupportErrors(EndpointConnectivityTestSessionResult result)
    {
        // OfType<string> removes the nulls that SupportText returns for entries with nothing to
        // report.
        return (result.ErrorDetails ?? new List<EndpointConnectivityTestSessionError>())
            .Select(SupportText)
            .OfType<string>()
            .ToList();
    }

    // User-visible text for the copy-for-support report, or null to leave the
    // entry out: a message the processor supplied wins, otherwise the code
    // gets a neutral code-only line.
    private static string? SupportText(EndpointConnectivityTestSessionError error)
    {
        if (!string.IsNullOrWhiteSpace(error.Message))
        {
            return error.Message;
        }

        // Only a non-null, non-zero code gets the code-only line. An error with code 0, or with no
        // code, and a blank message is left out of the report entirely.
        if (error.ErrorCode is { } code and not 0)
        {
            return NetworkDiagnosticsStrings.Get("networkDiagnostics.session.errorCodeWithoutMessage", code);
        }

        return null;
    }

    // A discovery-incomplete error (ErrorCode 0) is not a screen failure,
    // even though it also arrives in ErrorDetails.
    private static bool IsScreenError(EndpointConnectivityTestSessionError error)
        => !IsDiscoveryIncomplete(error) && !string.IsNullOrWhiteSpace(error.Message);

    /// <summary>
    /// A null ErrorCode does not match, so a coded-less error with a message still counts as a
    /// screen error.
    /// </summary>
    private static bool IsDiscoveryIncomplete(EndpointConnectivityTestSessionError error)
        => error.ErrorCode is 0;

    // The "what do you need to do" sentence, shown above the per-category
    // rows. Distinguishes all checks passing, no results, partial results
    // and failures.
    public static NetworkDiagnosticsBanner BuildBanner(
        EndpointConnectivityTestSessionResult result,
        IReadOnlyList<NetworkDiagnosticsCustomerGroup> groups,
        bool isTracked)
    {
        // "checking" and "notchecked" rows do not count, so a session whose only endpoints are
        // still being checked has no result yet.
        bool hasAtLeastOneResult = groups.Any(group => group.StatusKind is "ok" or "fail");

        // This check comes before the state switch, so a tracked in-progress session always shows
        // the info banner, even when a group has already failed.
        if (ProgressOf(result, isTracked) == RunProgress.Running)
        {
            return NetworkDiagnosticsBanner.Build("networkDiagnostics.banner.checking", "info");
        }

        switch (result.State)
        {
            case EndpointConnectivityTestSessionState.Canceled:
                return NetworkDiagnosticsBanner.Build("networkDiagnostics.banner.stopped", "muted");
            case EndpointConnectivityTestSessionState.Failed:
                // Chooses between the two failed-session texts by whether any category produced an
                // ok or fail row. The SessionFailed fixture, with no endpoints, gets the
                // without-results text.
                return NetworkDiagnosticsBanner.Build(hasAtLeastOneResult
                    ? "networkDiagnostics.banner.failedWithSteps"
                    : "networkDiagnostics.banner.failedWithoutResults", "warn");
        }

        var failedGroups = groups.Where(group => group.StatusKind == "fail").ToList();
        bool hasScreenError = (result.ErrorDetails ?? new List<EndpointConnectivityTestSessionError>())
            .Any(IsScreenError);

        // A completed session with no endpoints leaves all four groups "notchecked" and lands
        // here, before any error or failure checks.
        if (result.State == EndpointConnectivityTestSessionState.Complete && !hasAtLeastOneResult)
        {
            return NetworkDiagnosticsBanner.Build("networkDiagnostics.banner.noResultsReported", "warn");
        }

        // A screen error with no failing category means the checks stopped without explaining
        // anything to the customer. Discovery-incomplete errors are excluded and never trigger
        // this.
        if (hasScreenError && failedGroups.Count == 0)
        {
            return NetworkDiagnosticsBanner.Build("networkDiagnostics.banner.couldNotFinish", "warn");
        }

        if (failedGroups.Count > 0)
        {
            // Names the failing categories by their customer-facing labels.
            var affected = failedGroups.Select(group => group.Label).ToList();
            // Failing labels [A, B, C] become the categoryList text with "A, B" and "C", and the
            // count text becomes manyThings with 3. A single failure uses its label alone with
            // oneThing.
            string affectedList = affected.Count == 1
                ? affected[0]
                : NetworkDiagnosticsStrings.Get(
                    "networkDiagnostics.banner.categoryList",
                    string.Join(", ", affected.Take(affected.Count - 1)),
                    affected[affected.Count - 1]);
            string affectedCount = failedGroups.Count == 1
                ? NetworkDiagnosticsStrings.Get("networkDiagnostics.banner.oneThing")
                : NetworkDiagnosticsStrings.Get("networkDiagnostics.banner.manyThings", failedGroups.Count);
            return NetworkDiagnosticsBanner.Build("networkDiagnostics.banner.problemsReaching", "warn", affectedCount, affectedList);
        }
        // A completed session reaches this point only with no failures and no screen errors. Rows
        // that were never checked turn "all passed" into "partly reachable", both shown in the ok
        // tone. An example is discovery-incomplete with no remote-access endpoint.
        if (result.State == EndpointConnectivityTestSessionState.Complete)
        {
            bool anyUnchecked = groups.Any(group => group.StatusKind == "notchecked");
            return NetworkDiagnosticsBanner.Build(anyUnchecked
                ? "networkDiagnostics.banner.partlyReachable"
                : "networkDiagnostics.banner.allChecksPassed", "ok");
        }

        // Reached by states other than Complete, Canceled and Failed when nothing failed, for
        // example an in-progress session the caller is not tracking.
        return NetworkDiagnosticsBanner.Build("networkDiagnostics.banner.problemCompleting", "warn");
    }

    // Distinguishes a run that is genuinely in progress from one that
    // finished, ended early, or reported nothing at all.
    private enum RunProgress
    {
        /// <summary>
        /// Only an InProgress session that the caller is tracking.
        /// </summary>
        Running,
        /// <summary>
        /// Complete with at least one endpoint.
        /// </summary>
        Finished,
        /// <summary>
        /// No endpoints at all (null or empty), whatever the state. This check comes before
        /// Finished, so a completed session with no endpoints lands here.
        /// </summary>
        NothingReported,
        /// <summary>
        /// Has endpoints but is not Complete, which includes an untracked InProgress session.
        /// </summary>
        EndedEarly
    }

    private static RunProgress ProgressOf(EndpointConnectivityTestSessionResult result, bool isTracked)
    {
        if (result.State == EndpointConnectivityTestSessionState.InProgress && isTracked)
        {
            return RunProgress.Running;
        }

        if (result.Endpoints is not { Count: > 0 })
        {
            return RunProgress.NothingReported;
        }

        return result.State == EndpointConnectivityTestSessionState.Complete
            ? RunProgress.Finished
            : RunProgress.EndedEarly;
    }

    // Client-facing endpoint categories; an endpoint matching none of these
    // falls into the final fallback bucket. The host match patterns are
    // matching logic, not display text; only Label, Blurb and steps are
    // localized, and the group identity is the non-localized LabelKey.
    private sealed class Category
    {
        /// <summary>
        /// LabelKey is localized only when a group is built, and group identity comes from the
        /// Category instance itself, so the bucketing never depends on the active locale.
        /// </summary>
        public string LabelKey { get; init; } = string.Empty;
        public string BlurbKey { get; init; } = string.Empty;
        public Regex Match { get; init; } = new(string.Empty);
        public IReadOnlyList<string> StepKeys { get; init; } = new List<string>();
    }

    /// <summary>
    /// The order matters: CategoryFor takes the first regex that matches, so a host that fits more
    /// than one pattern goes to the earlier category. The sign-in patterns are tried before Sonos,
    /// remote access and backup.
    /// </summary>
    private static readonly List<Category> Categories = new()
    {
        new Category
        {
            LabelKey = "networkDiagnostics.categorySignIn.label",
            BlurbKey = "networkDiagnostics.categorySignIn.blurb",
            Match = new Regex(@"device-login|(^|\.)auth\.|provisioner|(^|\.)login\.|(^|\.)account\.", RegexOptions.IgnoreCase),
            StepKeys = new List<string>
            {
                "networkDiagnostics.categorySignIn.step1",
                "networkDiagnostics.categorySignIn.step2",
                "networkDiagnostics.categorySignIn.step3",
            },
        },
        new Category
        {
            LabelKey = "networkDiagnostics.categorySonos.label",
            BlurbKey = "networkDiagnostics.categorySonos.blurbIfUsed",
            Match = new Regex(@"sonos", RegexOptions.IgnoreCase),
            StepKeys = new List<string>
            {
                "networkDiagnostics.categorySonos.step2",
                "networkDiagnostics.categorySonos.step3",
            },
        },
        new Category
        {
            LabelKey = "networkDiagnostics.categoryRemoteAccess.label",
            BlurbKey = "networkDiagnostics.categoryRemoteAccess.blurb",
            Match = new Regex(@"ats\.iot|iot\..*amazonaws|(^|\.)iot-|mqtt", RegexOptions.IgnoreCase),
            StepKeys = new List<string>
            {
                "networkDiagnostics.categoryRemoteAccess.step1",
                "networkDiagnostics.categoryRemoteAccess.step2",
                "networkDiagnostics.categoryRemoteAccess.step3",
            },
        },
        new Category
        {
            LabelKey = "networkDiagnostics.categoryBackup.label",
            BlurbKey = "networkDiagnostics.categoryBackup.blurb",
            Match = new Regex(@"(^|\.)s3\.|s3[.-]|system-design|artifacts|system-logs", RegexOptions.IgnoreCase),
            StepKeys = new List<string>
            {
                "networkDiagnostics.categoryBackup.step1",
                "networkDiagnostics.categoryBackup.step2",
                "networkDiagnostics.categoryBackup.step3",
            },
        },
    };

    private static readonly Category Fallback = new()
    {
        LabelKey = "networkDiagnostics.categoryOther.label",
        BlurbKey = "networkDiagnostics.categoryOther.blurb",
        Match = new Regex(@".*", RegexOptions.IgnoreCase),
        StepKeys = new List<string>
        {
            "networkDiagnostics.categoryOther.step1",
            "networkDiagnostics.categoryOther.step2",
        },
    };

    /// <summary>
    /// A null endpoint is tested as an empty string, which matches none of the four patterns and so
    /// goes to Fallback.
    /// </summary>
    private static Category CategoryFor(string endpoint)
        => Categories.FirstOrDefault(category => category.Match.IsMatch(endpoint ?? string.Empty))
        ?? Fallback;

    private static NetworkDiagnosticsCustomerGroup ToGroup(
        Category category,
        List<EndpointConnectivityResult> results,
        RunProgress progress)
    {
        // The number of failures drives both the status and the count line.
        int failed = results.Count(result => !result.Passed);
        string status = StatusFor(results.Count, failed, progress);
        // Only "ok" and "notchecked" rows carry a note. For "notchecked" the note depends on why
        // the row is empty, and an empty key yields an empty note with no string lookup.
        string noteKey = status switch
        {
            "ok" => "networkDiagnostics.group.workingNote",
            "notchecked" => NotCheckedNoteFor(progress),
            _ => string.Empty
        };
        string note = noteKey.Length == 0 ? string.Empty : NetworkDiagnosticsStrings.Get(noteKey);
        // The count line appears only for a failing group with more than one endpoint. Two
        // failures out of three endpoints become failedCountLine with 2 and 3, while a single
        // failing endpoint needs no count.
        string countLine = status == "fail" && results.Count > 1
            ? NetworkDiagnosticsStrings.Get("networkDiagnostics.group.failedCountLine", failed, results.Count)
            : string.Empty;
        string statusKey = status switch
        {
            "ok" => "networkDiagnostics.group.connected",
            "fail" => "networkDiagnostics.group.cannotConnect",
            "checking" => "networkDiagnostics.group.checking",
            _ => "networkDiagnostics.group.notChecked"
        };
        string statusText = NetworkDiagnosticsStrings.Get(statusKey);
        // Steps are always localized, but ShowSteps exposes them only for failing groups.
        return new NetworkDiagnosticsCustomerGroup
        {
            LabelKey = category.LabelKey,
            Label = NetworkDiagnosticsStrings.Get(category.LabelKey),
            Blurb = NetworkDiagnosticsStrings.Get(category.BlurbKey),
            StatusText = statusText,
            StatusKind = status,
            ShowSteps = status == "fail",
            Note = note,
            CountLine = countLine,
            Steps = category.StepKeys.Select(stepKey => NetworkDiagnosticsStrings.Get(stepKey)).ToList(),
            Endpoints = results.Select(result => new NetworkDiagnosticsResultItem
            {
                Endpoint = result.Endpoint,
                ResolvedIPAddress = result.ResolvedIPAddress,
                Passed = result.Passed
            }).ToList()
        };
    }

    /// <summary>
    /// A failure wins even while the run is live, so a group can show "fail" during checking. With
    /// no failure, a live run shows "checking" even for groups with passing results. Otherwise a
    /// group with endpoints is "ok" and one without is "notchecked".
    /// </summary>
    private static string StatusFor(int resultCount, int failedCount, RunProgress progress)
    {
        if (failedCount > 0)
        {
            return "fail";
        }

        if (progress == RunProgress.Running)
        {
            return "checking";
        }

        return resultCount > 0 ? "ok" : "notchecked";
    }

    /// <summary>
    /// Running has no note because StatusFor never returns "notchecked" for a live run.
    /// </summary>
    private static string NotCheckedNoteFor(RunProgress progress)
        => progress switch
        {
            RunProgress.Finished => "networkDiagnostics.group.notCheckedNote",
            RunProgress.EndedEarly => "networkDiagnostics.group.endedEarlyNote",
            RunProgress.NothingReported => "networkDiagnostics.group.nothingReportedNote",
            _ => string.Empty
        };
}

// Preview stub results for the outcomes the per-category display handles,
// since no single real run produces all of them.
public static class NetworkDiagnosticsFixtures
{
    /// <summary>
    /// Each constant is both the display name in the preview list and the key that Get switches on.
    /// </summary>
    public const string MixedPassFail = "Mixed pass/fail";
    public const string AllFail = "All fail";
    public const string SessionFailed = "Session failed";
    public const string NoResponse = "Couldn't reach processor";
    public const string DiscoveryIncompleteAllPass = "Not all discovered, all pass";
    public const string DiscoveryIncompleteSomeFail = "Not all discovered, some fail";
    public const string InProgressLateFailure = "In progress, late group failed";

    private const string DiscoveryIncompleteMessage = "Not all endpoints have been discovered by the processor.";
    /// <summary>
    /// A non-zero code keeps the error counted as a screen error, unlike code 0.
    /// </summary>
    private const int InternalErrorCode = 2;
    // A non-discovery failure, distinct from discovery-incomplete.
    private const string SessionFailedMessage = "The processor could not complete the connectivity test.";

    /// <summary>
    /// Each host is chosen so CategoryFor places it in a different known category. The Sonos host
    /// contains "iot." but matches the Sonos pattern, which is tried before the remote-access
    /// pattern.
    /// </summary>
    private const string SignInEndpoint = "device-login.vendor.example:443";
    private const string SonosEndpoint = "sonos.integrations.iot.vendor.example:443";
    private const string RemoteAccessEndpoint = "ats.iot.us-east-1.amazonaws.com:443";
    private const string BackupEndpoint = "s3.amazonaws.com:443";

    /// <summary>
    /// An unknown name falls through to the same result as MixedPassFail.
    /// </summary>
    public static EndpointConnectivityTestSessionResult Get(string name) => name switch
    {
        MixedPassFail => Complete((SignInEndpoint, true), (SonosEndpoint, false), (RemoteAccessEndpoint, true), (BackupEndpoint, false)),
        AllFail => Complete((SignInEndpoint, false), (SonosEndpoint, false), (RemoteAccessEndpoint, false), (BackupEndpoint, false)),
        SessionFailed => new EndpointConnectivityTestSessionResult
        {
            // A screen-level failure (e.g. internal processor error).
            Outcome = EndpointConnectivityRequestOutcome.Ok,
            State = EndpointConnectivityTestSessionState.Failed,
            ErrorDetails = new[]
            {
                new EndpointConnectivityTestSessionError
                {
                    // Because this error has a message and a non-zero code, it appears in both
                    // ScreenErrors and SupportErrors.
                    ErrorCode = InternalErrorCode,
                    Message = SessionFailedMessage
                }
            }
        },
        NoResponse => new EndpointConnectivityTestSessionResult
        {
            Outcome = EndpointConnectivityRequestOutcome.NoResponse
        },
        DiscoveryIncompleteAllPass => WithDiscoveryIncomplete(Complete((SignInEndpoint, true), (SonosEndpoint, true), (BackupEndpoint, true))),
        DiscoveryIncompleteSomeFail => WithDiscoveryIncomplete(Complete((SignInEndpoint, true), (SonosEndpoint, true), (BackupEndpoint, false))),
        InProgressLateFailure => InProgress((SignInEndpoint, true), (BackupEndpoint, false)),
        _ => Complete((SignInEndpoint, true), (SonosEndpoint, false), (RemoteAccessEndpoint, true), (BackupEndpoint, false))
    };

    private static EndpointConnectivityTestSessionResult Complete(params (string Endpoint, bool Passed)[] endpoints)
        => WithState(EndpointConnectivityTestSessionState.Complete, endpoints);

    private static EndpointConnectivityTestSessionResult InProgress(params (string Endpoint, bool Passed)[] endpoints)
        => WithState(EndpointConnectivityTestSessionState.InProgress, endpoints);

    /// <summary>
    /// Keeps the outcome, state and endpoints of the given result and replaces ErrorDetails with a
    /// single discovery-incomplete error carrying code 0.
    /// </summary>
    private static EndpointConnectivityTestSessionResult WithDiscoveryIncomplete(EndpointConnectivityTestSessionResult result)
        => new()
        {
            Outcome = result.Outcome,
            State = result.State,
            Endpoints = result.Endpoints,
            ErrorDetails = new[]
            {
                new EndpointConnectivityTestSessionError
                {
                    ErrorCode = 0,
                    Message = DiscoveryIncompleteMessage
                }
            }
        };

    /// <summary>
    /// Passing endpoints get a fixed sample resolved address, and failing ones get an empty string.
    /// </summary>
    private static EndpointConnectivityTestSessionResult WithState(
        EndpointConnectivityTestSessionState state,
        params (string Endpoint, bool Passed)[] endpoints)
        => new()
        {
            Outcome = EndpointConnectivityRequestOutcome.Ok,
            State = state,
            Endpoints = endpoints.Select(endpoint => new EndpointConnectivityResult
            {
                Endpoint = endpoint.Endpoint,
                Passed = endpoint.Passed,
                ResolvedIPAddress = endpoint.Passed ? "203.0.113.10" : string.Empty
            }).ToList()
        };

    /// <summary>
    /// Lists every fixture in the order a preview picker would show them. Each entry is a valid key
    /// for Get.
    /// </summary>
    public static IReadOnlyList<string> Names { get; } = new[]
    {
        MixedPassFail, AllFail, SessionFailed, NoResponse,
        DiscoveryIncompleteAllPass, DiscoveryIncompleteSomeFail, InProgressLateFailure
    };
}
