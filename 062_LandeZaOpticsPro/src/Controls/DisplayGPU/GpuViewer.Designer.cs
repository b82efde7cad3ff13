namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
	public partial class GpuViewer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur de composants

		/// <summary> 
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GpuViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "GpuViewer";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GpuDisplayBaseMouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GpuDisplayBaseMouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GpuDisplayBaseMouseUp);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GpuDisplayBaseOnClick);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.GpuDisplayBaseOnDoubleClick);
            this.LostFocus += new System.EventHandler(this.GpuDisplayBaseLostFocus);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
