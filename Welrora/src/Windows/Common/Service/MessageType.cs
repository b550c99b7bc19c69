/*
 * Kinds of server messages; Password marks stored passwords.
 */
namespace Welrora.Windows.Common.Service
{
	public enum MessageType
	{
		Text = 0,
		File = 1,
		Password = 2
	}
}
