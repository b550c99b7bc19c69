/*
 * A user a message is shared with, and whether that user may only read it.
 */
using System;

namespace Welrora.Windows.Models
{
    [Serializable]
    public class MessageMemberModel
    {
        public Guid Id { get; set; }

        public string Login { get; set; }

        public bool IsReadonly { get; set; }
    }
}
