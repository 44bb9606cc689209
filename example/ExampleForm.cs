/*
 * Builds a window holding a scan monitor, a text box and an OBSubList. It fills the list with ten
 * text items plus one item with an image, then starts the monitor's animation. The form handles
 * the list's Paint event itself: DrawList paints the rows' states, then each visible item is
 * rendered with DrawItem into its own bitmap and copied onto its row. Selections come back through
 * SelectedEvent and are written to the console.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GlacialComponents.Controls;

namespace GlacialComponents.Controls.Example
{
	/// <summary>
	/// A form with the three controls. As the parent of the OBSubList, it draws the list.
	/// </summary>
	public class ExampleForm : System.Windows.Forms.Form
	{
		private GlacialScanMonitor scanMonitor;
		private GlacialTextBox textBox;
		private OBSubList subList;

		public ExampleForm()
		{
			this.Text = "GlacialComponents.Controls";
			this.ClientSize = new Size(300, 260);

			scanMonitor = new GlacialScanMonitor();
			scanMonitor.Location = new Point(10, 10);
			scanMonitor.Size = new Size(280, 30);
			scanMonitor.TailLength = 20;

			textBox = new GlacialTextBox();
			textBox.Location = new Point(10, 50);
			textBox.Width = 280;
			textBox.Text = "GlacialTextBox";

			subList = new OBSubList();
			subList.Location = new Point(10, 80);
			subList.Size = new Size(280, 170);
			for (int i = 1; i <= 10; i++)
			{
				subList.Items.Add("Item " + i);
			}
			OBSubList.BSLItem item = new OBSubList.BSLItem();
			item.Text = "With an image";
			item.BandImage = new Bitmap(SystemIcons.Information.ToBitmap(), 16, 16);
			// Inserting at 1 shifts "Item 2" onward down one, so the list reads Item 1, With an
			// image, Item 2, Item 3 and so on.
			subList.Items.Insert(1, item);
			// After the insert, index 3 holds "Item 3", which is drawn right-aligned.
			subList.Items[3].Alignment = HorizontalAlignment.Right;
			subList.SelectedEvent += new OBSubList.SelectedEventHandler(subList_SelectedEvent);
			subList.Paint += new PaintEventHandler(subList_Paint);

			this.Controls.AddRange(new Control[] { scanMonitor, textBox, subList });
			scanMonitor.Start();
		}

		private void subList_SelectedEvent(object source, OBSubList.SelectedEventArgs e)
		{
			// A negative index, as from a click below the last item, means nothing is selected and
			// cannot index Items.
			if (e.ItemIndex >= 0)
			{
				Console.WriteLine("Selected {0}: {1}", e.ItemIndex, subList.Items[e.ItemIndex].Text);
			}
		}

		// Draws the rows' states, then each visible item on its row, clear of the scroll bar.
		private void subList_Paint(object sender, PaintEventArgs e)
		{
			// Removing the scroll bar's width keeps items from being drawn under the vertical
			// scroll bar.
			Rectangle rectList = new Rectangle(0, 0, subList.Width - SystemInformation.VerticalScrollBarWidth, subList.Height);
			subList.DrawList(e.Graphics, rectList);

			// Stops at whichever comes first, the rows that fit or the last item: 11 items
			// scrolled to 9 draw only rows 0 and 1.
			for (int row = 0; row < subList.VisibleRows && subList.VScrollPos + row < subList.Count; row++)
			{
				int index = subList.VScrollPos + row;
				OBSubList.BSLItem item = subList.Items[index];
				// Each item is inset 2 pixels on every side of its row, so it is 4 smaller in both
				// directions and placed at (2, row * ItemHeight + 2).
				Size sizeItem = new Size(rectList.Width - 4, subList.ItemHeight - 4);
				Bitmap bmpItem = new Bitmap(sizeItem.Width, sizeItem.Height);
				// Only the selected item gets the list's selection color; the brush is disposed
				// once DrawItem returns.
				using (Brush brushBackground = new SolidBrush((index == subList.SelectedItem) ? subList.SelectionColor : SystemColors.Control))
				{
					subList.DrawItem(bmpItem, sizeItem, item.Text, item.BandImage as Bitmap, item.Alignment, brushBackground);
				}
				e.Graphics.DrawImage(bmpItem, 2, row * subList.ItemHeight + 2);
				bmpItem.Dispose();
			}
		}

		[STAThread]
		static void Main()
		{
			// Trace lines, such as the resource names a GlacialTextBox traces when built, go to
			// the console.
			Trace.Listeners.Add(new ConsoleTraceListener());
			Application.Run(new ExampleForm());
		}
	}
}
