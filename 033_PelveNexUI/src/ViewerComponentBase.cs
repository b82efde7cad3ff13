using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;

namespace PelveNex.UI
{
	/// <summary>
	/// Base for viewer modes and tools. Each instance owns one mode button, created in the
	/// constructor.
	/// </summary>
	public abstract class ViewerComponentBase : IViewerObserver, IViewerComponent
	{
		#region Properties

		/// <summary>
		/// Returns the same button instance on every call.
		/// </summary>
		public UserControlModeButton GetComponentButton
		{
			get { return (userControlModeButton); }
		}

		#endregion

		#region Constructor

		public ViewerComponentBase() 
		{
			// The button exists before any derived constructor runs, so derived classes can
			// configure it there.
			userControlModeButton = new UserControlModeButton();	   
		}

		#endregion

		#region Methods

		/// <summary>
		/// Called at the creation of the Viewer.
		/// </summary>
		public abstract void Initialize();

		/// <summary>
		/// Called when you press the left button of the mouse on the image.
		/// </summary>
		/// <returns>true if the event has to be process, false if not</returns>
		public abstract bool NotifyObserverOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e);

		/// <summary>
		/// Called when you release the left button of the mouse.
		/// </summary>
		/// <returns>true if the event has to be process, false if not</returns>
		public abstract bool NotifyObserverOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e);

		/// <summary>
		/// Called when you move the mouse.
		/// </summary>
		/// <returns>true if the event has to be process, false if not</returns>
		public abstract bool NotifyObserverOnMouseMove(object sender, MouseEventArgs e);

		/// <summary>
		/// Set the viewer control we want to use.
		/// </summary>
		/// <param name="anImageControl">Control we want to use.</param>
		/// <returns>true if the control is the good type, false if not</returns>
		public abstract bool SetImageControl(object anImageControl);

		/// <summary>
		/// Set the viewer control container we want to use.
		/// </summary>
		/// <param name="anImageControlContainer">Control we want to use.</param>
		/// <returns>true if the control is the good type, false if not</returns>
		public abstract bool SetImageControlContainer(object anImageControlContainer);

		/// <summary>
		/// Get the component mode name.
		/// </summary>
		/// <returns>Returns the name of the mode of the component</returns>
		public abstract string GetComponentModeName();

		#endregion

		#region Private Members

		/// <summary>
		/// Control for the button of the Component.
		/// </summary>
		protected UserControlModeButton userControlModeButton;

		#endregion
	}
}
