/*
 * Checks the encrypted token file on its own, without a manager. Each test gets a file path inside
 * a new temporary folder, writes through a fresh instance and reads back through another. Dispose
 * removes the folder, and each test writes first so that the folder exists by then.
 */
using System;
using System.IO;

using Xunit;

namespace ZwSybleConfiger.Tests
{
	public class TokenFileTests : IDisposable
	{
		private readonly string m_file = Path.Combine(Path.GetTempPath(), "zwsyble-" + Guid.NewGuid().ToString("N"), "token");

		private CloudStorageDeviceAuthorizeTokenFile Open()
		{
			return new CloudStorageDeviceAuthorizeTokenFile(m_file, new SimpleStringEncryptor());
		}

		private CloudStorageDeviceAuthorizeTokenFile Write(string value, string secret)
		{
			CloudStorageDeviceAuthorizeTokenFile token = Open();
			token.TokenValue = value;
			token.TokenSecret = secret;
			token.WriteTokenFile();
			return token;
		}

		[Fact]
		public void PairIsWrittenEncryptedAndReadBackByANewInstance()
		{
			Write("alice", "pässword");
			string text = File.ReadAllText(m_file);
			// The stored text always has the encryptor's Size in length, whatever the length of
			// the pair, so it does not reveal how long the pair is.
			Assert.Equal(new SimpleStringEncryptor().Size, text.Length);
			Assert.DoesNotContain("alice", text);

			CloudStorageDeviceAuthorizeTokenFile read = Open();
			Assert.True(read.HasToken);
			Assert.Equal("alice", read.TokenValue);
			Assert.Equal("pässword", read.TokenSecret);
		}

		[Fact]
		public void OnlyAChangedPairIsRewritten()
		{
			Write("alice", "one");
			DateTime old = new DateTime(2020, 1, 1);
			// After the write time is moved back, rewriting an unchanged pair must leave that time
			// as it is.
			File.SetLastWriteTime(m_file, old);
			CloudStorageDeviceAuthorizeTokenFile read = Open();
			read.WriteTokenFile();
			Assert.Equal(old, File.GetLastWriteTime(m_file));

			read.TokenSecret = "two";
			read.WriteTokenFile();
			Assert.NotEqual(old, File.GetLastWriteTime(m_file));
			Assert.Equal("two", Open().TokenSecret);
		}

		[Fact]
		public void HalfAPairDeletesTheFile()
		{
			Write("alice", "one");
			// A value with an empty secret is expected to delete the file instead of storing half
			// a pair.
			Write("alice", "");
			Assert.False(File.Exists(m_file));
		}

		[Fact]
		public void ShortOrGarbledFileGivesNoToken()
		{
			Write("alice", "one");
			char[] text = File.ReadAllText(m_file).ToCharArray();
			// The middle character is always swapped for a different letter, and a file garbled
			// this way is expected to give no token.
			text[text.Length / 2] = text[text.Length / 2] == 'A' ? 'B' : 'A';
			File.WriteAllText(m_file, new string(text));
			Assert.False(Open().HasToken);

			File.WriteAllText(m_file, "short");
			Assert.False(Open().HasToken);
			// Reading the short file leaves it free for the next pair.
			Write("alice", "two");
			// The short file is overwritten, and the new secret is read back.
			Assert.Equal("two", Open().TokenSecret);
		}

		public void Dispose()
		{
			Directory.Delete(Path.GetDirectoryName(m_file), true);
		}
	}
}
