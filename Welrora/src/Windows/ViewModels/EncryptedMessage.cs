/*
 * Pairs a string id with a payload of any type, both fixed by the constructor.
 */
using System;

namespace Welrora.Windows.ViewModels
{
    public class EncryptedMessage<T>
    {
        public EncryptedMessage(String id, T message)
        {
            Id = id;
            Message = message;
        }
        public string Id { get; private set; }
        public T Message { get; private set; }
    }
}
