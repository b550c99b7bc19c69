/*
 * Mutable holder for the current user's id, email, login, password bytes, entropy, device id and
 * verification flags, with no validation on any setter.
 */
using System;

namespace Welrora.Windows.Common
{
    public class SessionData
    {
        public Guid UserId { get; set; }

        public byte[] Entropy { get; set; }

        public string Email { get; set; }

        public string Login { get; set; }

        public byte[] Password { get; set; }

        public bool IsVerified { get; set; }

        public Guid DeviceId { get; set; }

        public bool IsDeviceVerified { get; set; }
    }
}
