/*
 * Carries the login credentials shared by the request argument types that derive from it; the
 * byte-array password is kept as the string that GetBase64 returns.
 */
using System;
using Welrora.Core.Extensions;

namespace Welrora.Web.service.Entities.Args
{
    [Serializable]
    public class AuthArgs
    {

        #region Fields

        #endregion

        #region Properties

        public string Email { get; set; }
        public string PasswordHash { get; set; }

        #endregion

        #region Constructors

        public AuthArgs() { }
        public AuthArgs(string email, byte[] password)
        {
            Email = email;
            PasswordHash = password.GetBase64();
        }

        #endregion


    }
}
