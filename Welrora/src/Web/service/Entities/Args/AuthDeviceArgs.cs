/*
 * Extends the credentials with device data, and the two constructors fill different subsets: one
 * sets the name and public key, the other the device id and state, leaving the rest at their
 * defaults (Guid.Empty, 0 or null).
 */
using System;
using Welrora.Core.Extensions;

namespace Welrora.Web.service.Entities.Args
{
    [Serializable]
    public class AuthDeviceArgs : AuthArgs
    {
        #region Properties
        /// <summary>
        /// Или имя устроства при регистрации или идентификатор для входа
        /// </summary>
        public Guid DeviceId { get; set; }
        public string DeviceName { get; set; }
        public int DeviceState { get; set; }

        public string PublicKey { get; set; }

        #endregion

        #region Constructors

        public AuthDeviceArgs() { }

        /// <summary>
        /// Calls the empty base constructor and encodes the password and public key through
        /// GetBase64 here instead.
        /// </summary>
        public AuthDeviceArgs(string email, byte[] passwordHash, byte[] publicKey, string deviceName) : base()
        {
            Email = email;
            PasswordHash = passwordHash.GetBase64();
            PublicKey = publicKey.GetBase64();
            DeviceName = deviceName;
        }

        public AuthDeviceArgs(string email, byte[] passwordHash, Guid deviceId, int deviceState) : base()
        {
            Email = email;
            PasswordHash = passwordHash.GetBase64();
            DeviceId = deviceId;
            DeviceState = deviceState;
        }
        
        #region Methods



        #endregion


        #endregion


    }
}
