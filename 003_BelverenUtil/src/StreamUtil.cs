namespace Belveren.Util {
	using System;
	using System.IO;

	public class StreamUtil {
		#region Static Members

		public static void Copy(Stream source, Stream destination) {
			byte[] buffer = new byte[4096];
			int bytesRead;

			// Copies until Read returns 0. Neither stream is flushed, rewound or closed here.
			while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0) {
				destination.Write(buffer, 0, bytesRead);
			}
		}

		/// <summary>
		/// Copy a number of bytes to the destination stream. The input stream must contain
		/// this number of bytes. The destination stream is expected to be empty, and will
		/// contain exactly this same number of bytes after the operation completes.
		/// </summary>
		/// <param name="source">.</param>
		/// <param name="destination">.</param>
		/// <param name="byteCount">.</param>
		/// <exception cref="System.ArgumentException">Cannot have negative byte count</exception>
		/// <exception cref="System.IOException">If the len number of bytes can not be copied.</exception>
		public static void Copy(Stream source, Stream destination, int byteCount) {

			if (byteCount < 0) {
				throw new ArgumentException("Can not copy a negative number of bytes");
			}

			byte[] buffer = new byte[4096];
			int bytesToRead;
			int bytesRead;

			while (byteCount > 0) {
				bytesToRead = Math.Min(byteCount, buffer.Length);

				// Read may legally return fewer bytes than requested before end of stream, so the
				// loop goes on with the rest.
				bytesRead = source.Read(buffer, 0, bytesToRead);

				// Only the end of the source aborts the copy. Chunks already written stay in the
				// destination.
				if (bytesRead == 0) {
					throw new IOException("Could not read requested number of bytes from source stream");
				}

				destination.Write(buffer, 0, bytesRead);
				// A byteCount of 0 writes nothing and returns without reading.
				byteCount -= bytesRead;
			}
		}

		#endregion
	}
}
