using System;

namespace Welrora.Windows.Models
{
    /// <summary>
    /// A stored password: a message of MessageType.Password whose name is the message alias and
    /// whose login and password are the decrypted body.
    /// </summary>
    [Serializable]
    public class PasswordModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public Guid Owner { get; set; }

        public MessageMemberModel[] Members { get; set; }
    }
}
