/*
 * Bundles the outcome of a server certificate check into one immutable value.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Record equality compares RevocationUrls by list reference, not by contents.
/// </summary>
public sealed record DesignerToServerCertificateInfo(SslPolicyErrors PolicyErrors, X509ChainStatusFlags ChainStatus, string Issuer, DateTime NotBefore, DateTime NotAfter, IReadOnlyList<string> RevocationUrls);
