// Stand-in for the Welrora web service: the server side of the SOAP contract that the client's
// WelroraServiceSoap proxy calls, with the same namespace and actions, synchronous only.
using System;
using System.ServiceModel;
using Welrora.Windows.WelroraService;

namespace Welrora.Server
{
    [ServiceContract(Namespace = Program.Ns, Name = "WelroraServiceSoap")]
    public interface IWelroraService
    {
        [OperationContract(Action = Program.Ns + "Login", ReplyAction = "*")]
        LoginResponse Login(LoginRequest request);

        [OperationContract(Action = Program.Ns + "UpdatePublicKey", ReplyAction = "*")]
        UpdatePublicKeyResponse UpdatePublicKey(UpdatePublicKeyRequest request);

        [OperationContract(Action = Program.Ns + "GetDevices", ReplyAction = "*")]
        GetDevicesResponse GetDevices(GetDevicesRequest request);

        [OperationContract(Action = Program.Ns + "GetUnverifiedDevices", ReplyAction = "*")]
        GetUnverifiedDevicesResponse GetUnverifiedDevices(GetUnverifiedDevicesRequest request);

        [OperationContract(Action = Program.Ns + "GetMessagesCount", ReplyAction = "*")]
        int GetMessagesCount(Guid deviceId);

        [OperationContract(Action = Program.Ns + "GetSourceDeviceMessageHeaders", ReplyAction = "*")]
        GetSourceDeviceMessageHeadersResponse GetSourceDeviceMessageHeaders(GetSourceDeviceMessageHeadersRequest request);

        [OperationContract(Action = Program.Ns + "AddMessageHeaders", ReplyAction = "*")]
        AddMessageHeadersResponse AddMessageHeaders(AddMessageHeadersRequest request);

        [OperationContract(Action = Program.Ns + "UpdateDeviceStatus", ReplyAction = "*")]
        UpdateDeviceStatusResponse UpdateDeviceStatus(UpdateDeviceStatusRequest request);

        [OperationContract(Action = Program.Ns + "UpdateLogin", ReplyAction = "*")]
        UpdateLoginResponse UpdateLogin(UpdateLoginRequest request);

        [OperationContract(Action = Program.Ns + "RegisterMessage", ReplyAction = "*")]
        RegisterMessageResponse RegisterMessage(RegisterMessageRequest request);

        [OperationContract(Action = Program.Ns + "GetMessageHistory", ReplyAction = "*")]
        GetMessageHistoryResponse GetMessageHistory(GetMessageHistoryRequest request);

        [OperationContract(Action = Program.Ns + "GetMessage", ReplyAction = "*")]
        GetMessageResponse GetMessage(GetMessageRequest request);

        [OperationContract(Action = Program.Ns + "DeleteMessage", ReplyAction = "*")]
        DeleteMessageResponse DeleteMessage(DeleteMessageRequest request);

        [OperationContract(Action = Program.Ns + "GetMessagesWithMembers", ReplyAction = "*")]
        GetMessagesWithMembersResponse GetMessagesWithMembers(GetMessagesWithMembersRequest request);

        [OperationContract(Action = Program.Ns + "UpdateMessage", ReplyAction = "*")]
        UpdateMessageResponse UpdateMessage(UpdateMessageRequest request);

        [OperationContract(Action = Program.Ns + "ReadMessage", ReplyAction = "*")]
        ReadMessageResponse ReadMessage(ReadMessageRequest request);

        [OperationContract(Action = Program.Ns + "SearchContacts", ReplyAction = "*")]
        SearchContactsResponse SearchContacts(SearchContactsRequest request);

        [OperationContract(Action = Program.Ns + "AddContact", ReplyAction = "*")]
        AddContactResponse AddContact(AddContactRequest request);

        [OperationContract(Action = Program.Ns + "GetContacts", ReplyAction = "*")]
        GetContactsResponse GetContacts(GetContactsRequest request);
    }
}
