using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GlacialComponents.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GlacialComponents.Controls.Tests
{
	public class ScanMonitorTests
	{
		class PaintedScanMonitor : GlacialScanMonitor
		{
			public Bitmap Picture()
			{
				Bitmap bmp = new Bitmap(Width, Height);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					OnPaint(new PaintEventArgs(g, ClientRectangle));
				}
				return bmp;
			}

			// Column of the bar: the one drawn at full blue.
			public int Bar()
			{
				Bitmap bmp = Picture();
				for (int x = 0; x < Width; x++)
				{
					if (bmp.GetPixel(x, 0).B == 255)
					{
						return x;
					}
				}
				return -1;
			}

			public void Tick(int count)
			{
				MethodInfo tick = typeof(GlacialScanMonitor).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
				for (int i = 0; i < count; i++)
				{
					tick.Invoke(this, new object[] { null, EventArgs.Empty });
				}
			}
		}

		static void Pump(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
		}

		[Fact]
		public void StartMovesTheBarAndStopHaltsIt()
		{
			PaintedScanMonitor monitor = new PaintedScanMonitor();
			Assert.Equal(0, monitor.Bar());
			monitor.Start();
			Pump(300);
			monitor.Stop();
			Pump(50);
			int stopped = monitor.Bar();
			Assert.NotEqual(0, stopped);
			Pump(200);
			Assert.Equal(stopped, monitor.Bar());
		}

		[Fact]
		public void BarBouncesOffBothEdges()
		{
			PaintedScanMonitor monitor = new PaintedScanMonitor();
			monitor.Size = new Size(6, 2);
			monitor.Tick(4);
			Assert.Equal(4, monitor.Bar());
			// 7 is past Width 6 and reflects to 5, then the bar moves left.
			monitor.Tick(3);
			Assert.Equal(5, monitor.Bar());
			monitor.Tick(1);
			Assert.Equal(4, monitor.Bar());
			// -1 is negated to 1, then the bar moves right again.
			monitor.Tick(5);
			Assert.Equal(1, monitor.Bar());
			monitor.Tick(1);
			Assert.Equal(2, monitor.Bar());
		}

		[Fact]
		public void PaintDrawsTheBarWithATailFadingBehindIt()
		{
			PaintedScanMonitor monitor = new PaintedScanMonitor();
			monitor.Size = new Size(40, 3);
			monitor.TailLength = 5;

			// At the left edge moving right, the tail is mirrored inside.
			Bitmap bmp = monitor.Picture();
			int[] blue = { 255, 204, 153, 102, 51, 0, 0 };
			for (int x = 0; x < blue.Length; x++)
			{
				Assert.Equal(Color.FromArgb(255, 0, 0, blue[x]), bmp.GetPixel(x, 1));
			}

			// In the middle, the tail lies behind the motion.
			monitor.Tick(10);
			bmp = monitor.Picture();
			for (int tail = 0; tail < 5; tail++)
			{
				Assert.Equal(255 - tail * 51, bmp.GetPixel(10 - tail, 1).B);
			}
			Assert.Equal(0, bmp.GetPixel(11, 1).B);

			// Each paint releases its drawing bitmap: a thousand paints leave memory near where
			// it was.
			monitor.Size = new Size(400, 200);
			long before = Process.GetCurrentProcess().WorkingSet64;
			for (int i = 0; i < 1000; i++)
			{
				monitor.Picture().Dispose();
			}
			Assert.True(Process.GetCurrentProcess().WorkingSet64 - before < 100L << 20);
		}
	}
}
