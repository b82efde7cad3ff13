/*
 * WinForms control, hosted in WPF through a WindowsFormsHost, that draws each paint through a
 * Connection built on itself. Subclasses fill in the empty virtual hooks. Init opens the
 * connection and calls OnGpuStart. On handle destruction, OnGpuStop runs while the connection
 * still exists, and only then is the connection dropped.
 */
namespace PelveNex.UI.UI.GPU
{
	using System;
	using System.Windows.Forms;
	using System.Windows.Forms.Integration;
	using PelveNex.GPU;
	using PelveNex.Logger.Extension;

	public partial class GpuControl : UserControl
	{
		public GpuControl(WindowsFormsHost host)
		{
			if (host == null)
				throw new ArgumentNullException("host");

			this.Host = host;
			this.InitializeComponent();
			this.Init();
		}

		public Connection GpuConnection { get; private set; }

		public WindowsFormsHost Host { get; private set; }

		protected virtual void OnGpuRender()
		{
		}

		protected virtual void OnGpuStart()
		{
		}

		protected virtual void OnGpuStop()
		{
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			this.Refresh();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			this.Host = null;
			this.OnGpuStop();
			this.GpuConnection = null;
			base.OnHandleDestroyed(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			this.Renderer();
		}

		/// <summary>
		/// Left empty so that nothing is painted beneath the GPU frame.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected virtual void OnTick()
		{
		}

		private void Init()
		{
			this.Refresh();
			if (this.Host != null)
			{
				this.GpuConnection = new Connection(this);
				this.OnGpuStart();
			}
		}

		private void Renderer()
		{
			// The connection is dropped with the handle (GpuViewer.Destroy) and not made again, so a
			// paint after that draws nothing.
			if (this.GpuConnection == null)
				return;

			if (!this.GpuConnection.CheckDevice())
			{
				Log.Helper.UI().Warn("Check Device failed");
				return;
			}

			using (this.GpuConnection.RenderingLock())
			{
				// Starting and ending the frame each take GpuLock, while OnGpuRender runs between
				// them under RenderingLock alone. The frame is ended only if StartFrame returned
				// true.
				bool frameStarted;
				using (this.GpuConnection.GpuLock())
				{
					frameStarted = this.GpuConnection.StartFrame();
				}

				if (frameStarted)
				{
					this.OnGpuRender();
					using (this.GpuConnection.GpuLock())
					{
						this.GpuConnection.EndFrame();
					}
				}
			}
		}
	}
}
