using System;
using System.Collections.Generic;

namespace Welrora.Windows.Models
{
    /// <summary>
    /// A contact kept in the local contacts file, with the devices its messages are encrypted for.
    /// </summary>
    [Serializable]
    public class ContactModel
    {
        public Guid Id { get; set; }

        public string Login { get; set; }

        public bool Verified { get; set; }

        public List<DeviceModel> Devices { get; set; }
    }
}
