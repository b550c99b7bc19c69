/*
 * Encrypts and decrypts byte arrays with Windows DPAPI through ProtectedData, tied to the current
 * user account. The one-argument overloads pass a shared default entropy, so data protected that
 * way must also be unprotected that way.
 */
using System.Security.Cryptography;

namespace Welrora.Windows.Utilities
{
    public class Dpapi
    {
        private static byte[] _defaultEntropy = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public static byte[] Protect(byte[] data)
        {
            return Protect(data, _defaultEntropy);
        }
        public static byte[] Protect(byte[] data, byte[] entropy)
        {
            try
            {
                return ProtectedData.Protect(data, entropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                // A CryptographicException becomes null, so callers must check for null rather
                // than catch.
                return null;
            }
        }
        public static byte[] Unprotect(byte[] data)
        {
            return Unprotect(data, _defaultEntropy);
        }
        public static byte[] Unprotect(byte[] data, byte[] entropy)
        {
            try
            {
                return ProtectedData.Unprotect(data, entropy, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                // Reached when the data was protected under another user or with different
                // entropy.
                return null;
            }
        }
    }
}
