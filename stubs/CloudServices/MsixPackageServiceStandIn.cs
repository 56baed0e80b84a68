/*
 * Stand-in for the package service that 067's MsixPackageService asks for the latest release of a
 * channel (the address under the MSIXPackageSeviceUrl setting), which cannot be had here. It listens
 * on loopback. The test publishes packages (a channel's package name, a version, optionally the
 * package file and the versions that need an administrator); GET /api/latest?meta=true&channel=NAME
 * answers the newest package published under that name as JSON (Name, Version, Uri,
 * RequiresAdminForVersions), or 404 when none is. Uri points at the package file on this service;
 * GET of that address answers the file with its length, or 404 while the test has given no file for it.
 * The service is not signed in: the client sends no token.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class MsixPackageServiceStandIn : LoopbackHttpService
    {
        private readonly ConcurrentBag<(string Name, Version Version, string RequiresAdminForVersions)> packages = new();
        private readonly ConcurrentDictionary<string, byte[]> files = new();

        /// <summary>Offers the package on its channel; without a file, its address answers 404 until AddFile.</summary>
        public void Publish(string name, string version, byte[] file = null, string requiresAdminForVersions = null)
        {
            packages.Add((name, Version.Parse(version), requiresAdminForVersions));
            if (file != null)
            {
                AddFile(name, version, file);
            }
        }

        /// <summary>Gives the file of a published package.</summary>
        public void AddFile(string name, string version, byte[] file) => files[FilePath(name, Version.Parse(version))] = file;

        private static string FilePath(string name, Version version) => $"packages/{name}_{version}.msix";

        protected override void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            if (path == "api/latest" && request.QueryString["meta"] == "true")
            {
                string channel = request.QueryString["channel"];
                var latest = packages.Where(p => p.Name == channel).OrderByDescending(p => p.Version).FirstOrDefault();
                if (latest.Name == null)
                {
                    Write(context, 404, JsonValue.Create($"No package is published for the channel {channel}."));
                    return;
                }

                Write(context, 200, new JsonObject
                {
                    ["Name"] = latest.Name,
                    ["Version"] = latest.Version.ToString(),
                    ["Uri"] = BaseUrl + FilePath(latest.Name, latest.Version),
                    ["RequiresAdminForVersions"] = latest.RequiresAdminForVersions,
                });
            }
            else if (files.TryGetValue(path, out byte[] file))
            {
                context.Response.ContentLength64 = file.Length;
                context.Response.OutputStream.Write(file);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }
    }
}
