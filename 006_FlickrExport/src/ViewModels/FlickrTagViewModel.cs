/*
 * One tag suggestion. RawName is the form that AddTag writes into the Tags text, and IsEnabled
 * shows whether the tag can still be added.
 */
namespace FlickrExport.ViewModels
{
    using System;
    using System.Linq;

    using PelveNex.ViewModel;

    internal class FlickrTagViewModel : ViewModelBase
    {
        private bool isEnabled;

        public FlickrTagViewModel(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.Name = name;
            // A name that contains whitespace is quoted, so "New York" gets the RawName "New York"
            // with quote marks around it, and the tag-matching pattern looks for it in that form.
            this.RawName = name.Any(char.IsWhiteSpace) ? "\"" + this.Name + "\"" : this.Name;
            this.isEnabled = true;
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    this.RaisePropertyChanged(() => this.IsEnabled);
                }
            }
        }

        public string Name { get; private set; }
        public string RawName { get; private set; }
    }
}
