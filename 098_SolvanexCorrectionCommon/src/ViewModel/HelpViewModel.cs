namespace Solvanex.Correction.Common.ViewModel
{
   using System.Threading;
   using PelveNex.ViewModel;
   using PostSharp.Patterns.Contracts;


   /// <summary>
   /// Base class for Help Panels.
   /// </summary>
   public class HelpViewModel : ViewModelBase
   {


      /// <summary>
      /// Initializes a new instance of the <see cref="HelpViewModel" /> class.
      /// </summary>
      /// <param name="helpContent">Content of the help.</param>
      public HelpViewModel([Required] string helpContent)
      {
         // Only this constructor requires content; the parameterless one leaves HelpContent null
         // until a subclass sets it.
         this.HelpContent = helpContent;
      }
      /// <summary>
      /// Initializes a new instance of the <see cref="HelpViewModel"/> class.
      /// </summary>
      protected internal HelpViewModel()
      {
      }


      private string helpContent;

      /// <summary>
      /// Gets the content for help.
      /// </summary>
      /// <value>
      /// The content of the help.
      /// </value>
      public string HelpContent
      {
         get
         {
            return this.helpContent;
         }

         protected set
         {
            // No equality check, so every assignment raises a change notification.
            this.helpContent = value;
            this.RaisePropertyChanged(() => this.HelpContent);
         }
      }



      /// <summary>
      /// Gets default font size.
      /// </summary>
      /// <value>
      /// The font size default value.
      /// </value>
      private const double DefaultFontSize = 9.5;

      /// <summary>
      /// Gets the default font size for japanees languages.
      /// </summary>
      /// <value>
      /// The font size value for Japanese.
      /// </value>
      private const double JapaneseFontSize = 10.5;
      private static readonly double FontSizeValue;
      static HelpViewModel()
      {
         // The size is chosen once, from the UI culture of the thread that first touches the type;
         // later culture changes have no effect. Japanese gets 10.5, others 9.5.
         FontSizeValue = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? JapaneseFontSize : DefaultFontSize;
      }

      /// <summary>
      /// Gets tHe size of the font to use when drawing help text (depends on the language).
      /// </summary>
      public double FontSize
      {
         get
         {
            return FontSizeValue;
         }
      }
   }
}
