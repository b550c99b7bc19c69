/*
 * Wraps the WelroraServiceSoapClient so that each method builds a request, calls one SOAP
 * operation and returns the outcome as a ServerResponse instead of throwing. Authenticated calls
 * pack email, password and arguments in one of two ways: into a CryptedParams built with
 * App.Storage.Keys.ServerPublicKey, or into an XML message passed to Crypto.Encrypt with that key.
 * The static Request and RequestAsync helpers catch any exception from the call and store it as
 * the response error, so callers check Error before using the value. Typed replies go back through
 * CryptedParams.SetResponse and are then read from Response, or the returned DTOs are mapped into
 * Models classes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Welrora.Core;
using Welrora.Core.Extensions;
using Welrora.Web.service.Entities.Args;
using Welrora.Windows.WelroraService;
using MessageWithMembersDto = Welrora.Web.service.Entities.Dto.MessageWithMembersDto;

namespace Welrora.Windows.Common.Service
{
    /// <summary>
    /// One SOAP client is created per Service object and is used by all of its calls, including
    /// those run on background tasks.
    /// </summary>
    public class Service
    {
        private readonly WelroraServiceSoapClient _service = new WelroraServiceSoapClient();

        /// <summary>
        /// Credentials travel as a string dictionary, with the password hash as Base64 text, and
        /// the reply is read back as a dictionary keyed by field name.
        /// </summary>
        public ServerResponse<LoginResult> Login(string email, byte[] passwordHash, string lang)
        {
            var cryptedParams = new CryptedParams<Dictionary<string, string>, Dictionary<string, string>>(new Dictionary<string, string>
            {
                {"email", email},
                {"language", lang},
                {"password", passwordHash.GetBase64()}
            },
                App.Storage.Keys.ServerPublicKey);

            // GetRequest runs inside the lambda, so a failure while building the request is
            // reported through response.Error, just like a transport failure.
            var response = Request(() => _service.Login(cryptedParams.GetRequest()));

            if (response.Error != null)
                return new ServerResponse<LoginResult>(response.Error);

            // Response is read only after SetResponse has been given the raw reply.
            cryptedParams.SetResponse(response.Response);

            var login = cryptedParams.Response["login"];
            // A null userId becomes Guid.Empty and a null entropy stays null. A present but
            // malformed value makes Guid.Parse or Convert.FromBase64String throw out of this
            // method, because this parsing sits outside Request.
            var userId = cryptedParams.Response["userId"] == null ? Guid.Empty : Guid.Parse(cryptedParams.Response["userId"]);
            var entropy = cryptedParams.Response["entropy"] == null ? null: Convert.FromBase64String(cryptedParams.Response["entropy"]);
            // The code is parsed as an int and then narrowed to byte before the enum cast. "3"
            // gives 3, while under the default unchecked context 259 keeps only its low eight bits
            // and also gives 3. A missing code makes int.Parse throw to the caller.
            var resultCode = (LoginResultCode)((byte)int.Parse(cryptedParams.Response["resultCode"]));

            return new ServerResponse<LoginResult>(new LoginResult
            {
                Id = userId,
                Login = login,
                Entropy = entropy,
                ResultCode = resultCode
            });
        }

        
        /// <summary>
        /// Follows the same request and reply steps as Login, but with typed AuthDeviceArgs, and
        /// the DeviceDto reply is returned unchanged.
        /// </summary>
        public ServerResponse<DeviceDto> UpdatePublicKey(string email, byte[] passwordHash, byte[] publicKey, string deviceName)
        {
            var cryptedParams = new CryptedParams<AuthDeviceArgs, DeviceDto>(new AuthDeviceArgs(email, passwordHash, publicKey, deviceName), App.Storage.Keys.ServerPublicKey);
            var response = Request(() => _service.UpdatePublicKey(cryptedParams.GetRequest()));
            if(response.Error != null)
            return new ServerResponse<DeviceDto>(response.Error);
            cryptedParams.SetResponse(response.Response);
            return new ServerResponse<DeviceDto>(cryptedParams.Response);
        }

        /// <summary>
        /// Runs func synchronously and turns an exception of any type into a failed ServerResponse;
        /// nothing is rethrown.
        /// </summary>
        public static ServerResponse<T> Request<T>(Func<T> func)
        {
            try
            {
                var result = func();
                return new ServerResponse<T>(result);
            }
            catch (Exception x)
            {
                return new ServerResponse<T>(x);
            }
        }

        /// <summary>
        /// Variant for operations with no result; success is a ServerResponse with no error.
        /// </summary>
        public static ServerResponse Request(Action action)
        {
            try
            {
                action();
                return new ServerResponse();
            }
            catch (Exception x)
            {
                return new ServerResponse(x);
            }
        }

        /// <summary>
        /// Because the task body catches every exception, the returned task completes normally and
        /// any failure is found in its ServerResponse.
        /// </summary>
        public static Task<ServerResponse> RequestAsync(Action action)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    action();
                    return new ServerResponse();
                }
                catch (Exception x)
                {
                    return new ServerResponse(x);
                }
            });
        }

        /// <summary>
        /// The caller awaits the task and then checks the ServerResponse error before reading the
        /// result.
        /// </summary>
        public static Task<ServerResponse<T>> RequestAsync<T>(Func<T> func)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var result = func();
                    return new ServerResponse<T>(result);
                }
                catch (Exception x)
                {
                    return new ServerResponse<T>(x);
                }
            });
        }

        public ServerResponse<bool> SaveLogin(string email, byte[] password, string login)
        {
            var body = new XDocument
                (
                    new XElement("message",
                        new XElement("email", email),
                        new XElement("password", password.GetBase64()),
                        new XElement("login", login)
                    )
                );

            // Encryption runs before Request, so an exception from Crypto.Encrypt reaches the
            // caller instead of becoming a response error.
            var encrypted = Crypto.Encrypt(body.ToString(), App.Storage.Keys.ServerPublicKey);

            return Request(() => _service.UpdateLogin(encrypted.ToBytes()));
        }

        public Task<ServerResponse<Models.ContactModel>> AddContact(string email, byte[] password, string contactLogin)
        {
            var body = new XDocument
                (
                    new XElement("message",
                        new XElement("email", email),
                        new XElement("password", password.GetBase64()),
                        new XElement("contactLogin", contactLogin)
                    )
                );

            // The body is encrypted on the calling thread, before the task starts; only the SOAP
            // call and the mapping run inside the task.
            var encrypted = Crypto.Encrypt(body.ToString(), App.Storage.Keys.ServerPublicKey);

            return RequestAsync(() =>
            {
                var result = _service.AddContact(encrypted.ToBytes());
                // Mapping runs inside RequestAsync, so a malformed Base64 device key comes back as
                // a response error. A null Devices list becomes an empty list, and a null Key
                // stays null.
                return new Models.ContactModel
                {
                    Id = result.Id,
                    Login = result.Login,
                    Verified = result.Verified,
                    Devices = result.Devices != null ? result.Devices.Select(x => new Models.DeviceModel()
                    {
                        Id = x.Id,
                        Key = x.Key != null ? Convert.FromBase64String(x.Key) : null,
                        Name = x.Name,
                        State = x.State,
                        Type = x.Type
                    }).ToList() : new List<Models.DeviceModel>()
                };
            });
        }

        public ServerResponse<Models.ContactModel[]> GetContacts(string email, byte[] password, DateTime? lastUpdate)
        {
            // A null lastUpdate produces an empty lastUpdate element. Otherwise the value is
            // converted to UTC and formatted with the invariant culture, so the text does not
            // depend on the machine locale.
            var body = new XDocument
                (
                    new XElement("message",
                        new XElement("email", email),
                        new XElement("password", password.GetBase64()),
                        new XElement("lastUpdate", lastUpdate?.ToUniversalTime().ToString(CultureInfo.InvariantCulture))
                    )
                );

            var encrypted = Crypto.Encrypt(body.ToString(), App.Storage.Keys.ServerPublicKey);

            return Request(() =>
            {
                // If the service returns null, Select throws inside Request, which turns that into
                // an error response.
                var result = _service.GetContacts(encrypted.ToBytes());
                return result.Select(contact => new Models.ContactModel
                {
                    Id = contact.Id,
                    Login = contact.Login,
                    Verified = contact.Verified,
                    Devices =
                        contact.Devices != null
                            ? contact.Devices.Select(
                                y => new Models.DeviceModel
                                {
                                    Id = y.Id,
                                    Key = y.Key != null ? Convert.FromBase64String(y.Key) : null,
                                    Name = y.Name,
                                    State = y.State,
                                    Type = y.Type
                                })
                                .ToList()
                            : new List<Models.DeviceModel>()
                }).ToArray();
            });
        }

        public ServerResponse<MessageWithMembersDto[]> GetMessagesWithMembers(string email, byte[] password, Guid deviceId,
            MessageType messageType, DateTime? lastUpdate)
        {
            // The message type is sent as its integer value, and the decrypted array is returned
            // without further mapping.
            var cryptedParams = new CryptedParams<GetMessagesWithMembersArgs, MessageWithMembersDto[]>
                (new GetMessagesWithMembersArgs(email, password, deviceId, (int)messageType, lastUpdate), App.Storage.Keys.ServerPublicKey);

            var response = Request(() => _service.GetMessagesWithMembers(cryptedParams.GetRequest()));
            if (response.Error != null)
                return new ServerResponse<MessageWithMembersDto[]>(response.Error);

            cryptedParams.SetResponse(response.Response);

            return new ServerResponse<MessageWithMembersDto[]>(cryptedParams.Response);
        }

        public Task<ServerResponse> DeleteMessage(string email, byte[] password, Guid messageId)
        {
            var cryptedParams = new CryptedParams<MessageArgs>
                (new MessageArgs(email, password, messageId), 
                App.Storage.Keys.ServerPublicKey);
            
            // The arguments are built on the calling thread, while GetRequest and the SOAP call
            // run on the task.
            return RequestAsync(() => _service.DeleteMessage(cryptedParams.GetRequest()));
        }

        public ServerResponse<String> RegisterMessage(string email, byte[] password,
            CryptedData data, MessageType messageType, string messageName = null)
        {
            // The sending device is read from App.SessionData.DeviceId rather than passed as a
            // parameter, and each header key/value pair becomes a MessageHeaderArgs.
            var cryptedParams = new CryptedParams<RegisterMessageArgs>(
                new RegisterMessageArgs(email, password,
                    App.SessionData.DeviceId,
                    data.Headers.Select(x => new MessageHeaderArgs(x.Key, x.Value)),
                    data.Body, (int) messageType, messageName), App.Storage.Keys.ServerPublicKey);

            return Request(() => _service.RegisterMessage(cryptedParams.GetRequest()));
        }

        public ServerResponse<Models.DeviceModel[]> GetDevices(string email, byte[] password)
        {
            var cryptedParams = new CryptedParams<AuthArgs, DeviceDto[]>(new AuthArgs(email, password), App.Storage.Keys.ServerPublicKey);
            var response = Request(() => _service.GetDevices(cryptedParams.GetRequest()));
            if(response.Error != null)
                return new ServerResponse<Models.DeviceModel[]>(response.Error);

            cryptedParams.SetResponse(response.Response);

            // This mapping sits outside Request, so a Base64 decoding exception on a device key
            // reaches the caller.
            return new ServerResponse<Models.DeviceModel[]>(cryptedParams.Response.Select(x => new Models.DeviceModel
            {
                Id = x.Id,
                Key = x.Key != null ? Convert.FromBase64String(x.Key) : null,
                Name = x.Name,
                State = x.State,
                Type = x.Type
            }).ToArray());
        }

        /// <summary>
        /// Follows the same steps and mapping as GetDevices, against the unverified-devices
        /// operation.
        /// </summary>
        public ServerResponse<Models.DeviceModel[]> GetUnverifiedDevices(string email, byte[] password)
        {
            var cryptedParams = new CryptedParams<AuthArgs, DeviceDto[]>(new AuthArgs(email, password), App.Storage.Keys.ServerPublicKey);

            var response = Request(() => _service.GetUnverifiedDevices(cryptedParams.GetRequest()));
            if (response.Error != null)
                return new ServerResponse<Models.DeviceModel[]>(response.Error);

            cryptedParams.SetResponse(response.Response);

            return new ServerResponse<Models.DeviceModel[]>(cryptedParams.Response.Select(x => new Models.DeviceModel
            {
                Id = x.Id,
                Key = x.Key != null ? Convert.FromBase64String(x.Key) : null,
                Name = x.Name,
                State = x.State,
                Type = x.Type
            }).ToArray());
        }

        public ServerResponse<DeviceMessageDto> GetMessage(string text)
        {
            // Sends the text and the session device id directly, with no credentials and no
            // CryptedParams.
            return Request(() => _service.GetMessage(text, App.SessionData.DeviceId));
        }

        public ServerResponse<MessageHistoryDto[]> GetMessageHistory(string email, byte[] password, Guid messageId)
        {
            var cryptedParams = new CryptedParams<MessageArgs>(new MessageArgs(email, password, messageId), App.Storage.Keys.ServerPublicKey);

            return Request(() => _service.GetMessageHistory(cryptedParams.GetRequest()));
        }

        public Task<ServerResponse<MessageHistoryDto[]>> GetMessageHistoryAsync(string email, byte[] password, Guid messageId)
        {
            // The arguments are built before the task starts, and only the call runs
            // asynchronously.
            var cryptedParams = new CryptedParams<MessageArgs>(new MessageArgs(email, password, messageId), App.Storage.Keys.ServerPublicKey);

            return RequestAsync(() => _service.GetMessageHistory(cryptedParams.GetRequest()));
        }

        public ServerResponse<ReadMessageResult> ReadMessage(string messageId)
        {
            return Request(() => _service.ReadMessage(messageId));
        }

        public ServerResponse UpdateDeviceStatus(string email, byte[] password, Guid deviceId, DeviceState deviceState)
        {
            // The device state enum is sent as its integer value, and the DeviceDto reply type
            // declared on CryptedParams is never read here.
            var cryptedParams = new CryptedParams<AuthDeviceArgs, DeviceDto>(new AuthDeviceArgs(email, password, deviceId, (int)deviceState), App.Storage.Keys.ServerPublicKey);

            return Request(() => _service.UpdateDeviceStatus(cryptedParams.GetRequest()));
        }

        public Task<ServerResponse> UpdateDeviceStatusAsync(string email, byte[] password, Guid deviceId, DeviceState deviceState)
        {
            var cryptedParams = new CryptedParams<AuthDeviceArgs, DeviceDto>(new AuthDeviceArgs(email, password, deviceId, (int)deviceState), App.Storage.Keys.ServerPublicKey);

            return RequestAsync(() => _service.UpdateDeviceStatus(cryptedParams.GetRequest()));
        }

        public Task<ServerResponse<int>> GetMessagesCountAsync(Guid deviceId)
        {
            return RequestAsync(() => _service.GetMessagesCount(deviceId));
        }

        public Task<ServerResponse<LightMessageHeaderDto[]>> GetSourceDeviceMessageHeadersAsync(Guid sourceDeviceId, Guid targetDeviceId, int count)
        {
            // Device ids and the count are passed as plain values, without credentials or
            // encryption.
            return RequestAsync(() => _service.GetSourceDeviceMessageHeaders(sourceDeviceId, targetDeviceId, count));
        }

        public Task<ServerResponse> AddMessageHeadersAsync(Guid deviceId, LightMessageHeaderDto[] headers)
        {
            // App.SessionData.UserId is read when the task runs, not when this method is called.
            return RequestAsync(() => _service.AddMessageHeaders(App.SessionData.UserId, deviceId, headers));
        }

        public Task<ServerResponse<string[]>> SearchContacts(string searchText)
        {
            // ToArray runs inside the task, so the enumeration and any error it raises are
            // captured in the response.
            return RequestAsync(() =>_service.SearchContacts(searchText).ToArray());
        }

        public Task<ServerResponse> UpdateMessage(string email, byte[] password, Guid messageId,
            Dictionary<Guid, byte[]> headers, byte[] messageBody, string messageAlias)
        {
            // Only email and password go through the constructor; the id, body, alias and headers
            // are set as properties. Null headers stay null rather than becoming an empty array.
            var cryptedParams = new CryptedParams<UpdateMessageArgs>(new UpdateMessageArgs(email, password)
            {
                Id = messageId,
                Body = messageBody,
                Headers = headers != null ? headers.Select(x => new MessageHeaderArgs(x.Key, x.Value)).ToArray() : null,
                Alias = messageAlias
            }, App.Storage.Keys.ServerPublicKey);

            return RequestAsync(() => _service.UpdateMessage(cryptedParams.GetRequest()));
        }
    }
}
