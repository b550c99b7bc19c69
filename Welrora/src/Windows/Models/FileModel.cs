using System;

namespace Welrora.Windows.Models
{
    /// <summary>
    /// A file message kept in the local files list.
    /// </summary>
    [Serializable]
    public class FileModel
    {
        public Guid Id { get; set; }

        public string Alias { get; set; }

        public string CreatedBy { get; set; }

        public DateTime TimeStamp { get; set; }

        public Guid Owner { get; set; }

        public MessageMemberModel[] Members { get; set; }
    }
}
