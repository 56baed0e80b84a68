/*
 * Record stored as JSON holding the shortcut name, icon file name and logo version, which startup
 * compares to decide whether to rebuild the shortcut.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.QuantumResi;

[BelridorLogging]
public class DesktopIconInfo
{
    public string ShortcutName { get; set; }
    public string DesktopIconFileName { get; set; }
    public Version DesignerLogoVersion { get; set; }
    private static ILogger<DesktopIconInfo> Log => BelridorLogging<DesktopIconInfo>.Log;
}
