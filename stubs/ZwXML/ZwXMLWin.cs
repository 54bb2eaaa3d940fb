// Stand-in for the file side of the maker's XML library (namespace ZwXMLWin).
using System;
using System.IO;
using System.Text;

namespace ZwXMLWin
{
	/// <summary>
	/// Makes the validators a document checks itself with; this stand-in validates nothing.
	/// </summary>
	public class ValidatorFactory
	{
	}

	/// <summary>
	/// Reads a document from a file.
	/// </summary>
	public class XMLFileDeserializer
	{
		public XMLFileDeserializer(string path)
		{
			Stream = File.OpenRead(path);
		}

		internal Stream Stream { get; private set; }

		public void Close()
		{
			Stream.Close();
		}
	}

	/// <summary>
	/// Writes a document to a file, replacing it, in the given encoding.
	/// </summary>
	public class XMLFileSerializer : IDisposable
	{
		public XMLFileSerializer(Encoding encoding, string path)
		{
			Encoding = encoding;
			Stream = File.Create(path);
		}

		internal Encoding Encoding { get; private set; }

		internal Stream Stream { get; private set; }

		public void Dispose()
		{
			Stream.Dispose();
		}
	}
}
