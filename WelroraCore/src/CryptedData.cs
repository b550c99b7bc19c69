/*
 * Packs a hybrid-encrypted message into one byte array and back. The array holds a 4-byte header
 * count, then each RSA-wrapped session key, then the symmetric ciphertext. Crypto.Encrypt fills an
 * instance and ToBytes flattens it, while Parse rebuilds one that Crypto.Dencrypt tries header by
 * header.
 */
using System;
using System.Collections.Generic;
using Welrora.Core.Extensions;

namespace Welrora.Core
{
    public class CryptedData
    {
        public CryptedData() { }

        public CryptedData(byte[] header, byte[] body)
        {
            Headers = new Dictionary<Guid, byte[]> {{Guid.Empty, header}};
            Body = body;
        }

        public byte[] SessionKey { get; set; }

        public Dictionary<Guid, byte[]> Headers { get; set; }

        public byte[] Body { get; set; }

        public byte[] ToBytes()
        {
            var result = BitConverter.GetBytes(Headers.Count);
            foreach (var header in Headers)
            {
                // Header lengths are not written, so Parse can only recover headers that are
                // exactly 256 bytes, the size of a 2048-bit RSA ciphertext.
                result = result.AddArray(header.Value, 0, header.Value.Length - 1);
            }

            return result.AddArray(Body, 0, Body.Length - 1);
        }

        public static CryptedData Parse(byte[] message)
        {
            var result = new CryptedData();
            var headersCount = BitConverter.ToInt32(message, 0);
            result.Headers = new Dictionary<Guid, byte[]>(headersCount);
            int start;
            byte[] header;
            for (var i = 0; i < headersCount; i++)
            {
                // Headers sit back to back after the count: with 2 headers they cover bytes 4..259
                // and 260..515, and the body starts at 516.
                start = 4 + 256 * i;
                header = message.SubArray(start, start + 256 - 1);
                // The ids given at encryption are not in the bytes, so each header gets a fresh
                // random Guid.
                result.Headers.Add(Guid.NewGuid(), header);
            }
            start = 4 + 256 * headersCount;
            result.Body = message.SubArray(start, message.Length - 1);
            return result;
        }
    }
}
