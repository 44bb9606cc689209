using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GlacialComponents.Controls 
{
	/// <summary>
	/// Animated scanning bar with a fading tail.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(resfinder),"GlacialComponents.Controls.GlacialScanMonitor.GlacialScanMonitor.bmp")]
	public class GlacialScanMonitor : System.Windows.Forms.Control
	{
		private System.ComponentModel.IContainer components;
		// Current bar position
		private int m_nCurrBar = 0;
		// Movement
		private int m_nMovement = 1;
		// Update speed
		private int m_nUpdateSpeed = 1;
		// Movement speed - not intended to be changed
		private int m_nMovementSpeed = 10;
		// Length of the tail
		private int m_nTailLength = 1;
		// Color fallof
		private int m_nColorFallOff = 1;

		/// <summary>
		/// Both the timer interval and the per-tick step come from UpdateSpeed's value at
		/// construction. Setting UpdateSpeed later changes neither.
		/// </summary>
		public GlacialScanMonitor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Specify movement
			m_nMovement = m_nUpdateSpeed;

			// Specify intervals
			timer1.Interval = m_nUpdateSpeed;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// GlacialScanControl
			// 
			this.Name = "GlacialScanControl";
			this.Size = new System.Drawing.Size(272, 72);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.GlacialScanControl_Paint);

		}
		#endregion

		// Small Progress Bar
		private void GlacialScanControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

			Bitmap bitmapDrawZone = new Bitmap(this.Width,this.Height);

			Graphics g = Graphics.FromImage(bitmapDrawZone);

			SolidBrush brushBack = new SolidBrush(Color.Black);
			g.FillRectangle(brushBack,0,0,Size.Width, Size.Height);
			brushBack.Dispose();

			// The tail trails opposite the motion: when the bar moves right, its tail lies to the
			// left.
			int reverse;
			// See whether motion is left or right
			if (m_nMovement < 0) 
			{
				reverse = 1;
			}
			else
			{
				reverse = -1;
			}

			// Recomputed on every paint, so this replaces any value set through ColorFallOff. For
			// example, TailLength 5 gives 51, and the tail's blue runs from 204 down to 0.
			// TailLength must be non-zero.
			m_nColorFallOff = 255/m_nTailLength;

			// Draw bar and necessary tail: tail 0 is the bar itself at full blue
			for (int tail = m_nTailLength; tail >= 0; tail--) 
			{
				// Mirrors tail positions past either edge back inside, the same way the bar itself
				// bounces.
				int nCurrBar = TranslateX(m_nCurrBar + tail*reverse); // this is accomodated from below

				Pen p = new Pen(Color.FromArgb(255,0,0,255-tail*m_nColorFallOff),1);
				g.DrawLine(p,nCurrBar,0,nCurrBar,Size.Height);
				p.Dispose();
			}

			e.Graphics.DrawImage(bitmapDrawZone,0,0);
			g.Dispose();
			bitmapDrawZone.Dispose();
		}

		#region Translate
		/// <summary>
		/// Translate the current Bar for tail purposes
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		private int TranslateX(int x) 
		{
			if (x > Size.Width) 
			{ 
				x = Size.Width - (x - Size.Width); 
			}
			else if (x < 0)
			{
				x = -x;
			}

			return x;
		}
		#endregion

		#region TImer
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			m_nCurrBar += m_nMovement;
			// Reflects off the edges. With width 272, position 275 becomes 269 and the direction
			// flips. Below zero, the position is negated.
			if (m_nCurrBar > Size.Width) 
			{ 
				m_nCurrBar = Size.Width - (m_nCurrBar - Size.Width); 
				m_nMovement = -m_nMovement;
			}
			else if (m_nCurrBar < 0)
			{
				m_nCurrBar = -m_nCurrBar;
				m_nMovement = -m_nMovement;
			}
			Invalidate();
		}

		public void Start()
		{
			timer1.Start();
		}

		public void Stop()
		{
			timer1.Stop();
		}
		#endregion

		#region Public
		/// <summary>
		/// Update mode for values that specify movement or nMovementSpeed, ex. 
		/// to make the thing move.
		/// </summary>
		[CategoryAttribute("Misc")]
		public int UpdateSpeed 
		{
			get
			{
				return m_nUpdateSpeed;
			}
			set 
			{
				m_nUpdateSpeed = value;
			}
		}

		/// <summary>
		/// Increment value. Don't even try it. Use only from 1 to 10.
		/// </summary>
		[CategoryAttribute("Misc")]
		public int MovementSpeed 
		{
			get
			{
				return m_nMovementSpeed;
			}
			set 
			{
				m_nMovementSpeed = value;
			}
		}

		/// <summary>
		/// Specify length of the tail
		/// </summary>
		[CategoryAttribute("Misc")]
		public int TailLength 
		{
			get
			{
				return m_nTailLength;
			}
			set 
			{
				m_nTailLength = value;
			}
		}

		/// <summary>
		/// Specify rate of color fall off in the tail.
		/// </summary>
		[CategoryAttribute("Misc")]
		public int ColorFallOff 
		{
			get 
			{
				return m_nColorFallOff;
			}
			set 
			{
				// Stored modulo 255, so 255 becomes 0.
				m_nColorFallOff = value % 255;
			}
		}
		#endregion

		private System.Windows.Forms.Timer timer1;
	}
}
