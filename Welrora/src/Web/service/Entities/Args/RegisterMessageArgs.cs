/*
 * Request arguments for sending a new message: credentials, a device id, header entries each tied
 * to a device id, the body bytes, a type and an optional name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrora.Web.service.Entities.Args
{
    [Serializable]
    public class RegisterMessageArgs : AuthArgs
    {
        #region Fields
        #endregion
        #region Properties
        public Guid DeviceId { get; set; }
        public MessageHeaderArgs[] Headers { get; set; }
        public byte[] MessageBody { get; set; }
        /// <summary>
        /// Either 0(chat) or 1(file)
        /// </summary>
        public int MessageType { get; set; }
        public string MessageName { get; set; }

        #endregion
        #region Constructors
        public RegisterMessageArgs() { }

        public RegisterMessageArgs(string email, byte[] password, Guid deviceId, IEnumerable<MessageHeaderArgs> headers,
            byte[] body, int type, string name = null) : base(email, password)
        {
            DeviceId = deviceId;
            // ToArray copies the sequence, so later changes to the caller's collection do not
            // reach this object; a null sequence throws ArgumentNullException.
            Headers = headers.ToArray();
            MessageBody = body;
            MessageType = type;
            MessageName = name;
        }
        #endregion

        #region Methods

        #endregion
    }
}
