using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace GlacialComponents.Controls 
{
	/// <summary>
	/// Description of GlacialTextBox.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(resfinder),"GlacialComponents.Controls.GlacialTextBox.GlacialTextBox.bmp")]
	public class GlacialTextBox : System.Windows.Forms.TextBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Every construction writes each manifest resource name to Trace. The names come from the
		/// assembly of the runtime type, which for a subclass may be a different assembly.
		/// </summary>
		public GlacialTextBox()
		{
			InitializeComponent();

			// dump list of resources

			String[] resources = this.GetType().Assembly.GetManifestResourceNames();
			foreach (String r in resources)
				Trace.WriteLine(r);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// GlacialTextBox paint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe) {
			// calling the base class OnPaint
			base.OnPaint(pe);
		}    
	}
}
