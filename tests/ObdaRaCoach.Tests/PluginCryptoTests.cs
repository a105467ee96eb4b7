/*
 * Checks that plug-in settings strings round-trip through Crypto.Encrypt and Crypto.Decrypt with a
 * pass phrase, salt and 16-character vector. It also checks that a wrong pass phrase does not give
 * back the text.
 */
using System.Security.Cryptography;
using ObdaRa.Coach.Plugins.Utils;
using Xunit;

namespace ObdaRa.Coach.Tests
{
    // P2: plug-in settings are kept as strings encrypted with the plug-in library's Crypto.
    public class PluginCryptoTests
    {
        const string Phrase = "phrase", Salt = "salt", Vector = "0123456789abcdef";

        [Fact]
        public void SettingsStringSurvivesTheRoundTripAndPadsToWholeBlocks()
        {
            string cipher = Crypto.Encrypt("Hello", Phrase, Salt, Vector);
            // These lengths match Base64 of whole 16-byte blocks: "Hello" pads to one block,
            // giving 24 characters. A 16-character input fills a block exactly, so padding adds a
            // second block: 32 bytes, 44 characters.
            Assert.Equal(24, cipher.Length);
            Assert.Equal("Hello", Crypto.Decrypt(cipher, Phrase, Salt, Vector));
            Assert.Equal(44, Crypto.Encrypt("0123456789abcdef", Phrase, Salt, Vector).Length);
        }

        [Fact]
        public void AnotherPassPhraseDoesNotGiveThePlainText()
        {
            string cipher = Crypto.Encrypt("user=coach;folder=/data", Phrase, Salt, Vector);
            string other = null;
            // A wrong key may fail on padding and throw, leaving other null, or decrypt to other
            // bytes; the test passes either way.
            try { other = Crypto.Decrypt(cipher, "other", Salt, Vector); }
            catch (CryptographicException) { }
            Assert.NotEqual("user=coach;folder=/data", other);
        }
    }
}
