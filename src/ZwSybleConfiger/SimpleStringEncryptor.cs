using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ZwSybleConfiger
{
	/// <summary>
	/// Encrypts a value and a secret together into Base64 text of exactly <see cref="Size" />
	/// characters, with AES under a key derived from the user's and the machine's names.
	/// </summary>
	public class SimpleStringEncryptor
	{
		/// <summary>
		/// Bytes of the plain text: the value and the secret in UTF-8, each after a two-byte
		/// length, then zeros.
		/// </summary>
		private const int sPlainSize = 512;
		private const int sBlockSize = 16;
		private static readonly byte[] sSalt = Encoding.ASCII.GetBytes("ZwSybleConfiger.Token");

		public SimpleStringEncryptor()
		{
		}

		/// <summary>
		/// The IV, then the plain text and one block of padding, in Base64.
		/// </summary>
		public int Size
		{
			get { return (sBlockSize + sPlainSize + sBlockSize + 2) / 3 * 4; }
		}

		/// <summary>
		/// Throws ArgumentException when the value and the secret do not fit the plain text.
		/// </summary>
		public string Encrypt(string value, string secret)
		{
			byte[] plain = new byte[sPlainSize];
			int offset = Pack(value, plain, 0);
			Pack(secret, plain, offset);
			using (Aes aes = CreateAes())
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
				return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
			}
		}

		/// <summary>
		/// Throws FormatException or CryptographicException on text that Encrypt did not make.
		/// </summary>
		public void Decrypt(char[] text, out string value, out string secret)
		{
			byte[] data = Convert.FromBase64CharArray(text, 0, text.Length);
			if (data.Length != sBlockSize + sPlainSize + sBlockSize)
			{
				throw new CryptographicException("Wrong encrypted text");
			}
			byte[] plain;
			using (Aes aes = CreateAes())
			{
				aes.IV = data.Take(sBlockSize).ToArray();
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					plain = decryptor.TransformFinalBlock(data, sBlockSize, data.Length - sBlockSize);
				}
			}
			if (plain.Length != sPlainSize)
			{
				throw new CryptographicException("Wrong encrypted text");
			}
			int offset = 0;
			value = Unpack(plain, ref offset);
			secret = Unpack(plain, ref offset);
			if (plain.Skip(offset).Any(b => b != 0))
			{
				throw new CryptographicException("Wrong encrypted text");
			}
		}

		private static Aes CreateAes()
		{
			Aes aes = Aes.Create();
			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Environment.UserName + "@" + Environment.MachineName, sSalt, 1000))
			{
				aes.Key = derive.GetBytes(32);
			}
			return aes;
		}

		private static int Pack(string text, byte[] plain, int offset)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
			if (offset + 2 + bytes.Length > plain.Length - 2)
			{
				throw new ArgumentException("The value and the secret are too long to encrypt");
			}
			plain[offset] = (byte)(bytes.Length & 0xff);
			plain[offset + 1] = (byte)(bytes.Length >> 8);
			bytes.CopyTo(plain, offset + 2);
			return offset + 2 + bytes.Length;
		}

		private static string Unpack(byte[] plain, ref int offset)
		{
			int length = plain[offset] | (plain[offset + 1] << 8);
			if (offset + 2 + length > plain.Length)
			{
				throw new CryptographicException("Wrong encrypted text");
			}
			string text = Encoding.UTF8.GetString(plain, offset + 2, length);
			offset += 2 + length;
			return text;
		}
	}
}
