using System;

namespace Solvanex.Export.Common.Tasks
{
   /// <summary>
   /// Exception thrown when the launch of an application has failed.
   /// </summary>
   public class LaunchApplicationException : System.Exception
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="LaunchApplicationException"/> class.
      /// </summary>
      /// <param name="applicationPath">Path to the application that have failed to lauch.</param>
      /// <param name="innerException">Exception thrown when the launch fails.</param>
      /// <exception cref="ArgumentException"><paramref name="applicationPath"/> is an empty string. </exception>
      internal LaunchApplicationException(string applicationPath, System.Exception innerException = null)
          : base("Application launch has failed.", innerException)
      {
         // The base constructor has already run by the time this check throws, so an empty path
         // throws ArgumentException instead.
         if (string.IsNullOrEmpty(applicationPath))
         {
            throw new ArgumentException("The application path cannot be null or an empty string.");
         }

         this.ApplicationPath = applicationPath;
      }

      /// <summary>
      /// Gets the path to the application that have failed to launch.
      /// </summary>
      public string ApplicationPath { get; private set; }
   }
}
