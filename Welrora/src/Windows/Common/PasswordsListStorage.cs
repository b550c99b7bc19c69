/*
 * Keeps PasswordModel items in the base list storage, bound to the passwords file path.
 */
using System.IO;
using System.Windows;
using Welrora.Core;
using Welrora.Windows.Models;

namespace Welrora.Windows.Common
{
	public class PasswordsListStorage : BaseMessagesListStorage<PasswordModel>
	{
		public PasswordsListStorage()
			: base(Constants.Path.PasswordsFilePath)
		{
		}
	}
}
