namespace Welrora.Windows.WelroraService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WelroraServiceSoapClient : System.ServiceModel.ClientBase<WelroraServiceSoap>, WelroraServiceSoap {
        
        public WelroraServiceSoapClient() {
        }
        
        public WelroraServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WelroraServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WelroraServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WelroraServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LoginResponse WelroraServiceSoap.Login(LoginRequest request) {
            return base.Channel.Login(request);
        }
        
        public byte[] Login(byte[] crypted) {
            LoginRequest inValue = new LoginRequest();
            inValue.Body = new LoginRequestBody();
            inValue.Body.crypted = crypted;
            LoginResponse retVal = ((WelroraServiceSoap)(this)).Login(inValue);
            return retVal.Body.LoginResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<LoginResponse> WelroraServiceSoap.LoginAsync(LoginRequest request) {
            return base.Channel.LoginAsync(request);
        }
        
        public System.Threading.Tasks.Task<LoginResponse> LoginAsync(byte[] crypted) {
            LoginRequest inValue = new LoginRequest();
            inValue.Body = new LoginRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).LoginAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdatePublicKeyResponse WelroraServiceSoap.UpdatePublicKey(UpdatePublicKeyRequest request) {
            return base.Channel.UpdatePublicKey(request);
        }
        
        public byte[] UpdatePublicKey(byte[] crypted) {
            UpdatePublicKeyRequest inValue = new UpdatePublicKeyRequest();
            inValue.Body = new UpdatePublicKeyRequestBody();
            inValue.Body.crypted = crypted;
            UpdatePublicKeyResponse retVal = ((WelroraServiceSoap)(this)).UpdatePublicKey(inValue);
            return retVal.Body.UpdatePublicKeyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdatePublicKeyResponse> WelroraServiceSoap.UpdatePublicKeyAsync(UpdatePublicKeyRequest request) {
            return base.Channel.UpdatePublicKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdatePublicKeyResponse> UpdatePublicKeyAsync(byte[] crypted) {
            UpdatePublicKeyRequest inValue = new UpdatePublicKeyRequest();
            inValue.Body = new UpdatePublicKeyRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).UpdatePublicKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDevicesResponse WelroraServiceSoap.GetDevices(GetDevicesRequest request) {
            return base.Channel.GetDevices(request);
        }
        
        public byte[] GetDevices(byte[] crypted) {
            GetDevicesRequest inValue = new GetDevicesRequest();
            inValue.Body = new GetDevicesRequestBody();
            inValue.Body.crypted = crypted;
            GetDevicesResponse retVal = ((WelroraServiceSoap)(this)).GetDevices(inValue);
            return retVal.Body.GetDevicesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDevicesResponse> WelroraServiceSoap.GetDevicesAsync(GetDevicesRequest request) {
            return base.Channel.GetDevicesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDevicesResponse> GetDevicesAsync(byte[] crypted) {
            GetDevicesRequest inValue = new GetDevicesRequest();
            inValue.Body = new GetDevicesRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).GetDevicesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUnverifiedDevicesResponse WelroraServiceSoap.GetUnverifiedDevices(GetUnverifiedDevicesRequest request) {
            return base.Channel.GetUnverifiedDevices(request);
        }
        
        public byte[] GetUnverifiedDevices(byte[] crypted) {
            GetUnverifiedDevicesRequest inValue = new GetUnverifiedDevicesRequest();
            inValue.Body = new GetUnverifiedDevicesRequestBody();
            inValue.Body.crypted = crypted;
            GetUnverifiedDevicesResponse retVal = ((WelroraServiceSoap)(this)).GetUnverifiedDevices(inValue);
            return retVal.Body.GetUnverifiedDevicesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetUnverifiedDevicesResponse> WelroraServiceSoap.GetUnverifiedDevicesAsync(GetUnverifiedDevicesRequest request) {
            return base.Channel.GetUnverifiedDevicesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUnverifiedDevicesResponse> GetUnverifiedDevicesAsync(byte[] crypted) {
            GetUnverifiedDevicesRequest inValue = new GetUnverifiedDevicesRequest();
            inValue.Body = new GetUnverifiedDevicesRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).GetUnverifiedDevicesAsync(inValue);
        }
        
        public int GetMessagesCount(System.Guid deviceId) {
            return base.Channel.GetMessagesCount(deviceId);
        }
        
        public System.Threading.Tasks.Task<int> GetMessagesCountAsync(System.Guid deviceId) {
            return base.Channel.GetMessagesCountAsync(deviceId);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSourceDeviceMessageHeadersResponse WelroraServiceSoap.GetSourceDeviceMessageHeaders(GetSourceDeviceMessageHeadersRequest request) {
            return base.Channel.GetSourceDeviceMessageHeaders(request);
        }
        
        public LightMessageHeaderDto[] GetSourceDeviceMessageHeaders(System.Guid sourceDeviceId, System.Guid targetDeviceId, int count) {
            GetSourceDeviceMessageHeadersRequest inValue = new GetSourceDeviceMessageHeadersRequest();
            inValue.Body = new GetSourceDeviceMessageHeadersRequestBody();
            inValue.Body.sourceDeviceId = sourceDeviceId;
            inValue.Body.targetDeviceId = targetDeviceId;
            inValue.Body.count = count;
            GetSourceDeviceMessageHeadersResponse retVal = ((WelroraServiceSoap)(this)).GetSourceDeviceMessageHeaders(inValue);
            return retVal.Body.GetSourceDeviceMessageHeadersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSourceDeviceMessageHeadersResponse> WelroraServiceSoap.GetSourceDeviceMessageHeadersAsync(GetSourceDeviceMessageHeadersRequest request) {
            return base.Channel.GetSourceDeviceMessageHeadersAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetSourceDeviceMessageHeadersResponse> GetSourceDeviceMessageHeadersAsync(System.Guid sourceDeviceId, System.Guid targetDeviceId, int count) {
            GetSourceDeviceMessageHeadersRequest inValue = new GetSourceDeviceMessageHeadersRequest();
            inValue.Body = new GetSourceDeviceMessageHeadersRequestBody();
            inValue.Body.sourceDeviceId = sourceDeviceId;
            inValue.Body.targetDeviceId = targetDeviceId;
            inValue.Body.count = count;
            return ((WelroraServiceSoap)(this)).GetSourceDeviceMessageHeadersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddMessageHeadersResponse WelroraServiceSoap.AddMessageHeaders(AddMessageHeadersRequest request) {
            return base.Channel.AddMessageHeaders(request);
        }
        
        public void AddMessageHeaders(System.Guid userId, System.Guid deviceId, LightMessageHeaderDto[] headers) {
            AddMessageHeadersRequest inValue = new AddMessageHeadersRequest();
            inValue.Body = new AddMessageHeadersRequestBody();
            inValue.Body.userId = userId;
            inValue.Body.deviceId = deviceId;
            inValue.Body.headers = headers;
            ((WelroraServiceSoap)(this)).AddMessageHeaders(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddMessageHeadersResponse> WelroraServiceSoap.AddMessageHeadersAsync(AddMessageHeadersRequest request) {
            return base.Channel.AddMessageHeadersAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddMessageHeadersResponse> AddMessageHeadersAsync(System.Guid userId, System.Guid deviceId, LightMessageHeaderDto[] headers) {
            AddMessageHeadersRequest inValue = new AddMessageHeadersRequest();
            inValue.Body = new AddMessageHeadersRequestBody();
            inValue.Body.userId = userId;
            inValue.Body.deviceId = deviceId;
            inValue.Body.headers = headers;
            return ((WelroraServiceSoap)(this)).AddMessageHeadersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateDeviceStatusResponse WelroraServiceSoap.UpdateDeviceStatus(UpdateDeviceStatusRequest request) {
            return base.Channel.UpdateDeviceStatus(request);
        }
        
        public void UpdateDeviceStatus(byte[] crypted) {
            UpdateDeviceStatusRequest inValue = new UpdateDeviceStatusRequest();
            inValue.Body = new UpdateDeviceStatusRequestBody();
            inValue.Body.crypted = crypted;
            ((WelroraServiceSoap)(this)).UpdateDeviceStatus(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateDeviceStatusResponse> WelroraServiceSoap.UpdateDeviceStatusAsync(UpdateDeviceStatusRequest request) {
            return base.Channel.UpdateDeviceStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateDeviceStatusResponse> UpdateDeviceStatusAsync(byte[] crypted) {
            UpdateDeviceStatusRequest inValue = new UpdateDeviceStatusRequest();
            inValue.Body = new UpdateDeviceStatusRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).UpdateDeviceStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateLoginResponse WelroraServiceSoap.UpdateLogin(UpdateLoginRequest request) {
            return base.Channel.UpdateLogin(request);
        }
        
        public bool UpdateLogin(byte[] crypted) {
            UpdateLoginRequest inValue = new UpdateLoginRequest();
            inValue.Body = new UpdateLoginRequestBody();
            inValue.Body.crypted = crypted;
            UpdateLoginResponse retVal = ((WelroraServiceSoap)(this)).UpdateLogin(inValue);
            return retVal.Body.UpdateLoginResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateLoginResponse> WelroraServiceSoap.UpdateLoginAsync(UpdateLoginRequest request) {
            return base.Channel.UpdateLoginAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateLoginResponse> UpdateLoginAsync(byte[] crypted) {
            UpdateLoginRequest inValue = new UpdateLoginRequest();
            inValue.Body = new UpdateLoginRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).UpdateLoginAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ConfirmEmailResponse WelroraServiceSoap.ConfirmEmail(ConfirmEmailRequest request) {
            return base.Channel.ConfirmEmail(request);
        }
        
        public ConfirmEmailResult ConfirmEmail(string code) {
            ConfirmEmailRequest inValue = new ConfirmEmailRequest();
            inValue.Body = new ConfirmEmailRequestBody();
            inValue.Body.code = code;
            ConfirmEmailResponse retVal = ((WelroraServiceSoap)(this)).ConfirmEmail(inValue);
            return retVal.Body.ConfirmEmailResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ConfirmEmailResponse> WelroraServiceSoap.ConfirmEmailAsync(ConfirmEmailRequest request) {
            return base.Channel.ConfirmEmailAsync(request);
        }
        
        public System.Threading.Tasks.Task<ConfirmEmailResponse> ConfirmEmailAsync(string code) {
            ConfirmEmailRequest inValue = new ConfirmEmailRequest();
            inValue.Body = new ConfirmEmailRequestBody();
            inValue.Body.code = code;
            return ((WelroraServiceSoap)(this)).ConfirmEmailAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ConfirmDeviceDeletionResponse WelroraServiceSoap.ConfirmDeviceDeletion(ConfirmDeviceDeletionRequest request) {
            return base.Channel.ConfirmDeviceDeletion(request);
        }
        
        public ConfirmDeviceDeletionResult ConfirmDeviceDeletion(string code) {
            ConfirmDeviceDeletionRequest inValue = new ConfirmDeviceDeletionRequest();
            inValue.Body = new ConfirmDeviceDeletionRequestBody();
            inValue.Body.code = code;
            ConfirmDeviceDeletionResponse retVal = ((WelroraServiceSoap)(this)).ConfirmDeviceDeletion(inValue);
            return retVal.Body.ConfirmDeviceDeletionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ConfirmDeviceDeletionResponse> WelroraServiceSoap.ConfirmDeviceDeletionAsync(ConfirmDeviceDeletionRequest request) {
            return base.Channel.ConfirmDeviceDeletionAsync(request);
        }
        
        public System.Threading.Tasks.Task<ConfirmDeviceDeletionResponse> ConfirmDeviceDeletionAsync(string code) {
            ConfirmDeviceDeletionRequest inValue = new ConfirmDeviceDeletionRequest();
            inValue.Body = new ConfirmDeviceDeletionRequestBody();
            inValue.Body.code = code;
            return ((WelroraServiceSoap)(this)).ConfirmDeviceDeletionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RegisterMessageResponse WelroraServiceSoap.RegisterMessage(RegisterMessageRequest request) {
            return base.Channel.RegisterMessage(request);
        }
        
        public string RegisterMessage(byte[] crypted) {
            RegisterMessageRequest inValue = new RegisterMessageRequest();
            inValue.Body = new RegisterMessageRequestBody();
            inValue.Body.crypted = crypted;
            RegisterMessageResponse retVal = ((WelroraServiceSoap)(this)).RegisterMessage(inValue);
            return retVal.Body.RegisterMessageResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RegisterMessageResponse> WelroraServiceSoap.RegisterMessageAsync(RegisterMessageRequest request) {
            return base.Channel.RegisterMessageAsync(request);
        }
        
        public System.Threading.Tasks.Task<RegisterMessageResponse> RegisterMessageAsync(byte[] crypted) {
            RegisterMessageRequest inValue = new RegisterMessageRequest();
            inValue.Body = new RegisterMessageRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).RegisterMessageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMessageHistoryResponse WelroraServiceSoap.GetMessageHistory(GetMessageHistoryRequest request) {
            return base.Channel.GetMessageHistory(request);
        }
        
        public MessageHistoryDto[] GetMessageHistory(byte[] crypted) {
            GetMessageHistoryRequest inValue = new GetMessageHistoryRequest();
            inValue.Body = new GetMessageHistoryRequestBody();
            inValue.Body.crypted = crypted;
            GetMessageHistoryResponse retVal = ((WelroraServiceSoap)(this)).GetMessageHistory(inValue);
            return retVal.Body.GetMessageHistoryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetMessageHistoryResponse> WelroraServiceSoap.GetMessageHistoryAsync(GetMessageHistoryRequest request) {
            return base.Channel.GetMessageHistoryAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetMessageHistoryResponse> GetMessageHistoryAsync(byte[] crypted) {
            GetMessageHistoryRequest inValue = new GetMessageHistoryRequest();
            inValue.Body = new GetMessageHistoryRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).GetMessageHistoryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMessageResponse WelroraServiceSoap.GetMessage(GetMessageRequest request) {
            return base.Channel.GetMessage(request);
        }
        
        public DeviceMessageDto GetMessage(string messageId, System.Guid deviceId) {
            GetMessageRequest inValue = new GetMessageRequest();
            inValue.Body = new GetMessageRequestBody();
            inValue.Body.messageId = messageId;
            inValue.Body.deviceId = deviceId;
            GetMessageResponse retVal = ((WelroraServiceSoap)(this)).GetMessage(inValue);
            return retVal.Body.GetMessageResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetMessageResponse> WelroraServiceSoap.GetMessageAsync(GetMessageRequest request) {
            return base.Channel.GetMessageAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetMessageResponse> GetMessageAsync(string messageId, System.Guid deviceId) {
            GetMessageRequest inValue = new GetMessageRequest();
            inValue.Body = new GetMessageRequestBody();
            inValue.Body.messageId = messageId;
            inValue.Body.deviceId = deviceId;
            return ((WelroraServiceSoap)(this)).GetMessageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteMessageResponse WelroraServiceSoap.DeleteMessage(DeleteMessageRequest request) {
            return base.Channel.DeleteMessage(request);
        }
        
        public void DeleteMessage(byte[] crypted) {
            DeleteMessageRequest inValue = new DeleteMessageRequest();
            inValue.Body = new DeleteMessageRequestBody();
            inValue.Body.crypted = crypted;
            ((WelroraServiceSoap)(this)).DeleteMessage(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<DeleteMessageResponse> WelroraServiceSoap.DeleteMessageAsync(DeleteMessageRequest request) {
            return base.Channel.DeleteMessageAsync(request);
        }
        
        public System.Threading.Tasks.Task<DeleteMessageResponse> DeleteMessageAsync(byte[] crypted) {
            DeleteMessageRequest inValue = new DeleteMessageRequest();
            inValue.Body = new DeleteMessageRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).DeleteMessageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMessagesWithMembersResponse WelroraServiceSoap.GetMessagesWithMembers(GetMessagesWithMembersRequest request) {
            return base.Channel.GetMessagesWithMembers(request);
        }
        
        public byte[] GetMessagesWithMembers(byte[] crypted) {
            GetMessagesWithMembersRequest inValue = new GetMessagesWithMembersRequest();
            inValue.Body = new GetMessagesWithMembersRequestBody();
            inValue.Body.crypted = crypted;
            GetMessagesWithMembersResponse retVal = ((WelroraServiceSoap)(this)).GetMessagesWithMembers(inValue);
            return retVal.Body.GetMessagesWithMembersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetMessagesWithMembersResponse> WelroraServiceSoap.GetMessagesWithMembersAsync(GetMessagesWithMembersRequest request) {
            return base.Channel.GetMessagesWithMembersAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetMessagesWithMembersResponse> GetMessagesWithMembersAsync(byte[] crypted) {
            GetMessagesWithMembersRequest inValue = new GetMessagesWithMembersRequest();
            inValue.Body = new GetMessagesWithMembersRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).GetMessagesWithMembersAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateMessageResponse WelroraServiceSoap.UpdateMessage(UpdateMessageRequest request) {
            return base.Channel.UpdateMessage(request);
        }
        
        public void UpdateMessage(byte[] crypted) {
            UpdateMessageRequest inValue = new UpdateMessageRequest();
            inValue.Body = new UpdateMessageRequestBody();
            inValue.Body.crypted = crypted;
            ((WelroraServiceSoap)(this)).UpdateMessage(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpdateMessageResponse> WelroraServiceSoap.UpdateMessageAsync(UpdateMessageRequest request) {
            return base.Channel.UpdateMessageAsync(request);
        }
        
        public System.Threading.Tasks.Task<UpdateMessageResponse> UpdateMessageAsync(byte[] crypted) {
            UpdateMessageRequest inValue = new UpdateMessageRequest();
            inValue.Body = new UpdateMessageRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).UpdateMessageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReadMessageResponse WelroraServiceSoap.ReadMessage(ReadMessageRequest request) {
            return base.Channel.ReadMessage(request);
        }
        
        public ReadMessageResult ReadMessage(string messageId) {
            ReadMessageRequest inValue = new ReadMessageRequest();
            inValue.Body = new ReadMessageRequestBody();
            inValue.Body.messageId = messageId;
            ReadMessageResponse retVal = ((WelroraServiceSoap)(this)).ReadMessage(inValue);
            return retVal.Body.ReadMessageResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ReadMessageResponse> WelroraServiceSoap.ReadMessageAsync(ReadMessageRequest request) {
            return base.Channel.ReadMessageAsync(request);
        }
        
        public System.Threading.Tasks.Task<ReadMessageResponse> ReadMessageAsync(string messageId) {
            ReadMessageRequest inValue = new ReadMessageRequest();
            inValue.Body = new ReadMessageRequestBody();
            inValue.Body.messageId = messageId;
            return ((WelroraServiceSoap)(this)).ReadMessageAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchContactsResponse WelroraServiceSoap.SearchContacts(SearchContactsRequest request) {
            return base.Channel.SearchContacts(request);
        }
        
        public ArrayOfString SearchContacts(string str) {
            SearchContactsRequest inValue = new SearchContactsRequest();
            inValue.Body = new SearchContactsRequestBody();
            inValue.Body.str = str;
            SearchContactsResponse retVal = ((WelroraServiceSoap)(this)).SearchContacts(inValue);
            return retVal.Body.SearchContactsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchContactsResponse> WelroraServiceSoap.SearchContactsAsync(SearchContactsRequest request) {
            return base.Channel.SearchContactsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchContactsResponse> SearchContactsAsync(string str) {
            SearchContactsRequest inValue = new SearchContactsRequest();
            inValue.Body = new SearchContactsRequestBody();
            inValue.Body.str = str;
            return ((WelroraServiceSoap)(this)).SearchContactsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AddContactResponse WelroraServiceSoap.AddContact(AddContactRequest request) {
            return base.Channel.AddContact(request);
        }
        
        public ContactDto AddContact(byte[] crypted) {
            AddContactRequest inValue = new AddContactRequest();
            inValue.Body = new AddContactRequestBody();
            inValue.Body.crypted = crypted;
            AddContactResponse retVal = ((WelroraServiceSoap)(this)).AddContact(inValue);
            return retVal.Body.AddContactResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<AddContactResponse> WelroraServiceSoap.AddContactAsync(AddContactRequest request) {
            return base.Channel.AddContactAsync(request);
        }
        
        public System.Threading.Tasks.Task<AddContactResponse> AddContactAsync(byte[] crypted) {
            AddContactRequest inValue = new AddContactRequest();
            inValue.Body = new AddContactRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).AddContactAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetContactsResponse WelroraServiceSoap.GetContacts(GetContactsRequest request) {
            return base.Channel.GetContacts(request);
        }
        
        public ContactDto[] GetContacts(byte[] crypted) {
            GetContactsRequest inValue = new GetContactsRequest();
            inValue.Body = new GetContactsRequestBody();
            inValue.Body.crypted = crypted;
            GetContactsResponse retVal = ((WelroraServiceSoap)(this)).GetContacts(inValue);
            return retVal.Body.GetContactsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetContactsResponse> WelroraServiceSoap.GetContactsAsync(GetContactsRequest request) {
            return base.Channel.GetContactsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetContactsResponse> GetContactsAsync(byte[] crypted) {
            GetContactsRequest inValue = new GetContactsRequest();
            inValue.Body = new GetContactsRequestBody();
            inValue.Body.crypted = crypted;
            return ((WelroraServiceSoap)(this)).GetContactsAsync(inValue);
        }
    }
}
