/*
 * Wraps one ISplashScreenContent for binding and forwards Visible, DisplayName and Description.
 * Whenever the content's Changed event fires, it raises change notifications for all three,
 * regardless of which value changed.
 */
using PelveNex.ViewModel;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.UI.Splash
{
    internal class SplashScreenContentViewModel : ViewModelBase
    {
        private readonly ISplashScreenContent content;

        public SplashScreenContentViewModel(ISplashScreenContent content)
        {
            // Null is rejected up front, because the Changed subscription and every property
            // dereference the content.
            if (content == null)
            {
                throw new System.ArgumentNullException(nameof(content));
            }

            this.content = content;

            Content.Changed += ContentChanged;
        }

        public bool Visible
        {
            get { return Content.Visible; }
        }

        public string DisplayName
        {
            get { return Content.DisplayName; }
        }

        public string Description
        {
            get { return Content.Description; }
        }
        
        protected ISplashScreenContent Content
        {
            get { return content; }
        }

        private void ContentChanged()
        {
            RaisePropertyChanged(() => Visible);
            RaisePropertyChanged(() => DisplayName);
            RaisePropertyChanged(() => Description);
        }
    }
}
