
/*
 * Carries a settable WindowsManager reference as one shareable object.
 */
namespace Welrora.Windows.Common
{
	public class ManagersContainer
	{
		public WindowsManager WindowsManager { get; set; }
	}
}
