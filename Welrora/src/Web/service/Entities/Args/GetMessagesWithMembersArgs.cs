/*
 * Request arguments that add a device id, a message type and an optional last-update time to the
 * inherited credentials; the full constructor passes the raw password to the base, which encodes
 * it.
 */
using System;

namespace Welrora.Web.service.Entities.Args
{
    [Serializable]
    public class GetMessagesWithMembersArgs : AuthArgs
    {
        #region Fields
        #endregion
        #region Properties
        public Guid DeviceId { get; set; }
        /// <summary>
        /// Either chat(0) or file(1)
        /// </summary>
        public int MessageType { get; set; }
        /// <summary>
        /// Nullable, so a request can be built without any time.
        /// </summary>
        public DateTime? LastUpdate { get; set; }

        #endregion
        #region Constructors
        public GetMessagesWithMembersArgs() { }

        public GetMessagesWithMembersArgs(string email, byte[] password, Guid deviceId, int messageType,
            DateTime? lastUpdate) : base(email, password)
        {
            DeviceId = deviceId;
            MessageType = messageType;
            LastUpdate = lastUpdate;
        }
        #endregion

        #region Methods

        #endregion
    }
}
