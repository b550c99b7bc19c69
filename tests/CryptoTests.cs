/*
 * Exercises Welrora.Core's encryption. Crypto encrypts a body under a session key and writes one
 * header per recipient public key, keyed by a Guid, which only the matching private key opens. The
 * tests round-trip text and bytes through ToBytes and Parse, re-wrap a known session key for a new
 * recipient, reuse a session key so that an old header opens a new body, and pass a request and
 * its response through CryptedParams between a client and a server key pair. The three key pairs
 * are generated once for the whole class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Welrora.Core;
using Xunit;

namespace Welrora.Tests
{
    public class CryptoTests
    {
        private static readonly KeyPair First = Crypto.GenerateKeyPair();
        private static readonly KeyPair Second = Crypto.GenerateKeyPair();
        private static readonly KeyPair Stranger = Crypto.GenerateKeyPair();

        private static Dictionary<Guid, byte[]> Recipients()
        {
            return new Dictionary<Guid, byte[]> { { Guid.NewGuid(), First.Public }, { Guid.NewGuid(), Second.Public } };
        }

        [Fact]
        public void TextAndBytesWrittenAndParsedOpenForEachRecipientOnly()
        {
            // 5000 bytes of varied values: x * 7 wraps to one byte, so x = 40 gives 280 - 256 =
            // 24.
            var file = Enumerable.Range(0, 5000).Select(x => (byte)(x * 7)).ToArray();
            // Each payload goes through ToBytes and Parse, so the written byte form is tested as
            // well as the objects in memory.
            var text = CryptedData.Parse(Crypto.Encrypt("secret text", Recipients()).ToBytes());
            var bytes = CryptedData.Parse(Crypto.Encrypt(file, Recipients()).ToBytes());

            Assert.Equal(2, text.Headers.Count);
            // First and Last assume that the parsed headers come back in the order Recipients
            // added them, First.Public and then Second.Public.
            Assert.Equal("secret text", Crypto.Dencrypt<string>(new CryptedData(text.Headers.Values.First(), text.Body), First.Private));
            Assert.Equal("secret text", Crypto.Dencrypt<string>(new CryptedData(text.Headers.Values.Last(), text.Body), Second.Private));
            Assert.Equal(file, Crypto.Dencrypt<byte[]>(new CryptedData(bytes.Headers.Values.Last(), bytes.Body), Second.Private));

            // Mono's RSA may "open" a foreign header into a key of the wrong size and throw, where
            // Windows refuses it; either way the stranger does not get the text.
            string strangers = null;
            try
            {
                strangers = Crypto.Dencrypt<string>(new CryptedData(text.Headers.Values.First(), text.Body), Stranger.Private);
            }
            catch (CryptographicException)
            {
            }
            Assert.NotEqual("secret text", strangers);
        }

        [Fact]
        public void HeaderOnlyEncryptionGivesTheNewDeviceTheSameSessionKey()
        {
            var message = Crypto.Encrypt("for the first device", First.Public);
            var source = new CryptedData(message.Headers.Values.Single(), null);
            // With a null body, Dencrypt only opens the header; the assert below shows that this
            // sets source.SessionKey.
            Crypto.Dencrypt<byte[]>(source, First.Private);

            // A null body with an explicit session key gives a header for Second alone and no
            // body, as when a new device is given access to an existing message.
            var approved = Crypto.Encrypt<byte[]>(null, source.SessionKey, new Dictionary<Guid, byte[]> { { Guid.NewGuid(), Second.Public } });

            Assert.Null(approved.Body);
            Assert.Equal(message.SessionKey, source.SessionKey);
            // Second's new header opens the original body, which was never encrypted again.
            Assert.Equal("for the first device", Crypto.Dencrypt<string>(new CryptedData(approved.Headers.Values.Single(), message.Body), Second.Private));
        }

        [Fact]
        public void RecryptAndEncryptWithTheSessionKeyLetTheOldHeaderOpenTheNewBody()
        {
            var original = Crypto.Encrypt(Encoding.UTF8.GetBytes("first version"), First.Public);
            var header = original.Headers.Values.Single();

            // Recrypt opens the old header with First.Private and encrypts the new bytes under the
            // same session key, so the old header stays valid for the new body.
            var edited = Crypto.Recrypt(Encoding.UTF8.GetBytes("second version"), header, First.Private);
            // An empty recipient map gives a body under the given session key and no headers; the
            // old header still opens it.
            var saved = Crypto.Encrypt("third version", original.SessionKey, new Dictionary<Guid, byte[]>());

            Assert.Equal(original.SessionKey, edited.SessionKey);
            Assert.Equal("second version", Encoding.UTF8.GetString(Crypto.Dencrypt<byte[]>(new CryptedData(header, edited.Body), First.Private)));
            Assert.Equal("third version", Crypto.Dencrypt<string>(new CryptedData(header, saved.Body), First.Private));
        }

        [Fact]
        public void CryptedParamsRequestIsReadByTheServerAndItsResponseByTheClient()
        {
            var server = Crypto.GenerateKeyPair();
            var client = new CryptedParams<Dictionary<string, string>, Dictionary<string, string>>(
                new Dictionary<string, string> { { "email", "a@b.cd" } }, server.Public);

            // The server side is built from the encrypted request and the server's private key,
            // while the client side was built from the plain request and the public key.
            var onServer = new CryptedParams<Dictionary<string, string>, Dictionary<string, string>>(client.GetRequest(), server.Private);
            Assert.Equal("a@b.cd", onServer.Request["email"]);

            // No key pair was ever generated for the client, yet the reply from the server object
            // is read back by SetResponse on the same client object that made the request.
            client.SetResponse(onServer.GetResponse(new Dictionary<string, string> { { "login", "ann" } }));
            Assert.Equal("ann", client.Response["login"]);
        }
    }
}
