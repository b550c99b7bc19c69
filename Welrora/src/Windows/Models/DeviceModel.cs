/*
 * A contact's device as stored in the contacts file: its public key, name, state and type.
 */
using System;
using Welrora.Windows.WelroraService;

namespace Welrora.Windows.Models
{
    [Serializable]
    public class DeviceModel
    {
        public Guid Id { get; set; }

        public byte[] Key { get; set; }

        public string Name { get; set; }

        public DeviceState State { get; set; }

        public DeviceType Type { get; set; }
    }
}
