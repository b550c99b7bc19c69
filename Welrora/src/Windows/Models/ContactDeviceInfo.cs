using System;

namespace Welrora.Windows.Models
{
    /// <summary>
    /// A device of a contact and the public key messages are encrypted with for it.
    /// </summary>
    public class ContactDeviceInfo
    {
        public Guid Id { get; set; }

        public byte[] Key { get; set; }
    }
}
