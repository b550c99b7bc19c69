using System;

namespace Welrora.Windows.Common.Service
{
	/// <summary>
	/// Result of a login as flags: Success may come together with NotVerified or LoginRequired.
	/// </summary>
	[Flags]
	public enum LoginResultCode : byte
	{
		Success = 1,
		NotVerified = 2,
		LoginRequired = 4,
		ServerError = 8,
		WrongPassword = 16
	}
}
