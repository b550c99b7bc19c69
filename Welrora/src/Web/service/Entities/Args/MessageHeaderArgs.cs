/*
 * Pairs a device id with a raw header byte array, without credentials; arrays of it travel inside
 * the register and update requests.
 */
using System;

namespace Welrora.Web.service.Entities.Args
{
    [Serializable]
    public class MessageHeaderArgs
    {
        #region Fields

        #endregion
        #region Properties
        public Guid DeviceId { get; set; }
        public byte[] Header { get; set; }

        #endregion
        #region Constructors
        public MessageHeaderArgs() { }
        public MessageHeaderArgs(Guid deviceId, byte[] header)
        {
            DeviceId = deviceId;
            Header = header;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Prints only the device id, leaving out the header bytes.
        /// </summary>
        public override string ToString()
        {
            return DeviceId.ToString();
        }

        #endregion

    }
}
