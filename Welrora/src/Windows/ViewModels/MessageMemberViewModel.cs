/*
 * Holds a member's id, login and read-only flag; its setters raise no change notifications.
 */
using System;

namespace Welrora.Windows.ViewModels
{
    public class MessageMemberViewModel : Common.BaseViewModel
    {
        public Guid Id { get; set; }
        public string Login { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
