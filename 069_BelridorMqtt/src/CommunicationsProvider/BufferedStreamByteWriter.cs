/*
 * Buffers each packet in the inherited memory stream and, when WriteComplete is called, copies the
 * buffered bytes to the network or TLS stream in one write. It owns that stream and disposes it
 * together with the buffer.
 */
namespace Belridor.Mqtt.CommunicationsProvider;

using Belridor.Mqtt.Protocol;
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;

internal class BufferedStreamByteWriter : MemoryStreamByteWriter
{
	#region Private Fields

	private readonly Stream streamToBufferMessagesFor;

	private bool disposed;

	#endregion

	#region Constructors

	public BufferedStreamByteWriter(SslStream sslStream) : this((Stream)sslStream)
	{
	}

	public BufferedStreamByteWriter(NetworkStream networkStream) : this((Stream)networkStream)
	{
	}

	/// <summary>
	/// Private, so only a network stream or a TLS stream can be wrapped, through the public
	/// constructors.
	/// </summary>
	private BufferedStreamByteWriter(Stream stream)
	{
		this.streamToBufferMessagesFor = stream;
	}

	#endregion

	#region Base Class

	/// <summary>
	/// The wrapped stream is disposed once, after the buffer, guarded by this class's own flag.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);

		if (!this.disposed)
		{
			this.streamToBufferMessagesFor?.Dispose();

			this.disposed = true;
		}
	}

	#endregion

	#region Instance members

	public override void WriteComplete()
	{
		base.WriteComplete();

		// Rewinds so CopyMemoryStream reads from the first byte written, then rewinds again after
		// the copy so the next packet is written from the start.
		this.ResetMemoryStreamPosition();

		try
		{
			// If the stream cannot write, nothing is sent and the byte counter is left unchanged.
			// IOException and ObjectDisposedException are swallowed, so WriteComplete returns
			// normally either way.
			if (this.streamToBufferMessagesFor.CanWrite)
			{
				this.CopyMemoryStream(this.streamToBufferMessagesFor);

				this.ResetMemoryStreamPosition();
			}
		}

		// We might get an exception trying to copy the memory stream to the SSL Stream if the SSL Stream is no longer available for writing.
		catch (IOException)
		{
			// Ignore this exception
			return;
		}

		// We might get an exception if the underlying stream is disposed
		catch (ObjectDisposedException)
		{
			// Ignore this exception
			return;
		}
	}

	#endregion
}
