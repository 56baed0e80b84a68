/*
 * Carries a shade level and a ShowShadeLevel flag and moves them over the Gulliver protocol stream
 * as a UInt16 followed by a Boolean. The reader constructor and WriteTo must keep that same field
 * order, or every later value in the stream is misread.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Infrastructure.CommunicationFramework.Protocol;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;
    using System;
    using System.IO;

    /// <summary>
    /// Shade level object
    /// </summary>
    [Serializable]
    [BelridorLogging]
    public class ShadeLevel
    {
        /// <summary>
        /// Gets the Log.
        /// </summary>
        private static ILogger<ShadeLevel> Log
        {
            get
            {
                // Static accessor, so all instances share the logger supplied by
                // BelridorLogging<ShadeLevel>.
                return BelridorLogging<ShadeLevel>.Log;
            }
        }

        public ShadeLevel(ushort level, bool isHyperionEnable)
        {
            Level = level;
            ShowShadeLevel = isHyperionEnable;
        }

        public ShadeLevel(GulliverProtocolReader reader)
        {
            // Read failures are logged and then rethrown unchanged, so the caller still sees the
            // original exception. EndOfStreamException is listed before IOException because it
            // derives from it and would otherwise be unreachable. Exceptions of other types pass
            // through without being logged.
            try
            {
                Level = reader.ReadUInt16();
                ShowShadeLevel = reader.ReadBoolean();
            }
            catch (EndOfStreamException ex)
            {
                Log.LogError(ex);
                throw;
            }
            catch (ObjectDisposedException ex)
            {
                Log.LogError(ex);
                throw;
            }
            catch (IOException ex)
            {
                Log.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets or sets the possible values passed as Level through the event when the shade completes moving to a specified position
        /// Also used for SceneIsIndeterminate
        /// Also used to pass shade (but not Radio Ra 3) zone levels when regions/areas are transitioned in or out of max load
        /// </summary>
        public ushort Level { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether ShowShadeLevel is set.
        /// </summary>
        public bool ShowShadeLevel { get; set; }

        public override bool Equals(object obj)
        {
            // The type test also rejects null, and equality requires both Level and ShowShadeLevel
            // to match.
            if (!(obj is ShadeLevel))
            {
                return false;
            }
            ShadeLevel shadeLevel = obj as ShadeLevel;
            return Level == shadeLevel.Level && ShowShadeLevel == shadeLevel.ShowShadeLevel;
        }

        public override int GetHashCode()
        {
            return (Level << 1) | (ShowShadeLevel ? 1 : 0);
        }

        public void WriteTo(GulliverProtocolWriter writer)
        {
            writer.Write(Level);
            writer.Write(ShowShadeLevel);
        }
    }
}
