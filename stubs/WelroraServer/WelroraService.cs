// Stand-in for the Welrora web service: the calls the client makes, done for real on data kept in
// memory. Requests are read with Welrora.Core as the client builds them: CryptedParams (JSON) for
// most calls, an XML document encrypted for the server's key for SaveLogin, AddContact and
// GetContacts. There is no e-mail service, so new accounts count as verified and device deletion
// takes effect at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Xml.Linq;
using Welrora.Core;
using Welrora.Core.Extensions;
using Welrora.Web.service.Entities.Args;
using Welrora.Web.service.Entities.Dto;
using Welrora.Windows.WelroraService;

namespace Welrora.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class WelroraService : IWelroraService
    {
        // The id under which a header encrypted for the server's own key is stored.
        private static readonly Guid AnyUser = Guid.Parse("a51ff10a-8730-4615-81ff-eccfe0a137c0");

        // Values of the client's LoginResultCode.
        private const byte Success = 1, LoginRequired = 4, WrongPassword = 16;

        private readonly byte[] _privateKey;
        // One entropy for every account, the same after a restart: the client keeps a part shared
        // by all logins ("any") under it.
        private readonly byte[] _entropy;
        private readonly List<User> _users = new List<User>();
        private readonly List<Device> _devices = new List<Device>();
        private readonly List<Message> _messages = new List<Message>();

        public WelroraService(byte[] privateKey)
        {
            _privateKey = privateKey;
            using (var sha = SHA256.Create())
            {
                _entropy = sha.ComputeHash(privateKey).Take(16).ToArray();
            }
        }

        #region Accounts

        public LoginResponse Login(LoginRequest request)
        {
            var param = new CryptedParams<Dictionary<string, string>, Dictionary<string, string>>(request.Body.crypted, _privateKey);
            var email = param.Request["email"];
            var user = FindUser(email);
            if (user == null)
            {
                user = new User { Id = Guid.NewGuid(), Email = email, PasswordHash = param.Request["password"], Login = string.Empty };
                _users.Add(user);
            }

            var response = new Dictionary<string, string> { { "login", null }, { "userId", null }, { "entropy", null } };
            if (user.PasswordHash != param.Request["password"])
            {
                response["resultCode"] = WrongPassword.ToString();
            }
            else
            {
                response["login"] = user.Login;
                response["userId"] = user.Id.ToString();
                response["entropy"] = _entropy.GetBase64();
                response["resultCode"] = (user.Login == string.Empty ? Success | LoginRequired : Success).ToString();
            }

            return new LoginResponse(new LoginResponseBody(param.GetResponse(response)));
        }

        public UpdateLoginResponse UpdateLogin(UpdateLoginRequest request)
        {
            var xml = ReadXml(request.Body.crypted);
            var user = Authenticate(xml);
            var login = (string)xml.Element("login");
            var taken = _users.Any(x => x != user && string.Equals(x.Login, login, StringComparison.OrdinalIgnoreCase));
            if (!taken)
                user.Login = login;

            return new UpdateLoginResponse(new UpdateLoginResponseBody(!taken));
        }

        public SearchContactsResponse SearchContacts(SearchContactsRequest request)
        {
            var result = new ArrayOfString();
            result.AddRange(_users.Where(x => x.Login != string.Empty && x.Login.IndexOf(request.Body.str ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0).Select(x => x.Login));
            return new SearchContactsResponse(new SearchContactsResponseBody(result));
        }

        public AddContactResponse AddContact(AddContactRequest request)
        {
            var xml = ReadXml(request.Body.crypted);
            var user = Authenticate(xml);
            var login = (string)xml.Element("contactLogin");
            var contact = _users.FirstOrDefault(x => x != user && x.Login != string.Empty && string.Equals(x.Login, login, StringComparison.OrdinalIgnoreCase));
            if (contact == null)
                return new AddContactResponse(new AddContactResponseBody(null));

            // Contacts go both ways: members re-key a message only for their own contacts.
            if (!user.Contacts.Contains(contact.Id))
                user.Contacts.Add(contact.Id);
            if (!contact.Contacts.Contains(user.Id))
                contact.Contacts.Add(user.Id);

            // The client keeps every device it is given here, so only verified ones are sent.
            var dto = ToContactDto(contact);
            dto.Devices = dto.Devices.Where(x => x.State == DeviceState.Verified).ToArray();
            return new AddContactResponse(new AddContactResponseBody(dto));
        }

        public GetContactsResponse GetContacts(GetContactsRequest request)
        {
            var user = Authenticate(ReadXml(request.Body.crypted));
            var contacts = new[] { user }.Concat(user.Contacts.Select(id => _users.First(x => x.Id == id)));
            return new GetContactsResponse(new GetContactsResponseBody(contacts.Select(ToContactDto).ToArray()));
        }

        #endregion

        #region Devices

        /// <summary>
        /// The device with this public key, or a new one: a user's first device is verified, a
        /// later one, or a deleted one that comes back, waits until a verified device approves it.
        /// </summary>
        public UpdatePublicKeyResponse UpdatePublicKey(UpdatePublicKeyRequest request)
        {
            var param = new CryptedParams<AuthDeviceArgs, DeviceDto>(request.Body.crypted, _privateKey);
            var user = Authenticate(param.Request);
            var device = _devices.FirstOrDefault(x => x.UserId == user.Id && x.Key == param.Request.PublicKey);
            if (device == null)
            {
                device = new Device
                {
                    Id = Guid.NewGuid(),
                    UserId = user.Id,
                    Key = param.Request.PublicKey,
                    Name = param.Request.DeviceName,
                    State = _devices.Any(x => x.UserId == user.Id) ? DeviceState.Unverified : DeviceState.Verified
                };
                _devices.Add(device);
            }
            else if (device.State == DeviceState.Deleted)
            {
                // A deleted device that signs in again waits for a verified device's approval.
                device.State = DeviceState.Unverified;
            }

            return new UpdatePublicKeyResponse(new UpdatePublicKeyResponseBody(param.GetResponse(ToDeviceDto(device))));
        }

        public GetDevicesResponse GetDevices(GetDevicesRequest request)
        {
            var param = new CryptedParams<AuthArgs, DeviceDto[]>(request.Body.crypted, _privateKey);
            var user = Authenticate(param.Request);
            var devices = _devices.Where(x => x.UserId == user.Id && x.State != DeviceState.Deleted);
            return new GetDevicesResponse(new GetDevicesResponseBody(param.GetResponse(devices.Select(ToDeviceDto).ToArray())));
        }

        public GetUnverifiedDevicesResponse GetUnverifiedDevices(GetUnverifiedDevicesRequest request)
        {
            var param = new CryptedParams<AuthArgs, DeviceDto[]>(request.Body.crypted, _privateKey);
            var user = Authenticate(param.Request);
            var devices = _devices.Where(x => x.UserId == user.Id && x.State == DeviceState.Unverified);
            return new GetUnverifiedDevicesResponse(new GetUnverifiedDevicesResponseBody(param.GetResponse(devices.Select(ToDeviceDto).ToArray())));
        }

        public UpdateDeviceStatusResponse UpdateDeviceStatus(UpdateDeviceStatusRequest request)
        {
            var param = new CryptedParams<AuthDeviceArgs, DeviceDto>(request.Body.crypted, _privateKey);
            var user = Authenticate(param.Request);
            var device = _devices.FirstOrDefault(x => x.Id == param.Request.DeviceId && x.UserId == user.Id);
            if (device == null)
                throw new FaultException("Unknown device.");

            device.State = (DeviceState)param.Request.DeviceState;
            return new UpdateDeviceStatusResponse();
        }

        public int GetMessagesCount(Guid deviceId)
        {
            return _messages.Count(x => x.Headers.ContainsKey(deviceId));
        }

        /// <summary>
        /// Headers of the source device's messages that the target device has no header for yet,
        /// so that repeated calls with AddMessageHeaders in between end with an empty batch.
        /// </summary>
        public GetSourceDeviceMessageHeadersResponse GetSourceDeviceMessageHeaders(GetSourceDeviceMessageHeadersRequest request)
        {
            var body = request.Body;
            var headers = _messages
                .Where(x => x.Headers.ContainsKey(body.sourceDeviceId) && !x.Headers.ContainsKey(body.targetDeviceId))
                .Take(body.count)
                .Select(x => new LightMessageHeaderDto { MessageId = x.Id, Value = x.Headers[body.sourceDeviceId] })
                .ToArray();
            return new GetSourceDeviceMessageHeadersResponse(new GetSourceDeviceMessageHeadersResponseBody(headers));
        }

        public AddMessageHeadersResponse AddMessageHeaders(AddMessageHeadersRequest request)
        {
            var body = request.Body;
            if (!_devices.Any(x => x.Id == body.deviceId && x.UserId == body.userId))
                throw new FaultException("Unknown device.");

            foreach (var header in body.headers ?? new LightMessageHeaderDto[0])
            {
                var message = _messages.FirstOrDefault(x => x.Id == header.MessageId);
                if (message != null)
                    message.Headers[body.deviceId] = header.Value;
            }

            return new AddMessageHeadersResponse();
        }

        #endregion

        #region Messages

        public RegisterMessageResponse RegisterMessage(RegisterMessageRequest request)
        {
            var param = new CryptedParams<RegisterMessageArgs>(request.Body.crypted, _privateKey);
            var user = Authenticate(param.Request);
            var sender = _devices.FirstOrDefault(x => x.Id == param.Request.DeviceId && x.UserId == user.Id);
            if (sender == null)
                throw new FaultException("Unknown device.");

            var message = new Message
            {
                Id = Guid.NewGuid(),
                OwnerId = user.Id,
                Type = param.Request.MessageType,
                Name = param.Request.MessageName,
                Body = param.Request.MessageBody,
                Headers = param.Request.Headers.ToDictionary(x => x.DeviceId, x => x.Header)
            };
            message.History.Add(new MessageHistoryDto { Login = user.Login, TimeStamp = DateTime.UtcNow });
            message.Changed = DateTime.UtcNow;
            _messages.Add(message);

            return new RegisterMessageResponse(new RegisterMessageResponseBody(message.Id.ToString()));
        }

        /// <summary>
        /// The header for the device and the body; no header when the device has none, and null for
        /// an unknown id.
        /// </summary>
        public GetMessageResponse GetMessage(GetMessageRequest request)
        {
            var message = FindMessage(request.Body.messageId);
            DeviceMessageDto result = null;
            if (message != null)
            {
                byte[] header;
                message.Headers.TryGetValue(request.Body.deviceId, out header);
                result = new DeviceMessageDto { Header = header, Body = message.Body };
            }

            return new GetMessageResponse(new GetMessageResponseBody(result));
        }

        /// <summary>
        /// A message encrypted for any user is opened once with the server's key.
        /// </summary>
        public ReadMessageResponse ReadMessage(ReadMessageRequest request)
        {
            var message = FindMessage(request.Body.messageId);
            var result = new ReadMessageResult { Code = ReadMessageCode.Error };
            byte[] header;
            if (message != null && message.Headers.TryGetValue(AnyUser, out header))
            {
                if (message.Read)
                {
                    result.Code = ReadMessageCode.ReadedBefore;
                }
                else
                {
                    result.Message = Crypto.Dencrypt<string>(new CryptedData(header, message.Body), _privateKey);
                    result.Code = ReadMessageCode.Success;
                    message.Read = true;
                }
            }

            return new ReadMessageResponse(new ReadMessageResponseBody(result));
        }

        public GetMessagesWithMembersResponse GetMessagesWithMembers(GetMessagesWithMembersRequest request)
        {
            var param = new CryptedParams<GetMessagesWithMembersArgs, MessageWithMembersDto[]>(request.Body.crypted, _privateKey);
            var args = param.Request;
            Authenticate(args);

            var messages = _messages
                .Where(x => x.Type == args.MessageType && x.Headers.ContainsKey(args.DeviceId) && (args.LastUpdate == null || x.Changed > args.LastUpdate.Value.ToUniversalTime()))
                .Select(x => new MessageWithMembersDto
                {
                    Id = x.Id,
                    OwnerId = x.OwnerId,
                    OwnerName = _users.First(u => u.Id == x.OwnerId).Login,
                    MessageAlias = x.Name,
                    TimeStamp = x.History[0].TimeStamp,
                    Header = x.Headers[args.DeviceId],
                    Body = x.Body,
                    Members = Members(x).Select(u => new MessageMemberDto { Id = u.Id, Login = u.Login, IsReadonly = u.Id == x.OwnerId }).ToArray()
                })
                .ToArray();

            return new GetMessagesWithMembersResponse(new GetMessagesWithMembersResponseBody(param.GetResponse(messages)));
        }

        /// <summary>
        /// Changes the alias, and the body and headers when they are given, by a member.
        /// </summary>
        public UpdateMessageResponse UpdateMessage(UpdateMessageRequest request)
        {
            var args = new CryptedParams<UpdateMessageArgs>(request.Body.crypted, _privateKey).Request;
            var user = Authenticate(args);
            var message = _messages.FirstOrDefault(x => x.Id == args.Id);
            if (message == null || !Members(message).Contains(user))
                throw new FaultException("Unknown message.");

            message.Name = args.Alias;
            if (args.Body != null)
                message.Body = args.Body;
            if (args.Headers != null)
                message.Headers = args.Headers.ToDictionary(x => x.DeviceId, x => x.Header);
            message.History.Add(new MessageHistoryDto { Login = user.Login, TimeStamp = DateTime.UtcNow });
            message.Changed = DateTime.UtcNow;

            return new UpdateMessageResponse();
        }

        public DeleteMessageResponse DeleteMessage(DeleteMessageRequest request)
        {
            var args = new CryptedParams<MessageArgs>(request.Body.crypted, _privateKey).Request;
            var user = Authenticate(args);
            if (_messages.RemoveAll(x => x.Id == args.MessageId && x.OwnerId == user.Id) == 0)
                throw new FaultException("Unknown message.");

            return new DeleteMessageResponse();
        }

        public GetMessageHistoryResponse GetMessageHistory(GetMessageHistoryRequest request)
        {
            var args = new CryptedParams<MessageArgs>(request.Body.crypted, _privateKey).Request;
            var user = Authenticate(args);
            var message = _messages.FirstOrDefault(x => x.Id == args.MessageId);
            if (message == null || !Members(message).Contains(user))
                throw new FaultException("Unknown message.");

            return new GetMessageHistoryResponse(new GetMessageHistoryResponseBody(message.History.ToArray()));
        }

        #endregion

        #region Helpers

        private User FindUser(string email)
        {
            return _users.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        private User Authenticate(AuthArgs args)
        {
            return Authenticate(args.Email, args.PasswordHash);
        }

        private User Authenticate(XElement xml)
        {
            return Authenticate((string)xml.Element("email"), (string)xml.Element("password"));
        }

        private User Authenticate(string email, string passwordHash)
        {
            var user = FindUser(email);
            if (user == null || user.PasswordHash != passwordHash)
                throw new FaultException("Wrong e-mail or password.");

            return user;
        }

        private XElement ReadXml(byte[] crypted)
        {
            return XDocument.Parse(Crypto.Dencrypt<string>(crypted, _privateKey)).Root;
        }

        private Message FindMessage(string id)
        {
            Guid messageId;
            return Guid.TryParse(id, out messageId) ? _messages.FirstOrDefault(x => x.Id == messageId) : null;
        }

        /// <summary>
        /// The users with a device that the message has a header for.
        /// </summary>
        private IEnumerable<User> Members(Message message)
        {
            var userIds = _devices.Where(x => message.Headers.ContainsKey(x.Id)).Select(x => x.UserId).Distinct().ToList();
            return _users.Where(x => userIds.Contains(x.Id));
        }

        private ContactDto ToContactDto(User user)
        {
            return new ContactDto
            {
                Id = user.Id,
                Login = user.Login,
                Verified = true,
                Devices = _devices.Where(x => x.UserId == user.Id).Select(ToDeviceDto).ToArray()
            };
        }

        private static DeviceDto ToDeviceDto(Device device)
        {
            return new DeviceDto { Id = device.Id, Key = device.Key, Name = device.Name, State = device.State, Type = DeviceType.Windows };
        }

        private class User
        {
            public Guid Id;
            public string Email;
            public string PasswordHash;
            public string Login;
            public readonly List<Guid> Contacts = new List<Guid>();
        }

        private class Device
        {
            public Guid Id;
            public Guid UserId;
            public string Key;
            public string Name;
            public DeviceState State;
        }

        private class Message
        {
            public Guid Id;
            public Guid OwnerId;
            public int Type;
            public string Name;
            public byte[] Body;
            public Dictionary<Guid, byte[]> Headers;
            public bool Read;
            public DateTime Changed;
            public readonly List<MessageHistoryDto> History = new List<MessageHistoryDto>();
        }

        #endregion
    }
}
