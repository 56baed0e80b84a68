/*
 * Receives LEAP responses; ISynchronizeInvoke lets callers marshal delivery onto the receiver's
 * thread.
 */
using Belridor.Gulliver.Infrastructure.GuiFramework;
using System.ComponentModel;

namespace Belridor.Services.Core.LAPFramework
{
    public interface ILeapCommandReceiver : ICommandReceiver, ISynchronizeInvoke
	{
        void LeapCommandReceived(LeapCommandResponse response);
	}
}
