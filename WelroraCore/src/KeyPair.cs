/*
 * Holds the public and private RSA key blobs from Crypto.GenerateKeyPair; the constructor takes
 * the public one first.
 */
using System;

namespace Welrora.Core
{
    [Serializable]
    public class KeyPair
    {
        public KeyPair()
        {
        }

        public KeyPair(byte[] @public, byte[] @private)
        {
            Private = @private;
            Public = @public;
        }

        public byte[] Public { get; private set; }

        public byte[] Private { get; private set; }
    }
}
