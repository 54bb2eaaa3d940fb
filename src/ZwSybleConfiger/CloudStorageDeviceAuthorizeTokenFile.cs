/*
 * Holds a token value and secret pair that is loaded from an encrypted file when the object is
 * built and saved back by WriteTokenFile. The constructor resolves the full path and reads the
 * file, and any exception during the read leaves all four string fields null. The pair read from
 * disk is kept as the originals, so an unchanged pair is not rewritten. An empty value or secret
 * makes WriteTokenFile delete the file instead of writing it.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ZwSybleConfiger
{
	public class CloudStorageDeviceAuthorizeTokenFile
	{
		/// <summary>
		/// With no encryptor, reading and writing both return at once, so the object only holds
		/// values set through the properties.
		/// </summary>
		SimpleStringEncryptor m_encryptor = null;
		string m_filename;
		string m_public;
		string m_private;
		/// <summary>
		/// These hold the pair as last read from disk, and WriteTokenFile compares against them to
		/// skip a rewrite.
		/// </summary>
		string m_originalPublic;
		string m_originalPrivate;

		public CloudStorageDeviceAuthorizeTokenFile(string filename, SimpleStringEncryptor encryptor)
		{
			// An empty filename leaves the encryptor unset, so every later read or write does
			// nothing.
			if (string.IsNullOrEmpty(filename))
				return;

			m_filename = Path.GetFullPath(filename);

			m_encryptor = encryptor;
			
			try
			{
				ReadTokenFile();
			}
			catch (System.Exception )
			{
				m_public = null;
				m_private = null;
				m_originalPublic = null;
				m_originalPrivate = null;
			}
		}

		public string TokenValue
		{
			get { return m_public; }
			set { m_public = value; }
		}

		public string TokenSecret
		{
			get { return m_private; }
			set { m_private = value; }
		}

		public bool HasToken
		{
			get { return !string.IsNullOrEmpty(TokenValue) && !string.IsNullOrEmpty(TokenSecret); }
		}

		public void ReleaseToken()
		{
			// Only the pair in memory is cleared; the file stays, and the originals are kept. A
			// later WriteTokenFile sees the empty pair and deletes the file.
			m_public = null;
			m_private = null;
		}

		public void WriteTokenFile()
		{
			if (m_encryptor == null)
				return;

			if (string.IsNullOrEmpty(m_public) || string.IsNullOrEmpty(m_private))
			{
				Delete();
				return;
			}

			// The write is skipped only when both originals are non-empty, both match the current
			// pair, and the file still exists.
			if (!string.IsNullOrEmpty(m_originalPublic) && !string.IsNullOrEmpty(m_originalPrivate) && m_public == m_originalPublic && m_private == m_originalPrivate && File.Exists(m_filename))
				return;

			string enc_content;
			enc_content = m_encryptor.Encrypt(m_public, m_private);

			FileStream fileStream = null;
			// A failure to create the folder or open the file is swallowed, so the pair is not
			// saved and no error reaches the caller.
			try
			{
				if (!File.Exists(m_filename))
				{
					string dirpath = Path.GetDirectoryName(m_filename);
					if (!System.IO.Directory.Exists(dirpath))
						System.IO.Directory.CreateDirectory(dirpath);
				}

				fileStream = new FileStream(m_filename,
			     FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, m_encryptor.Size, FileOptions.WriteThrough);
			}
			catch (Exception)
			{
				return;
			}

			if (fileStream == null)
				return;

			using (StreamWriter sw = new StreamWriter(fileStream))
			{
				sw.Write(enc_content);
			}
		}

		protected void ReadTokenFile()
		{
			if (m_encryptor == null)
				return;

			if (string.IsNullOrEmpty(m_filename))
				return;

			FileStream fileStream = null;

			try
			{
				if (File.Exists(m_filename))
				{
					fileStream = new FileStream(m_filename,
				     FileMode.Open, FileAccess.Read, FileShare.None, m_encryptor.Size, FileOptions.SequentialScan);
				}
			}
			catch (Exception)
			{
				return;
			}

			if (fileStream == null)
				return;

			// Exactly m_encryptor.Size characters are read, so a shorter file is closed and
			// rejected.
			if(fileStream.Length < m_encryptor.Size)
			{
				fileStream.Dispose();
				throw new Exception("Wrong encrypted text");
			}

			// Only the first m_encryptor.Size characters go to Decrypt, and anything after them is
			// not read.
			char[] enc_content = new char[m_encryptor.Size];
			using (StreamReader sr = new StreamReader(fileStream))
			{
				sr.Read(enc_content, 0, m_encryptor.Size);
			}

			m_encryptor.Decrypt(enc_content, out m_public, out m_private);

			m_originalPublic = m_public;
			m_originalPrivate = m_private;
		}

		public void Delete()
		{
			try
			{
				// If File.Delete throws, the error is ignored and ReleaseToken is skipped, so the
				// pair in memory stays.
				if (File.Exists(m_filename))
					File.Delete(m_filename);

				ReleaseToken();
			}
			catch (Exception )
			{ }
		}
	}
}
