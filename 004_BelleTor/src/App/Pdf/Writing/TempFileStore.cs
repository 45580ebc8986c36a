/*
 * Backs output with a temporary file named by a new GUID in the given directory. The file is
 * created only on first use by Length or AppendBytes and is opened with DeleteOnClose. Appends
 * always go to the end of the file, while the read methods seek to an absolute offset, so reads
 * and appends can be mixed. Reading before the file exists has no stream to use.
 */
using System;
using System.IO;

namespace App.Pdf.Writing
{
	internal class TempFileStore : IDisposable
	{
		private string filePath;

		private FileStream fileStream;

		private bool disposed;

		internal long Length
		{
			get
			{
				if (fileStream == null)
				{
					CreateFile();
				}
				return fileStream.Length;
			}
		}

		internal TempFileStore(string tempDir)
		{
			Guid guid = Guid.NewGuid();
			filePath = Path.Combine(tempDir, "~" + guid.ToString() + ".dptmp");
		}

		private void CreateFile()
		{
			fileStream = File.Create(filePath, 4096, FileOptions.DeleteOnClose);
		}

		internal void AppendBytes(byte[] data, int length)
		{
			AppendBytes(data, 0, length);
		}

		internal void AppendBytes(byte[] data, int pos, int length)
		{
			if (fileStream == null)
			{
				CreateFile();
			}
			else if (fileStream.Length != fileStream.Position)
			{
				fileStream.Seek(fileStream.Length, SeekOrigin.Begin);
			}
			fileStream.Write(data, pos, length);
		}

		internal byte[] ReadBytes(long index, int length)
		{
			if (fileStream.Position != index)
			{
				fileStream.Seek(index, SeekOrigin.Begin);
			}
			byte[] array = new byte[length];
			fileStream.Read(array, 0, length);
			return array;
		}

		internal void ReadBytesInto(long index, int length, byte[] type1Data, int pos)
		{
			if (fileStream.Position != index)
			{
				fileStream.Seek(index, SeekOrigin.Begin);
			}
			fileStream.Read(type1Data, pos, length);
		}

		~TempFileStore()
		{
			ReleaseResources(false);
		}

		public void Dispose()
		{
			ReleaseResources(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void ReleaseResources(bool disposing)
		{
			// The disposed flag makes every call after the first one do nothing.
			if (!disposed)
			{
				if (disposing && fileStream != null)
				{
					fileStream.Dispose();
				}
				if (File.Exists(filePath))
				{
					fileStream.Close();
					File.Delete(filePath);
				}
				disposed = true;
			}
		}
	}
}
