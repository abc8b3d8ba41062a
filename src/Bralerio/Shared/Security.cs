/*
 * Provides symmetric encryption of strings, streams and files for callers in the assembly, using
 * DES for Encrypt and Decrypt and their 64 wrappers, and Rijndael for the 256 variants. Every
 * method derives its key from a caller passphrase through GetByteKeys64 or GetByteKeys256 and
 * pairs it with one of the fixed IV fields, so the same passphrase and input give the same output
 * each time. The string methods turn UTF-8 text into Base64 ciphertext and back. The stream
 * methods buffer the whole result in a MemoryStream, and the file methods open both files through
 * OpenFile, run a stream method and copy its buffer out. Decrypting needs the same key routine,
 * passphrase and IV that were used to encrypt.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Bralerio.Shared
{
    class Security
    {
        /// <summary>
        /// 16 bytes, matching Rijndael's default 128-bit block size, which the IV length must
        /// equal.
        /// </summary>
        byte[] VECTOR_IV_256 = { 0x77, 0x01, 0x1F, 0xC0, 0xE8, 0xF1, 0x39, 0x91, 0x78, 0x3C, 0x39, 0x8D, 0x72, 0x87, 0x8B, 0xB6 };
        /// <summary>
        /// Appended to every 256 passphrase before it is cut to 24 characters, so it fills out
        /// short passphrases; changing it changes every derived 256 key, and existing ciphertext
        /// then no longer decrypts.
        /// </summary>
        string SEED_KEY_BASE = @"PLACEHOLDER_SEED_KEY_24C";

        /// <summary>
        /// 8 bytes, the DES block size, used by Encrypt and Decrypt.
        /// </summary>
        byte[] VECTOR_IV_64 = { 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF, 0x12, 0x78 };

        internal Security(){}

        /// <summary>
        /// Builds the Rijndael key from the trimmed, upper-cased passphrase followed by
        /// SEED_KEY_BASE, cut to its first 24 characters. For " abc " that is "ABC" followed by the
        /// first 21 characters of SEED_KEY_BASE, and a passphrase of 24 or more characters uses
        /// only its own first 24. Because of the upper-casing, "abc" and "ABC" give the same key,
        /// and a null passphrase throws at Trim.
        /// </summary>
        private byte[] GetByteKeys256(string strKey)
        {
            UTF8Encoding oUTF8 = null;
            byte[] byteKey = null;
            try
            {
                oUTF8 = new UTF8Encoding();
                strKey = strKey.Trim().ToUpper();
                strKey += SEED_KEY_BASE;
                // Substring throws ArgumentOutOfRangeException if the joined text is shorter than
                // 24 characters.
                strKey = strKey.Substring(0, 24);
                // This gives 24 bytes, a 192-bit key, only when all 24 characters are ASCII; other
                // characters take more UTF-8 bytes and change the key length.
                byteKey = oUTF8.GetBytes(strKey);

                return byteKey;

            }
            catch
            {
                throw;
            }
            finally
            {
                oUTF8 = null;
            }
        }

        /// <summary>
        /// Builds the DES key from the trimmed, upper-cased passphrase, padded with spaces to 8
        /// characters and cut to 8. For example, "key" becomes "KEY" plus five spaces, and only the
        /// first 8 characters of a longer passphrase count.
        /// </summary>
        private byte[] GetByteKeys64(string strKey)
        {
            UTF8Encoding oUTF8 = null;
            byte[] byteKey = null;
            try
            {
                oUTF8 = new UTF8Encoding();
                strKey = strKey.Trim().ToUpper();
                strKey = strKey.PadRight(8, ' ');
                strKey = strKey.Substring(0, 8);
                // Eight ASCII characters give the 8-byte key that DES requires; non-ASCII
                // characters lengthen the byte array.
                byteKey = oUTF8.GetBytes(strKey);

                return byteKey;

            }
            catch
            {
                throw;
            }
            finally
            {
                oUTF8 = null;
            }
        }

        /// <summary>
        /// Same result as Encrypt: DES with GetByteKeys64 and VECTOR_IV_64.
        /// </summary>
        internal string Encrypt64(string strKey, string strString)
        {
            try
            {
                return this.Encrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same result as Decrypt; reverses Encrypt64.
        /// </summary>
        internal string Decrypt64(string strKey, string strString)
        {
            try
            {
                return this.Decrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Encrypts UTF-8 text with DES, using the provider's default CBC mode and PKCS7 padding,
        /// and returns Base64. Padding rounds up to whole 8-byte blocks: 5 bytes of text give 8
        /// bytes and 12 Base64 characters, while exactly 8 bytes give 16 bytes and 24 characters
        /// because a full padding block is added.
        /// </summary>
        internal string Encrypt(string strKey, string strString)
        {
            UTF8Encoding oUTF8 = null;
            byte[] byteKey = null;
            byte[] byteString = null;
            MemoryStream oMemStream = null;
            CryptoStream oCryptoStream = null;
            SymmetricAlgorithm oDESProvider = null;
            string output = "";

            try
            {
                byteKey = this.GetByteKeys64(strKey);

                oUTF8 = new UTF8Encoding();
                byteString = oUTF8.GetBytes(strString);

                oMemStream = new MemoryStream();

                oDESProvider = new DESCryptoServiceProvider();
                oCryptoStream = new CryptoStream(oMemStream,
                    oDESProvider.CreateEncryptor(byteKey, VECTOR_IV_64), CryptoStreamMode.Write);

                oCryptoStream.Write(byteString, 0, byteString.Length);
                // Writes the padded last block; without it the final partial block never reaches
                // oMemStream.
                oCryptoStream.FlushFinalBlock();

                output = Convert.ToBase64String(oMemStream.ToArray());

                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                oUTF8 = null;
                byteKey = null;
                byteString = null;
                oMemStream = null;
                oDESProvider = null;
                oCryptoStream = null;
            }
        }

        /// <summary>
        /// Reverses Encrypt: decodes the Base64, decrypts with the same derived key and IV, and
        /// reads the result as UTF-8.
        /// </summary>
        internal string Decrypt(string strKey, string strString)
        {
            UTF8Encoding oUTF8 = null;
            byte[] byteKey = null;
            byte[] byteString = null;
            MemoryStream oMemStream = null;
            string output = "";
            SymmetricAlgorithm oDESProvider = null;
            CryptoStream oCryptoStream = null;

            try
            {
                byteKey = this.GetByteKeys64(strKey);

                oUTF8 = new UTF8Encoding();
                // Throws FormatException for text that is not valid Base64.
                byteString = Convert.FromBase64String(strString);

                oMemStream = new MemoryStream();

                oDESProvider = new DESCryptoServiceProvider();
                oCryptoStream = new CryptoStream(oMemStream,
                            oDESProvider.CreateDecryptor(byteKey, VECTOR_IV_64), CryptoStreamMode.Write);

                oCryptoStream.Write(byteString, 0, byteString.Length);
                // Checks and strips the padding, so a wrong passphrase or altered ciphertext
                // normally fails here with a CryptographicException.
                oCryptoStream.FlushFinalBlock();

                output = oUTF8.GetString(oMemStream.ToArray());

                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                oUTF8 = null;
                byteKey = null;
                byteString = null;
                oMemStream = null;
                oDESProvider = null;
                oCryptoStream = null;
            }
        }

        /// <summary>
        /// Works like Encrypt but uses Rijndael with the 24-character key and VECTOR_IV_256. Blocks
        /// are 16 bytes, so 5 bytes of text give 16 bytes and 24 Base64 characters.
        /// </summary>
        internal string Encrypt256(string strKey, string strString)
        {
            UTF8Encoding oUTF8 = null;
            byte[] byteKey = null;
            byte[] byteString = null;
            MemoryStream oMemStream = null;
            CryptoStream oCryptoStream = null;
            string output = "";
            SymmetricAlgorithm oDESProvider = null;

            try
            {
                byteKey = this.GetByteKeys256(strKey);

                oUTF8 = new UTF8Encoding();
                byteString = oUTF8.GetBytes(strString);

                oMemStream = new MemoryStream();

                oDESProvider = new RijndaelManaged();

                oCryptoStream = new CryptoStream(oMemStream,
                    oDESProvider.CreateEncryptor(byteKey, VECTOR_IV_256), CryptoStreamMode.Write);

                oCryptoStream.Write(byteString, 0, byteString.Length);
                oCryptoStream.FlushFinalBlock();

                output = Convert.ToBase64String(oMemStream.ToArray());

                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                oUTF8 = null;
                byteKey = null;
                byteString = null;
                oMemStream = null;
                oDESProvider = null;
                oCryptoStream = null;
            }
        }

        /// <summary>
        /// Reverses Encrypt256; the passphrase must reduce to the same 24-character key.
        /// </summary>
        internal string Decrypt256(string strKey, string strString)
        {
            UTF8Encoding oUTF8 = null;
            byte[] byteKey = null;
            byte[] byteString = null;
            MemoryStream oMemStream = null;
            CryptoStream oCryptoStream = null;
            string output = "";
            SymmetricAlgorithm oDESProvider = null;

            try
            {
                byteKey = this.GetByteKeys256(strKey);

                oUTF8 = new UTF8Encoding();
                byteString = Convert.FromBase64String(strString);

                oMemStream = new MemoryStream();

                oDESProvider = new RijndaelManaged();
                oCryptoStream = new CryptoStream(oMemStream,
                            oDESProvider.CreateDecryptor(byteKey, VECTOR_IV_256), CryptoStreamMode.Write);

                oCryptoStream.Write(byteString, 0, byteString.Length);
                oCryptoStream.FlushFinalBlock();

                output = oUTF8.GetString(oMemStream.ToArray());

                return output;
            }
            catch
            {
                throw;
            }
            finally
            {
                oUTF8 = null;
                byteKey = null;
                byteString = null;
                oMemStream = null;
                oDESProvider = null;
                oCryptoStream = null;
            }
        }

        /// <summary>
        /// Encrypts the whole input stream from its start, in 1000-byte chunks, into a new
        /// MemoryStream. The input must be seekable because Position is reset to 0. The returned
        /// stream's Position is left at its end, so a reader must rewind it, although WriteTo
        /// ignores Position.
        /// </summary>
        internal MemoryStream  EncryptStream256(string strKey, Stream inputStream)
        {
            byte[] byteKey = null;
            MemoryStream oMemStream = null;
            byte[] byteString = null;
            int readByte = 0;
            SymmetricAlgorithm oDESProvider = null;
            CryptoStream oCryptoStream = null;
            
            try
            {
                byteString = new byte[1000];
                byteKey = this.GetByteKeys256(strKey);

                oMemStream = new MemoryStream();

                oDESProvider = new RijndaelManaged();

                // The CryptoStream is never closed, because closing it would also close
                // oMemStream, which is returned.
                oCryptoStream = new CryptoStream(oMemStream,
                    oDESProvider.CreateEncryptor(byteKey, VECTOR_IV_256), CryptoStreamMode.Write);

                inputStream.Position = 0;

                // Read returns 0 only at the end of the stream; a short read writes just readByte
                // bytes.
                while ((readByte = inputStream.Read(byteString, 0, 1000)) > 0)
                {
                    oCryptoStream.Write(byteString, 0, readByte);
                }

                oCryptoStream.FlushFinalBlock();
                oMemStream.Flush();

                return oMemStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                byteKey = null;
                oDESProvider = null;
                oCryptoStream = null;
                byteString = null;
            }
        }

        /// <summary>
        /// Reverses EncryptStream256 under the same buffering, seeking and Position rules; the
        /// whole plaintext is held in memory.
        /// </summary>
        internal MemoryStream DecryptStream256(string strKey, Stream inputStream)
        {
            byte[] byteKey = null;
            byte[] byteString = null;
            int readByte = 0;
            CryptoStream oCryptoStream = null;
            MemoryStream oMemStream = null;
            SymmetricAlgorithm oDESProvider = null;

            try
            {
                byteString = new byte[1000];
                byteKey = this.GetByteKeys256(strKey);

                oMemStream = new MemoryStream();

                oDESProvider = new RijndaelManaged();
                oCryptoStream = new CryptoStream(oMemStream,
                            oDESProvider.CreateDecryptor(byteKey, VECTOR_IV_256), CryptoStreamMode.Write);

                inputStream.Position = 0;

                while ((readByte = inputStream.Read(byteString, 0, 1000)) > 0)
                {
                    oCryptoStream.Write(byteString, 0, readByte);
                }

                // Padding is checked here, so a wrong key or truncated input throws before
                // anything is returned.
                oCryptoStream.FlushFinalBlock();
                oMemStream.Flush();

                return oMemStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                oDESProvider = null;
                oCryptoStream = null;
                byteKey = null;
                byteString = null;
            }
        }

        /// <summary>
        /// For FileMode.Open, a missing file raises a plain Exception with a Security message
        /// before FileStream is reached; all other modes go straight to FileStream.
        /// </summary>
        internal Stream OpenFile(string fileName, FileMode fileMode, FileAccess fileAccess)
        {
            Stream ioStream = null;
            FileInfo iOFile = null;

            try
            {
                iOFile = new FileInfo(fileName);

                if (!iOFile.Exists && fileMode == FileMode.Open)
                {
                    throw new Exception("System exception occured in Security. File does not exists.");
                }

                ioStream = new FileStream(fileName, fileMode, fileAccess);

                return ioStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                iOFile = null;
            }
        }

        /// <summary>
        /// Reads fileNameInput, encrypts it with EncryptStream256 and writes the whole buffer to
        /// fileNameOutput. The output file is created or truncated before encryption starts, so a
        /// failure can leave it empty. Both files are closed in finally whether or not a step
        /// fails.
        /// </summary>
        internal void EncryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            Stream ioStreamOut = null;
            Stream ioStreamIn = null;
            MemoryStream ioMemStream = null;

            try
            {
                ioStreamIn = OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                ioStreamOut = OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                ioMemStream = EncryptStream256(strKey, ioStreamIn);
                // WriteTo copies the full buffer regardless of the MemoryStream's Position.
                ioMemStream.WriteTo(ioStreamOut);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (ioStreamIn != null)
                {
                    ioStreamIn.Close();
                }
                if (ioStreamOut != null)
                {
                    ioStreamOut.Close();
                }
                ioMemStream = null;
            }
        }

        /// <summary>
        /// Mirrors EncryptFile256 using DecryptStream256; a wrong passphrase throws after the
        /// output file has already been created or truncated.
        /// </summary>
        internal void DecryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            Stream ioStreamOut = null;
            Stream ioStreamIn = null;
            MemoryStream ioMemStream = null;

            try
            {
                ioStreamIn = OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                ioStreamOut = OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                ioMemStream = DecryptStream256(strKey, ioStreamIn);
                ioMemStream.WriteTo(ioStreamOut);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (ioStreamIn != null)
                {
                    ioStreamIn.Close();
                }
                if (ioStreamOut != null)
                {
                    ioStreamOut.Close();
                }
                ioMemStream = null;
            }
        }
    }
}
