/*
 * Describes one member of a message by id and login, with a read-only flag.
 */
using System;

namespace Welrora.Web.service.Entities.Dto
{
    [Serializable]
    public class MessageMemberDto
    {
        /// <summary>
        /// DeviceId
        /// </summary>
        public Guid Id { get; set; }
        public string Login { get; set; }
        public bool IsReadonly { get; set; }
    }
}
