/*
 * Describes a message with its owner, alias, timestamp, header and body bytes, and its member
 * entries.
 */
using System;
using System.Collections.Generic;

namespace Welrora.Web.service.Entities.Dto
{
    [Serializable]
    public class MessageWithMembersDto
    {
        #region Properties
        public Guid Id { get; set; }
        public Guid OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string MessageAlias { get; set; }
        public DateTime TimeStamp { get; set; }
        public byte[] Header { get; set; }
        public byte[] Body { get; set; }
        public IEnumerable<MessageMemberDto> Members { get; set; }

        #endregion
    }
}
