/*
 * Wraps one request/response exchange in hybrid encryption. The caller builds it from a request
 * object and a public key, and GetRequest JSON-serializes the request, encrypts it under a new
 * session key and keeps that key. The receiver builds it from those bytes and its private key,
 * which recovers both the request and the session key. Responses then travel under that session
 * key with symmetric encryption only, so on the calling side GetRequest must run before
 * SetResponse.
 */
using System.Web.Script.Serialization;

namespace Welrora.Core
{
    public class CryptedParams<TRequest>
    {
        protected byte[] SessionKey;
        protected byte[] PublicKey;

        protected CryptedParams() { }

        public CryptedParams(byte[] requestData, byte[] privateKey)
        {
            var request = CryptedData.Parse(requestData);
            // The JSON text is passed as a string, which Crypto serializes again, so it is
            // unwrapped here before the second deserialization below.
            var requestString = Crypto.Dencrypt<string>(request, privateKey);
            SessionKey = request.SessionKey;
            var serializer = new JavaScriptSerializer();
            Request = serializer.Deserialize<TRequest>(requestString);
        }

        public CryptedParams(TRequest requestData, byte[] publicKey)
        {
            Request = requestData;
            PublicKey = publicKey;
        }

        public byte[] GetRequest()
        {
            var serializer = new JavaScriptSerializer();
            var requestString = serializer.Serialize(Request);
            var result = Crypto.Encrypt(requestString, PublicKey);
            // Kept so SetResponse can decrypt a reply made with GetResponse on the other side.
            SessionKey = result.SessionKey;
            return result.ToBytes();
        }

        public TRequest Request { get; private set; }
    }

    public class CryptedParams<TRequest, TResponse> : CryptedParams<TRequest>
    {
        public CryptedParams(byte[] requestData, byte[] privateKey)
            : base(requestData, privateKey) { }

        public CryptedParams(TRequest requestData, byte[] publicKey)
            : base(requestData, publicKey) { }

        public void SetResponse(byte[] responseData)
        {
            var responseString = Crypto.DencryptSync<string>(responseData, SessionKey);
            var serializer = new JavaScriptSerializer();
            Response = serializer.Deserialize<TResponse>(responseString);
        }

        public byte[] GetResponse()
        {
            return GetResponse(Response);
        }

        public byte[] GetResponse(TResponse response)
        {
            var serializer = new JavaScriptSerializer();
            var responseString = serializer.Serialize(response);
            return Crypto.EncryptSync(responseString, SessionKey);
        }

        public TResponse Response { get; set; }
    }
}
