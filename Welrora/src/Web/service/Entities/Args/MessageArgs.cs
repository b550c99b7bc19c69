/*
 * Identifies a single message by id, together with the inherited credentials whose password the
 * base constructor encodes from raw bytes.
 */
using System;

namespace Welrora.Web.service.Entities.Args
{
    [Serializable]
    public class MessageArgs : AuthArgs
    {
        #region Fields
        #endregion
        #region Properties
        public Guid MessageId { get; set; }

        #endregion
        #region Constructors
        public MessageArgs() { }

        public MessageArgs(string email, byte[] password, Guid messageId) : base(email, password)
        {
            MessageId = messageId;
        }
        #endregion

        #region Methods

        #endregion
    }
}
