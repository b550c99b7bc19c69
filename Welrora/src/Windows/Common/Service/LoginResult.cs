/*
 * Carries a login's Id, Login, Entropy and LoginResultCode outcome.
 */
using System;

namespace Welrora.Windows.Common.Service
{
	public class LoginResult
	{
		public Guid Id { get; set; }

		public string Login { get; set; }

		public byte[] Entropy { get; set; }

		public LoginResultCode ResultCode { get; set; }
	}
}
