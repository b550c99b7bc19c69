/*
 * Supplies RSA key generation, MD5 hashing and the hybrid scheme used by CryptedData. A random
 * 256-bit AES session key encrypts the serialized message, and each recipient's RSA public key
 * wraps that session key into a header. Encrypt and Dencrypt handle the first message, while
 * Recrypt, EncryptSync and DencryptSync reuse a session key already recovered, so replies need no
 * RSA. Every symmetric call uses the one static IV, and messages go through Serialize and
 * Deserialize, which pass byte arrays through and JSON-encode anything else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Welrora.Core.Extensions;

namespace Welrora.Core
{
    public class Crypto
    {
        #region Keys

        public static KeyPair GenerateKeyPair()
        {
            var cp = new CspParameters {ProviderType = 1};
            // The key pair is 2048-bit, so every header RSA produces with it is 256 bytes, which
            // CryptedData.Parse depends on.
            using (var RSAalg = new RSACryptoServiceProvider(2048, cp))
            {
                // ExportCspBlob(true) includes the private parameters; the false call gives the
                // public part only, which is all Encrypt needs.
                var privKey = RSAalg.ExportCspBlob(true);
                var pubKey = RSAalg.ExportCspBlob(false);

                return new KeyPair(pubKey, privKey);
            }
        }

        public static byte[] GetHash(string str)
        {
            var md5 = MD5.Create();
            // ASCIIEncoding turns any non-ASCII character into '?', so strings differing only
            // there hash alike.
            var encoding = new ASCIIEncoding();
            var buffer = encoding.GetBytes(str);
            var result = md5.ComputeHash(buffer);
            return result;
        }

        public static string GetHashString(string str)
        {
            var md5 = MD5.Create();
            var encoding = new ASCIIEncoding();
            var buffer = encoding.GetBytes(str);
            var result = md5.ComputeHash(buffer);

            // Each MD5 byte becomes two lowercase hex digits, giving a 32-character string.
            var sb = new StringBuilder(result.Length * 2);
            foreach (var b in result)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        #endregion

        #region Encrypt/Dencrypt

        /// <summary>
        /// Shared by every encryption and decryption below, so both sides must use these same 16
        /// bytes, one AES block.
        /// </summary>
        static readonly byte[] IV = new byte[] { 0x8E, 0xB4, 0xA3, 0xAB, 0xE2, 0x04, 0x64, 0x2A, 0xE9, 0x2D, 0x06, 0xED, 0x00, 0x55, 0xBA, 0x10 };

        /// <summary>
        /// Encrypts with a session key the caller already holds and returns only the ciphertext,
        /// with no headers; DencryptSync with the same key reverses it.
        /// </summary>
        public static byte[] EncryptSync<T>(T message, byte[] sessionKey)
        {
            byte[] encrypted;
            using (var aes = new RijndaelManaged { KeySize = 256 })
            {
                var encryptor = aes.CreateEncryptor(sessionKey, IV);
                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        var serialized = Serialize(message);
                        csEncrypt.Write(serialized, 0, serialized.Length);
                        // FlushFinalBlock writes the padded last block, so the stream is read
                        // after it and before the CryptoStream is disposed.
                        csEncrypt.FlushFinalBlock();
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
            return encrypted;
        }

        public static CryptedData Encrypt<T>(T message, byte[] publicKey)
        {
            // A single recipient is stored under Guid.Empty.
            return Encrypt(message, null, new Dictionary<Guid, byte[]> { { Guid.Empty, publicKey } });
        }

        public static CryptedData Encrypt<T>(T message, Dictionary<Guid, byte[]> publicKeys)
        {
            return Encrypt(message, null, publicKeys);
        }

        /// <summary>
        /// A null message leaves Body null. A supplied session key is reused; otherwise the freshly
        /// generated 32-byte key is used and returned in SessionKey for later replies.
        /// </summary>
        public static CryptedData Encrypt<T>(T message, byte[] sessionKey, Dictionary<Guid, byte[]> publicKeys)
        {
            byte[] encrypted = null;
            if (message != null)
            {
                using (var aes = new RijndaelManaged { KeySize = 256 })
                {
                    aes.GenerateKey();
                    if (sessionKey == null)
                    {
                        sessionKey = aes.Key;
                    }
                    var encryptor = aes.CreateEncryptor(sessionKey, IV);
                    using (var msEncrypt = new MemoryStream())
                    {
                        using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            var serialized = Serialize(message);
                            csEncrypt.Write(serialized, 0, serialized.Length);
                            csEncrypt.FlushFinalBlock();
                            encrypted = msEncrypt.ToArray();
                        }
                    }
                }
            }

            var result = new CryptedData { SessionKey = sessionKey, Body = encrypted };

            result.Headers = new Dictionary<Guid, byte[]>(publicKeys.Count);
            // Each header is keyed by the recipient's Guid and holds the session key encrypted
            // with PKCS#1 v1.5 padding, since the fOAEP argument is false.
            foreach (var publicKey in publicKeys)
            {
                var cp = new CspParameters { ProviderType = 1 };
                using (var RSAalg = new RSACryptoServiceProvider(cp))
                {
                    RSAalg.ImportCspBlob(publicKey.Value);
                    result.Headers.Add(publicKey.Key, RSAalg.Encrypt(sessionKey, false));
                }
            }

            return result;
        }

        protected static byte[] Serialize<T>(T data)
        {
            // Byte arrays pass through unchanged; anything else, strings included, becomes UTF-8
            // JSON.
            if (typeof(T) == typeof(byte[]))
            {
                return data as byte[];
            }
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return System.Text.Encoding.UTF8.GetBytes(serializer.Serialize(data));
        }

        protected static T Deserialize<T>(byte[] bytes)
        {
            if (typeof(T) == typeof(byte[]))
            {
                return (T)(object)bytes;
            }
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return serializer.Deserialize<T>(System.Text.Encoding.UTF8.GetString(bytes));
        }

        /// <summary>
        /// Unwraps the session key from one header with the private key and encrypts a new message
        /// under it, so the reply is readable by whoever made that header. The result has no
        /// Headers.
        /// </summary>
        public static CryptedData Recrypt<T>(T message, byte[] header, byte[] privateKey)
        {
            byte[] key;

            var cp = new CspParameters { ProviderType = 1 };
            using (var RSAalg = new RSACryptoServiceProvider(cp))
            {
                RSAalg.ImportCspBlob(privateKey);

                key = RSAalg.Decrypt(header, false);
            }

            byte[] encrypted;
            using (var aes = new RijndaelManaged { KeySize = 256 })
            {
                aes.GenerateKey();
                if (key == null)
                {
                    key = aes.Key;
                }
                var encryptor = aes.CreateEncryptor(key, IV);
                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        var serialized = Serialize(message);
                        csEncrypt.Write(serialized, 0, serialized.Length);
                        csEncrypt.FlushFinalBlock();
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            return new CryptedData { SessionKey = key, Body = encrypted };
        }

        public static T DencryptSync<T>(byte[] message, byte[] sessionKey)
        {
            // Returns default(T) when no session key is held.
            if (sessionKey != null)
            {
                using (var aes = new RijndaelManaged { KeySize = 256 })
                {
                    var decryptor = aes.CreateDecryptor(sessionKey, IV);
                    using (var msDecrypt = new MemoryStream(message))
                    {
                        using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            // With padding removed the plaintext is never longer than the
                            // ciphertext, so a buffer of the message length holds it and count
                            // trims it.
                            var rawData = new byte[message.Length];
                            var count = csDecrypt.Read(rawData, 0, rawData.Length);
                            var toDeserialize = rawData.SubArray(0, count - 1);
                            return Deserialize<T>(toDeserialize);
                        }
                    }
                }
            }
            return default(T);
        }

        public static T Dencrypt<T>(byte[] message, byte[] privateKey)
        {
            return Dencrypt<T>(CryptedData.Parse(message), privateKey);
        }

        public static T Dencrypt<T>(CryptedData cryptedData, byte[] privateKey)
        {
            var cp = new CspParameters { ProviderType = 1 };
            using (var RSAalg = new RSACryptoServiceProvider(cp))
            {
                RSAalg.ImportCspBlob(privateKey);

                // Parse gives headers random ids, so each is tried with the private key until one
                // decrypts; failures are swallowed and the first success sets SessionKey.
                foreach (var header in cryptedData.Headers)
                {
                    try
                    {
                        cryptedData.SessionKey = RSAalg.Decrypt(header.Value, false);
                        break;
                    }
                    catch { }
                }
            }

            // If no header decrypted, SessionKey keeps its earlier value, which after Parse is
            // null, and default(T) is returned.
            if (cryptedData.Body != null && cryptedData.SessionKey != null && cryptedData.SessionKey.Length > 0)
            {
                using (var aes = new RijndaelManaged { KeySize = 256 })
                {
                    var decryptor = aes.CreateDecryptor(cryptedData.SessionKey, IV);
                    using (var msDecrypt = new MemoryStream(cryptedData.Body))
                    {
                        using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            var rawData = new byte[cryptedData.Body.Length];
                            var count = csDecrypt.Read(rawData, 0, rawData.Length);
                            var toDeserialize = rawData.SubArray(0, count - 1);
                            return Deserialize<T>(toDeserialize);
                        }
                    }
                }
            }
            return default(T);
        }

        #endregion
    }
}
