/*
 * Runs a processor's endpoint-connectivity test over an ILeapRequestSender. It starts a session
 * and keeps its href, then reads status snapshots until one is terminal, the caller cancels, the
 * poll cap is reached or too many reads fail in a row. Every send goes through SendGuarded, which
 * turns a thrown send or an abandoned wait into a null response. Static mapping helpers then turn
 * the raw response into result objects with an outcome, a lifecycle state and per-endpoint
 * pass/fail rows. The client keeps only the sender, so calls share no state; the one required
 * order is that a session is started before its href is polled.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Belridor.Services.Core.LAPFramework
{
    /// <summary>
    /// Client for the endpoint-connectivity test session: starts a session, reads its status and
    /// polls it over the <see cref="ILeapRequestSender"/> transport.
    ///
    /// Every cancellable send runs on a Task while the caller waits with the request's cancellation token passed
    /// to <see cref="Task.Wait(CancellationToken)"/>, so a cancellation observed while a request is in
    /// flight still resolves promptly (leaving the send to finish on its own under its transport
    /// timeout) instead of blocking until that transport timeout elapses.
    /// </summary>
    [BelridorLogging]
    public class EndpointConnectivityTestSessionClient
    {
        /// <summary>
        /// Per-request response timeout used by the start / status reads.
        /// </summary>
        public static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Default time between polls while a test is in progress.
        /// </summary>
        public static readonly TimeSpan DefaultPollInterval = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Default total tracking budget used to derive the default poll cap (5 minutes).
        /// </summary>
        public static readonly TimeSpan DefaultTrackingBudget = TimeSpan.FromMinutes(5);

        /// <summary>
        /// The maximum number of status reads a single tracking loop performs by default: the
        /// tracking budget divided by the poll interval (5 min / 2 s = 150).
        /// </summary>
        public static readonly int DefaultMaxPolls = (int)(DefaultTrackingBudget.Ticks / DefaultPollInterval.Ticks);

        /// <summary>
        /// Transport for every request; the constructor rejects null, so it is always set once an
        /// instance exists.
        /// </summary>
        private readonly ILeapRequestSender sender;

        public EndpointConnectivityTestSessionClient(ILeapRequestSender sender)
        {
            this.sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        /// <summary>
        /// Resolved through the static BelridorLogging accessor on each use, so the static mapping
        /// helpers can log as well as instance methods.
        /// </summary>
        private static ILogger<EndpointConnectivityTestSessionClient> Log => BelridorLogging<EndpointConnectivityTestSessionClient>.Log;

        #region Start

        /// <summary>
        /// POSTs a new <c>EndpointConnectivityTestSession</c> and returns the created session's href.
        /// The immediate response carries no per-endpoint results; the caller polls the
        /// returned session with <see cref="PollUntilComplete"/>.
        /// </summary>
        public StartEndpointConnectivityTestSessionResult StartSession()
        {
            // CancellationToken.None makes SendGuarded call the sender inline, so a create cannot
            // be abandoned early; its wait is bounded only by the 10000 ms timeout handed to the
            // sender here.
            var response = SendGuarded(
                () => sender.SendRequestAndGetBackResponse<EndpointConnectivityTestSessionCreateResponse>(
                    new CreateEndpointConnectivityTestSessionRequest(),
                    (int)RequestTimeout.TotalMilliseconds),
                CancellationToken.None,
                "Create");

            // SendGuarded returns null both when the sender returned nothing and when it threw, so
            // both cases surface as NoResponse.
            if (response == null)
            {
                Log.LogWarning("EndpointConnectivityTestSession | Create got no response (timeout/unreachable)");
                return new StartEndpointConnectivityTestSessionResult { Outcome = EndpointConnectivityRequestOutcome.NoResponse };
            }

            var statusCode = response.Header?.StatusCode;
            // A missing or blank status code is not treated as failure: only a non-blank code that
            // fails the 2xx test is classified, so a response without a header still goes on to
            // the session check.
            if (!string.IsNullOrWhiteSpace(statusCode) && !IsSuccess(statusCode))
            {
                // Uses the default classifier, so a 400 here stays BadRequest, unlike status
                // reads, where it becomes NotFound.
                var outcome = ClassifyErrorCode(statusCode);
                Log.LogWarning("EndpointConnectivityTestSession | Create failed: statusCode={StatusCode} outcome={Outcome}", statusCode, outcome);
                return new StartEndpointConnectivityTestSessionResult { Outcome = outcome };
            }

            // Accepts the session under either body property name, preferring
            // EndpointConnectivityTestSessionID when both are present.
            var session = response.Body?.EndpointConnectivityTestSessionID
                          ?? response.Body?.EndpointConnectivityTestSession;
            // A success (or absent) status without an href is Unexpected rather than Ok, so every
            // Ok result returned here carries a session href.
            if (session?.href == null)
            {
                Log.LogWarning("EndpointConnectivityTestSession | Create returned {StatusCode} with no session in the body", statusCode);
                return new StartEndpointConnectivityTestSessionResult { Outcome = EndpointConnectivityRequestOutcome.Unexpected };
            }

            Log.LogInformation("EndpointConnectivityTestSession | Created session {Href}", session.href);
            return new StartEndpointConnectivityTestSessionResult
            {
                Outcome = EndpointConnectivityRequestOutcome.Ok,
                Session = session
            };
        }

        #endregion

        #region Status read / poll

        /// <summary>
        /// Reads one status snapshot of the <c>EndpointConnectivityTestSession</c>. An in-progress
        /// snapshot has State <see cref="EndpointConnectivityTestSessionState.InProgress"/>; a terminal
        /// (<c>Complete</c>/<c>Canceled</c>/<c>Failed</c>) snapshot carries the per-endpoint outcomes.
        /// A 400 response is treated as <see cref="EndpointConnectivityRequestOutcome.NotFound"/> here.
        /// </summary>
        /// <param name="sessionHref">Session href returned by <see cref="StartSession"/>.</param>
        /// <param name="cancellationToken">
        /// Cancellation token: observed while waiting for the response, so a
        /// cancellation unblocks the caller promptly even with a read in flight.
        /// </param>
        public EndpointConnectivityTestSessionResult ReadStatus(string sessionHref, CancellationToken cancellationToken = default)
        {
            // The caller's token reaches SendGuarded; if it fires mid-read the response is null
            // and maps to NoResponse, exactly like a timeout.
            var response = SendGuarded(
                () => sender.SendRequestAndGetBackResponse<EndpointConnectivityTestSessionStatusResponse>(
                    new ReadEndpointConnectivityTestSessionStatusRequest(sessionHref),
                    (int)RequestTimeout.TotalMilliseconds),
                cancellationToken,
                "Status read");

            // Error headers, empty bodies and null responses all give a non-Ok outcome; each is
            // logged with the raw status code, which is null when nothing came back.
            var result = MapStatus(response);
            if (!result.Succeeded)
            {
                Log.LogWarning("EndpointConnectivityTestSession | Read {Href} not OK: outcome={Outcome} statusCode={StatusCode}",
                    sessionHref, result.Outcome, response?.Header?.StatusCode);
            }

            return result;
        }

        /// <summary>
        /// Tracks a session by reading its status every <paramref name="pollInterval"/> until the test
        /// reaches a terminal state, cancellation is requested, the poll cap is exhausted, or the read
        /// fails too many times in a row. A failed read is retried and does not by itself
        /// end the tracking; only a run of <paramref name="maxConsecutiveReadFailures"/> such failures
        /// does. Returns the last status read.
        /// </summary>
        /// <param name="sessionHref">Session href returned by <see cref="StartSession"/>.</param>
        /// <param name="cancellationToken">
        /// Cancellation token: observed before each poll and while waiting for the next one, so a
        /// cancellation unblocks the caller promptly instead of waiting out an in-flight poll.
        /// </param>
        /// <param name="pollInterval">Time between polls (a zero or negative interval polls back to back).</param>
        /// <param name="onUpdate">
        /// Invoked with every status read (including the in-progress ones), e.g. to relay
        /// progress. Never invoked once cancellation was requested.
        /// </param>
        /// <param name="maxConsecutiveReadFailures">
        /// How many failed reads in a row are tolerated before the loop gives up and
        /// returns the last failure. A successful read restarts the count. Defaults to 2.
        /// </param>
        /// <param name="maxPolls">
        /// Total status reads the loop will perform (the first read plus follow-ups);
        /// null uses <see cref="DefaultMaxPolls"/>.
        /// </param>
        public EndpointConnectivityTestSessionResult PollUntilComplete(
            string sessionHref,
            CancellationToken cancellationToken,
            TimeSpan pollInterval,
            Action<EndpointConnectivityTestSessionResult> onUpdate = null,
            int maxConsecutiveReadFailures = 2,
            int? maxPolls = null)
        {
            // maxPolls is used as given, so a cap of 1 or less still performs the first read below
            // but never enters the loop.
            var cap = maxPolls ?? DefaultMaxPolls;
            // The first read happens before any wait, so a session that is already terminal costs
            // a single request.
            var result = ReadStatus(sessionHref, cancellationToken);
            // Skipping onUpdate after a cancellation that landed before or during the first read
            // keeps the rule that no update follows a stop.
            if (!cancellationToken.IsCancellationRequested)
            {
                onUpdate?.Invoke(result);
            }

            // Seeds the failure run from the first read: with the default limit of 2, a failed
            // first read followed by one more failed read ends tracking.
            var consecutiveFailures = result.Succeeded ? 0 : 1;
            var pollCount = 1; // the read above counts against the cap
            // With the defaults (2 s interval, cap 150) a test that stays InProgress is read 150
            // times over about 300 s of waits plus request time. An Ok snapshot whose state is
            // Unknown keeps looping just like InProgress, because only Complete, Canceled and
            // Failed are terminal.
            while (!result.IsTerminal && !cancellationToken.IsCancellationRequested
                   && consecutiveFailures < maxConsecutiveReadFailures && pollCount < cap)
            {
                // A zero or negative interval skips the wait entirely, so reads run back to back
                // and are bounded only by the cap and the failure limit.
                if (pollInterval > TimeSpan.Zero)
                {
                    // Wait on the token's wait handle so cancellation interrupts the wait outright.
                    if (cancellationToken.WaitHandle.WaitOne(pollInterval))
                    {
                        // WaitOne returns true only when the token was signalled, so this exit
                        // returns the previous read without starting another.
                        break;
                    }
                }

                result = ReadStatus(sessionHref, cancellationToken);
                pollCount++;
                // A read that finished after cancellation still counts against the cap and is
                // returned, but it is neither reported through onUpdate nor counted as a failure.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                onUpdate?.Invoke(result);
                // Any Ok read resets the run, so failures must be consecutive: fail, ok, fail
                // leaves the count at 1.
                consecutiveFailures = result.Succeeded ? 0 : consecutiveFailures + 1;
            }

            // A cancelled run returns without either give-up warning, whatever other condition
            // also ended the loop.
            if (cancellationToken.IsCancellationRequested)
            {
                return result;
            }

            // The cap is checked first, so when the last read hits both the cap and the failure
            // limit only the cap warning is written; a terminal result logs nothing here.
            if (!result.IsTerminal && pollCount >= cap)
            {
                Log.LogWarning("EndpointConnectivityTestSession | Gave up polling {Href} after {PollCount} reads without a terminal state (last state {State})",
                    sessionHref, pollCount, result.State);
            }
            else if (!result.IsTerminal && consecutiveFailures >= maxConsecutiveReadFailures)
            {
                Log.LogWarning("EndpointConnectivityTestSession | Gave up polling {Href} after {Failures} consecutive failed reads (last outcome {Outcome})",
                    sessionHref, consecutiveFailures, result.Outcome);
            }

            return result;
        }

        #endregion

        #region Mapping (internal for testing)

        /// <summary>
        /// Maps a status response DTO to <see cref="EndpointConnectivityTestSessionResult"/>. A
        /// <c>null</c> response (timeout) → NoResponse; a non-2xx header status → the classified
        /// outcome, with 400 read as NotFound (unknown session); a success header with no status
        /// in the body → NotFound.
        /// </summary>
        internal static EndpointConnectivityTestSessionResult MapStatus(EndpointConnectivityTestSessionStatusResponse response)
        {
            // Null covers timeouts, thrown sends and abandoned waits, since SendGuarded folds all
            // of them into null.
            if (response == null)
            {
                return new EndpointConnectivityTestSessionResult { Outcome = EndpointConnectivityRequestOutcome.NoResponse };
            }

            var statusCode = response.Header?.StatusCode;
            // As in StartSession, a blank header code is not an error and falls through to body
            // parsing.
            if (!string.IsNullOrWhiteSpace(statusCode) && !IsSuccess(statusCode))
            {
                var outcome = ClassifyErrorCode(statusCode, badRequestMeansNotFound: true);
                // The warning fires only when a 400 was remapped, not for a genuine 404, so the
                // logs keep the two cases apart.
                if (outcome == EndpointConnectivityRequestOutcome.NotFound && statusCode.TrimStart().StartsWith("400", StringComparison.Ordinal))
                {
                    Log.LogWarning("EndpointConnectivityTestSession | Status read returned {StatusCode}; interpreting as NotFound (unknown session id) per unverified firmware assumption", statusCode);
                }
                return new EndpointConnectivityTestSessionResult { Outcome = outcome };
            }

            // Either body property name is accepted, with EndpointConnectivityTestSessionStatus
            // taking precedence.
            var sessionStatus = response.Body?.EndpointConnectivityTestSessionStatus
                               ?? response.Body?.EndpointConnectivityTestSessionIDStatus;
            // A success header without a status object is read as an unknown session (NotFound)
            // rather than Unexpected.
            if (sessionStatus == null)
            {
                return new EndpointConnectivityTestSessionResult { Outcome = EndpointConnectivityRequestOutcome.NotFound };
            }

            // Null lists become empty and null rows are dropped, so Endpoints and ErrorDetails are
            // never null and never hold null entries.
            var endpoints = (sessionStatus.Results ?? new List<EndpointConnectivityTestResultDto>())
                .Where(dto => dto != null)
                .Select(MapResult)
                .ToList();

            // A null message becomes empty, while a null ErrorCode passes through unchanged.
            var errorDetails = (sessionStatus.Errors ?? new List<EndpointConnectivityTestErrorDto>())
                .Where(error => error != null)
                .Select(error => new EndpointConnectivityTestSessionError { ErrorCode = error.ErrorCode, Message = error.Message ?? string.Empty })
                .ToList();

            // Outcome is Ok whenever a status object was present, even if its Status text parses
            // to Unknown, so callers must check State or IsTerminal separately.
            return new EndpointConnectivityTestSessionResult
            {
                Outcome = EndpointConnectivityRequestOutcome.Ok,
                State = ParseState(sessionStatus.Status),
                Endpoints = endpoints,
                ErrorDetails = errorDetails
            };
        }

        /// <summary>
        /// Pure error-code classifier for LEAP status header codes: 404 → NotFound, 405 → Unsupported,
        /// 403 → Forbidden, 400 → BadRequest (NotFound, when <paramref name="badRequestMeansNotFound"/>),
        /// 5xx → ServerError, other non-2xx → Unexpected. Leading whitespace in the code (e.g.
        /// <c>" 400 BAD REQUEST"</c>) is tolerated.
        /// </summary>
        internal static EndpointConnectivityRequestOutcome ClassifyErrorCode(string statusCode, bool badRequestMeansNotFound = false)
        {
            // statusCode must not be null; both callers reach this only with a non-blank code.
            // Matching is by prefix on the left-trimmed text, so "404" and "404 NOT FOUND" both
            // give NotFound.
            var trimmed = statusCode.TrimStart();
            if (trimmed.StartsWith("404", StringComparison.Ordinal))
            {
                return EndpointConnectivityRequestOutcome.NotFound;
            }

            if (trimmed.StartsWith("405", StringComparison.Ordinal))
            {
                return EndpointConnectivityRequestOutcome.Unsupported;
            }

            if (trimmed.StartsWith("403", StringComparison.Ordinal))
            {
                return EndpointConnectivityRequestOutcome.Forbidden;
            }

            if (trimmed.StartsWith("400", StringComparison.Ordinal))
            {
                return badRequestMeansNotFound
                    ? EndpointConnectivityRequestOutcome.NotFound
                    : EndpointConnectivityRequestOutcome.BadRequest;
            }

            // Checked after the specific 4xx prefixes: any code starting with '5', such as "503",
            // is ServerError. Other 4xx codes like "409", and non-numeric text, fall through to
            // Unexpected.
            if (trimmed.StartsWith("5", StringComparison.Ordinal))
            {
                return EndpointConnectivityRequestOutcome.ServerError;
            }

            return EndpointConnectivityRequestOutcome.Unexpected;
        }

        /// <summary>
        /// Maps one processor DTO row to an <see cref="EndpointConnectivityResult"/>: <c>Status:
        /// Pass</c> → passed, with <c>ResolvedIPAddress</c> from the endpoint's IPv4, else IPv6
        /// (empty when the processor omitted it); any other status → not passed. The endpoint is
        /// its url, else its IPv4, else its IPv6.
        /// </summary>
        internal static EndpointConnectivityResult MapResult(EndpointConnectivityTestResultDto dto)
        {
            // Only the text "Pass", ignoring case, counts; a null status, "Fail" or "Pass" with
            // surrounding spaces is not a pass.
            var passed = string.Equals(dto.Status, "Pass", StringComparison.OrdinalIgnoreCase);
            // With Url null, IPv4 set to A and IPv6 set, a "PASS" row gives Endpoint A and
            // ResolvedIPAddress A; the same row with "Fail" keeps Endpoint A and leaves
            // ResolvedIPAddress empty.
            return new EndpointConnectivityResult
            {
                Endpoint = dto.Endpoint?.Url ?? dto.Endpoint?.IPv4 ?? dto.Endpoint?.IPv6 ?? string.Empty,
                Passed = passed,
                ResolvedIPAddress = passed
                    ? (dto.Endpoint?.IPv4 ?? dto.Endpoint?.IPv6 ?? string.Empty)
                    : string.Empty
            };
        }

        /// <summary>
        /// Maps the processor's <c>EndpointConnectivityTestSessionStatus</c> value (case-insensitive)
        /// to <see cref="EndpointConnectivityTestSessionState"/>. Any other value → Unknown.
        /// </summary>
        internal static EndpointConnectivityTestSessionState ParseState(string status)
        {
            // Null becomes empty, and whitespace and case are ignored, so " Complete " maps to
            // Complete. Both spellings of cancelled map to Canceled, and an empty or unrecognised
            // value maps to Unknown, which is not terminal.
            switch ((status ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "inprogress":
                    return EndpointConnectivityTestSessionState.InProgress;
                case "complete":
                    return EndpointConnectivityTestSessionState.Complete;
                case "canceled":
                case "cancelled":
                    return EndpointConnectivityTestSessionState.Canceled;
                case "failed":
                    return EndpointConnectivityTestSessionState.Failed;
                default:
                    return EndpointConnectivityTestSessionState.Unknown;
            }
        }

        #endregion

        #region Shared helpers and reads

        /// <summary>
        /// Null is treated as empty and so is never a success.
        /// </summary>
        private static bool IsSuccess(string statusCode)
        {
            // 2xx predicate: a code of at least 3 chars starting with '2' followed by two digits;
            // "20", "2x" and the like are not success codes.
            var trimmed = (statusCode ?? string.Empty).TrimStart();
            return trimmed.Length >= 3 && trimmed[0] == '2' && char.IsDigit(trimmed[1]) && char.IsDigit(trimmed[2]);
        }

        /// <summary>
        /// Runs a send on a worker task and waits for it while honouring cancellation:
        /// <see cref="Task.Wait(CancellationToken)"/> throws <see cref="OperationCanceledException"/>
        /// as soon as the token fires, so a cancellation observed while a request is in flight
        /// unblocks the caller promptly (the underlying send finishes on its own under its transport
        /// timeout, and its result is simply discarded). An exception thrown by the send itself is
        /// logged and treated as "no response".
        /// </summary>
        private TResponse SendGuarded<TResponse>(
            Func<TResponse> send,
            CancellationToken cancellationToken,
            string operation) where TResponse : LeapCommandResponse
        {
            try
            {
                // A token that can never be cancelled, such as the CancellationToken.None used by
                // StartSession, runs the send inline without creating a task.
                if (!cancellationToken.CanBeCanceled)
                {
                    return send();
                }

                // If send throws, Wait rethrows its exception wrapped in an AggregateException;
                // that lands in the outer catch, and the send is reported as a null response.
                var pending = Task.Run(send);
                try
                {
                    pending.Wait(cancellationToken);
                    return pending.Result;
                }
                catch (OperationCanceledException)
                {
                    // If the send finished right as the cancellation landed, still hand its result over.
                    if (pending.Status == TaskStatus.RanToCompletion)
                    {
                        return pending.Result;
                    }

                    // Mark the task's eventual fault (if any) as observed so it can't surface as an
                    // unobserved task exception; its result is discarded either way.
                    pending.ContinueWith(task => task.Exception, TaskContinuationOptions.OnlyOnFaulted);
                    // Callers map this null like a timeout, so a read abandoned on cancellation
                    // reports NoResponse.
                    Log.LogInformation("EndpointConnectivityTestSession | {Operation} wait abandoned (stop requested)", operation);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Catches the AggregateException from a faulted task as well as an exception
                // thrown by an inline send.
                Log.LogWarning(ex, "EndpointConnectivityTestSession | {Operation} threw; treating as no response", operation);
                return null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Status of the endpoint-connectivity test session.
    /// </summary>
    public class EndpointConnectivityTestSessionResult
    {
        /// <summary>
        /// Where the client stands with the session after the call: NoResponse on timeout;
        /// the classified error outcome on a non-2xx response; Ok once the status body was read.
        /// </summary>
        public EndpointConnectivityRequestOutcome Outcome { get; init; }

        /// <summary>
        /// Session lifecycle state when it could be determined; the default value on a
        /// failure outcome.
        /// </summary>
        public EndpointConnectivityTestSessionState State { get; init; }

        /// <summary>One entry per reported endpoint — empty when no results are available yet.</summary>
        public IReadOnlyList<EndpointConnectivityResult> Endpoints { get; init; } = Array.Empty<EndpointConnectivityResult>();

        /// <summary>
        /// Session-specific error details reported by the processor. Empty when there are no errors.
        /// </summary>
        public IReadOnlyList<EndpointConnectivityTestSessionError> ErrorDetails { get; init; } = Array.Empty<EndpointConnectivityTestSessionError>();

        /// <summary>
        /// Only an Ok outcome counts; a succeeded read can still be InProgress or Unknown.
        /// </summary>
        public bool Succeeded => Outcome == EndpointConnectivityRequestOutcome.Ok;

        /// <summary>True once the session reached a state it will not leave on its own (<see cref="EndpointConnectivityTestSessionState.Complete"/>,
        /// <see cref="EndpointConnectivityTestSessionState.Canceled"/> or <see cref="EndpointConnectivityTestSessionState.Failed"/>).</summary>
        public bool IsTerminal => State == EndpointConnectivityTestSessionState.Complete
                                  || State == EndpointConnectivityTestSessionState.Canceled
                                  || State == EndpointConnectivityTestSessionState.Failed;
    }

    /// <summary>Result of POSTing a new endpoint-connectivity test session.</summary>
    public class StartEndpointConnectivityTestSessionResult
    {
        /// <summary>
        /// Where the client stands with the request after the call: NoResponse on timeout;
        /// Unsupported / NotFound / Forbidden / BadRequest / ServerError / Unexpected on a non-2xx
        /// response or a body without a session; Ok once a session href came back.
        /// </summary>
        public EndpointConnectivityRequestOutcome Outcome { get; init; }

        /// <summary>The created session (its href identifies it for status polling). Null unless the start succeeded.</summary>
        public EndpointConnectivityTestSessionInfo Session { get; init; }

        /// <summary>
        /// Needs both Ok and an href, so a result built as Ok but without a session never counts as
        /// started.
        /// </summary>
        public bool Succeeded => Outcome == EndpointConnectivityRequestOutcome.Ok && Session?.href != null;
    }

    /// <summary>
    /// A single server-reported error carried by the session status read.
    /// </summary>
    public class EndpointConnectivityTestSessionError
    {
        /// <summary>The server-reported error code, or null when the server supplied none.</summary>
        public int? ErrorCode { get; init; }

        /// <summary>The server-reported error message (empty when the server supplied none).</summary>
        public string Message { get; init; } = string.Empty;
    }

    /// <summary>One endpoint's outcome in an endpoint-connectivity test session.</summary>
    public class EndpointConnectivityResult
    {
        /// <summary>
        /// True only when the processor's status was "Pass", ignoring case.
        /// </summary>
        public bool Passed { get; init; }

        /// <summary>The endpoint's url (else its IPv4, else its IPv6) as reported by the processor.</summary>
        public string Endpoint { get; init; } = string.Empty;

        /// <summary>IP the processor resolved for the endpoint (the result's endpoint IPv4, else IPv6) — populated only for passing endpoints.</summary>
        public string ResolvedIPAddress { get; init; } = string.Empty;
    }
}
