/*
 * Checks the Security class's string and file ciphers, both the plain pair and the 256 pair. Each
 * one must change the text, give it back with the same key, and fail or give other text with a
 * different key. The temporary files are deleted in finally, so a failed assertion leaves none
 * behind.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Bralerio.Shared;
using Xunit;

namespace VMGold.Tests
{
    public class SecurityTests
    {
        private const string Text = "Gold savings 2026";

        [Fact]
        public void EncryptAndDecryptGiveBackTheInputOnlyWithTheSameKey()
        {
            Security security = new Security();

            string encrypted = security.Encrypt("branch", Text);
            Assert.NotEqual(Text, encrypted);
            Assert.Equal(Text, security.Decrypt("branch", encrypted));
            // NotEqual holds whether the wrong key throws, which gives null, or returns other
            // text.
            Assert.NotEqual(Text, DecryptOrNull(() => security.Decrypt("other", encrypted)));

            encrypted = security.Encrypt256("manager", Text);
            Assert.NotEqual(Text, encrypted);
            Assert.Equal(Text, security.Decrypt256("manager", encrypted));
            Assert.NotEqual(Text, DecryptOrNull(() => security.Decrypt256("cashier", encrypted)));
        }

        [Fact]
        public void EncryptFile256AndDecryptFile256GiveBackTheFileOnlyWithTheSameKey()
        {
            Security security = new Security();
            // GetTempFileName creates each file empty, so all three exist before the calls.
            string plainFileName = Path.GetTempFileName();
            string encryptedFileName = Path.GetTempFileName();
            string decryptedFileName = Path.GetTempFileName();
            try
            {
                File.WriteAllText(plainFileName, Text);
                // Output files that already hold longer content are replaced, not patched.
                File.WriteAllText(encryptedFileName, new string('x', 200));
                File.WriteAllText(decryptedFileName, new string('x', 200));

                security.EncryptFile256("manager", plainFileName, encryptedFileName);
                Assert.NotEqual(Text, File.ReadAllText(encryptedFileName));
                security.DecryptFile256("manager", encryptedFileName, decryptedFileName);
                Assert.Equal(Text, File.ReadAllText(decryptedFileName));

                // The decrypted file is removed first, so the read after the wrong-key call cannot
                // pick up the earlier correct output.
                File.Delete(decryptedFileName);
                Assert.NotEqual(Text, DecryptOrNull(() =>
                {
                    security.DecryptFile256("cashier", encryptedFileName, decryptedFileName);
                    return File.ReadAllText(decryptedFileName);
                }));
            }
            finally
            {
                File.Delete(plainFileName);
                File.Delete(encryptedFileName);
                File.Delete(decryptedFileName);
            }
        }

        // A wrong key either fails on the padding or gives other text.
        private static string DecryptOrNull(Func<string> decrypt)
        {
            try
            {
                return decrypt();
            }
            catch (CryptographicException)
            {
                // Only CryptographicException is turned into null; any other exception still fails
                // the test.
                return null;
            }
        }
    }
}
