/*
 * Byte writer that collects everything in a memory stream installed as the base Stream. Derived
 * writers flush by rewinding, copying BytesWritten bytes out with CopyMemoryStream, then rewinding
 * again; disposing releases the buffer once.
 */
namespace Belridor.Mqtt.Protocol;

using System;
using System.IO;

internal class MemoryStreamByteWriter : StreamByteWriter, IDisposable
{
	#region Private Fields

	private readonly MemoryStream memoryStream;

	private bool disposed;

	#endregion

	#region Constructors

	public MemoryStreamByteWriter()
	{
		// If building the stream fails, any partly built stream is disposed before the exception
		// is rethrown.
		try
		{
			this.memoryStream = new();

			this.Stream = this.memoryStream;
		}
		catch (Exception)
		{
			this.memoryStream?.Dispose();

			throw;
		}
	}

	#endregion

	#region Instance members

	/// <summary>
	/// Converts the byte writer into a byte array of all written data
	/// </summary>
	/// <returns>Byte array of all written data</returns>
	public byte[] ToArray()
	{
		return this.memoryStream.ToArray();
	}

	protected void CopyMemoryStream(Stream destinationStream)
	{
		// Reads from the current position, so callers rewind first. A short read throws before
		// anything is written, and the counter is cleared only after the destination write
		// succeeds.
		var myData = new byte[this.BytesWritten];

		int result = this.memoryStream.Read(myData, 0, myData.Length);

		if (result != this.BytesWritten)
		{
			throw new InvalidOperationException();
		}

		destinationStream.Write(myData, 0, myData.Length);

		this.ClearBytesWrittenCounter();
	}

	protected void ResetMemoryStreamPosition()
	{
		this.memoryStream.Position = 0;
	}

	#endregion

	#region IDisposable Implementation

	public void Dispose()
	{
		this.Dispose(true);

		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing && !this.disposed)
		{
			this.memoryStream?.Dispose();

			this.disposed = true;
		}
	}

	#endregion
}
