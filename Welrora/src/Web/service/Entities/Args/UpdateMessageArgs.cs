/*
 * Request arguments for changing an existing message by id, with a new alias, body and header
 * entries.
 */
using System;

namespace Welrora.Web.service.Entities.Args
{
    [Serializable]
    public class UpdateMessageArgs : AuthArgs
    {
        #region Fields
        #endregion
        #region Properties
        public Guid Id { get; set; }
        public string Alias { get; set; }
        public byte[] Body { get; set; }
        /// <summary>
        /// Дельта событий
        /// </summary>
        public MessageHeaderArgs[] Headers { get; set; }

        #endregion
        #region Constructors
        public UpdateMessageArgs() { }

        /// <summary>
        /// Sets only the credentials; Id, Alias, Body and Headers must be assigned afterwards
        /// through their setters.
        /// </summary>
        public UpdateMessageArgs(string email, byte[] password) : base(email, password) { }
        #endregion

        #region Methods

        #endregion
    }
}
