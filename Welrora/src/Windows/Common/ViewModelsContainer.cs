/*
 * Holds one shared instance of each long-lived view model, all created together in the
 * constructor, so views that resolve through the same container see the same objects.
 */
using Welrora.Windows.ViewModels;

namespace Welrora.Windows.Common
{
    public class ViewModelsContainer
    {
        public ViewModelsContainer()
        {
            MainViewModel = new MainViewModel();
            LoginViewModel = new LoginViewModel();
            ProfileViewModel = new ProfileViewModel();
            DevicesViewModel = new DevicesViewModel();
            NotifyIconViewModel = new NotifyIconViewModel();
        }

        public MainViewModel MainViewModel { get; set; }

        public LoginViewModel LoginViewModel { get; set; }

        public ProfileViewModel ProfileViewModel { get; set; }

        public DevicesViewModel DevicesViewModel { get; set; }

        /// <summary>
        /// Unlike the other properties, each read builds a new AddPasswordViewModel, so every
        /// consumer gets its own instance.
        /// </summary>
        public AddPasswordViewModel AddPasswordViewModel { get { return new AddPasswordViewModel(); } }

        public NotifyIconViewModel NotifyIconViewModel { get; set; }
    }
}
