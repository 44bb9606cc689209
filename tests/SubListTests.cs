/*
 * Tests OBSubList's item collection, mouse selection and hover, scroll bar, drawing and designer
 * support. Collection tests use a bare list. The rest use Shown, which puts a TestList on a
 * visible form and paints it once, and each must be paired with Close in a finally. TestList
 * reaches the protected mouse and paint methods and the scroll bar, while Band, Same and Ink
 * compare or measure rendered bitmaps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using GlacialComponents.Controls;
using Xunit;
using BSLItem = GlacialComponents.Controls.OBSubList.BSLItem;

namespace GlacialComponents.Controls.Tests
{
	public class SubListTests
	{
		// The list as its parent sees it: mouse input and painting arrive through the control's
		// own event methods.
		class TestList : OBSubList
		{
			public void Press(int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0)); }
			public void Hover(int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 5, y, 0)); }
			public void Depart() { OnMouseLeave(EventArgs.Empty); }
			public void PaintOnce()
			{
				using (Bitmap bmp = new Bitmap(Width, Height))
				using (Graphics g = Graphics.FromImage(bmp))
				{
					OnPaint(new PaintEventArgs(g, ClientRectangle));
				}
			}
			/// <summary>
			/// Takes the scroll bar to be the list's first child control; the cast throws if
			/// another control comes first.
			/// </summary>
			public VScrollBar Bar { get { return (VScrollBar)Controls[0]; } }
		}

		// A list with the given number of items, shown on a form, with 4 whole rows of 18 pixels.
		static TestList Shown(int items)
		{
			Form form = new Form();
			TestList list = new TestList();
			// AutoHeight is turned off before sizing, so the tests can rely on the 80-pixel height
			// set next when they count rows.
			list.AutoHeight = false;
			list.Size = new Size(100, 80);
			for (int i = 0; i < items; i++)
			{
				list.Items.Add("item " + i);
			}
			form.Controls.Add(list);
			form.Show();
			// Painting once after the form is shown lets the list set up its scroll bar before a
			// test reads it; later tests repaint after each change for the same reason.
			list.PaintOnce();
			return list;
		}

		static void Close(Control list)
		{
			// Disposing the form disposes the list along with it.
			list.FindForm().Dispose();
		}

		[Fact]
		public void ItemsAddInsertRemoveAndFind()
		{
			OBSubList.BSLItemCollection items = new OBSubList().Items;
			int changes = 0;
			items.ChangedEvent += delegate { changes++; };

			// Add returns the new item's index. Insert(-1, …) appends and returns 2, and Insert(0,
			// …) puts "c" first.
			Assert.Equal(0, items.Add("a"));
			BSLItem b = new BSLItem();
			b.Text = "b";
			Assert.Equal(1, items.Add(b));
			Assert.Equal(2, items.Insert(-1, "a"));
			Assert.Equal(0, items.Insert(0, "c"));
			// Each of the two adds and two inserts raised ChangedEvent exactly once.
			Assert.Equal(4, changes);
			Assert.Equal(new[] { "c", "a", "b", "a" }, new[] { items[0].Text, items[1].Text, items[2].Text, items[3].Text });

			// A search begins at the start index itself, so start 1 finds 1 and start 2 finds 3.
			// The expected values for starts 5, -1 and 4 pin down out-of-range starts, and "A"
			// shows the match is case-sensitive.
			Assert.Equal(1, items.FindNextItemIndex(1, "a"));
			Assert.Equal(3, items.FindNextItemIndex(2, "a"));
			Assert.Equal(1, items.FindNextItemIndex(5, "a"));
			Assert.Equal(1, items.FindNextItemIndex(-1, "a"));
			Assert.Equal(-1, items.FindNextItemIndex(4, "a"));
			Assert.Equal(-1, items.FindNextItemIndex(0, "A"));

			// Index 4, equal to Count, and index -1 remove nothing and raise no event. Removing
			// index 0 raises one and leaves a, b, a.
			items.Remove(4);
			items.Remove(-1);
			Assert.Equal(4, changes);
			items.Remove(0);
			Assert.Equal(5, changes);
			Assert.Equal(3, items.Count);
			Assert.Equal("a", items[0].Text);
		}

		[Fact]
		public void ItemChangesAreForwardedOnlyWhenTheyChangeSomething()
		{
			OBSubList.BSLItemCollection items = new OBSubList().Items;
			items.Add("a");
			int changes = 0;
			items.ChangedEvent += delegate { changes++; };

			// Setting Text or Alignment to its current value raises nothing, and the test expects
			// no event for a new BandImage either.
			items[0].Text = "a";
			items[0].Alignment = HorizontalAlignment.Left;
			items[0].BandImage = new Bitmap(2, 2);
			Assert.Equal(0, changes);
			// Two real changes give exactly two events.
			items[0].Text = "b";
			items[0].Alignment = HorizontalAlignment.Right;
			Assert.Equal(2, changes);
		}

		[Fact]
		public void MouseDownSelectsTheRowUnderThePointer()
		{
			TestList list = Shown(10);
			try
			{
				List<int> selected = new List<int>();
				list.SelectedEvent += delegate(object source, OBSubList.SelectedEventArgs e) { selected.Add(e.ItemIndex); };
				// At scroll 3, row 0 shows item 3, and a press at y 40 falls in row 40 / 18 = 2,
				// which is item 5.
				list.Bar.Value = 3;

				list.Press(40);
				Assert.Equal(5, list.SelectedItem);
				list.Bar.Value = 6;
				// At scroll 6, y 75 is row 4, index 10, past the last item; the selection clears
				// and SelectedEvent still fires with -1.
				list.Press(75);
				Assert.Equal(new[] { 5, -1 }, selected);
				Assert.Equal(-1, list.SelectedItem);

				// A hover at y 20 is row 1, which plus scroll 6 is item 7; leaving the list resets
				// the hover to -1.
				list.Hover(20);
				Assert.Equal(7, list.HoverItem);
				list.Depart();
				Assert.Equal(-1, list.HoverItem);
			}
			finally
			{
				Close(list);
			}
		}

		[Fact]
		public void ScrollBarFollowsTheItems()
		{
			TestList list = Shown(10);
			try
			{
				Assert.True(list.Bar.Visible);
				// Maximum is Count - 1 = 9 and LargeChange is the 4 whole rows, so the reachable
				// positions 0 to 6 each show a full page.
				Assert.Equal(9, list.Bar.Maximum);
				Assert.Equal(4, list.Bar.LargeChange);

				// After the last two items go while scrolled to 6, painting pulls the position
				// back to 4, the last start that still fills 4 rows of 8 items, and Maximum drops
				// to 7.
				list.Bar.Value = 6;
				list.Items.Remove(9);
				list.Items.Remove(8);
				list.PaintOnce();
				Assert.Equal(4, list.VScrollPos);
				Assert.Equal(7, list.Bar.Maximum);

				for (int i = 0; i < 4; i++)
				{
					list.Items.Remove(0);
				}
				list.PaintOnce();
				// Four items fit in four rows, so the bar hides and the position returns to 0.
				Assert.False(list.Bar.Visible);
				Assert.Equal(0, list.VScrollPos);

				// Scrolled, emptied, then refilled with items that fit: drawing and clicks start
				// from the top again.
				for (int i = 0; i < 6; i++)
				{
					list.Items.Add("more " + i);
				}
				list.PaintOnce();
				// Ten items scrolled to 6 are then all removed, so the old offset must not survive
				// once the list is refilled.
				list.Bar.Value = 6;
				while (list.Count > 0)
				{
					list.Items.Remove(0);
				}
				list.PaintOnce();
				list.Items.Add("new");
				list.PaintOnce();
				Assert.Equal(0, list.VScrollPos);
				list.Press(5);
				// With the position back at 0, a press at y 5 hits row 0 and selects item 0.
				Assert.Equal(0, list.SelectedItem);
			}
			finally
			{
				Close(list);
			}
		}

		static Bitmap Band(Bitmap bmp, int row, int height)
		{
			// Copies one row-high strip of the picture; row n starts at y = n * height.
			return bmp.Clone(new Rectangle(0, row * height, bmp.Width, height), bmp.PixelFormat);
		}

		/// <summary>
		/// Compares pixel by pixel over a's size, so b must be at least as large.
		/// </summary>
		static bool Same(Bitmap a, Bitmap b)
		{
			for (int x = 0; x < a.Width; x++)
			{
				for (int y = 0; y < a.Height; y++)
				{
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
					{
						return false;
					}
				}
			}
			return true;
		}

		[Fact]
		public void DrawListDrawsEachRowInItsOwnBandFromTheScrollPosition()
		{
			TestList list = Shown(10);
			try
			{
				list.Bar.Value = 3;
				// At scroll 3 with item 4 selected, band 1 is the selected row and must differ.
				// Bands 0, 2 and 3 are expected to be identical, so DrawList paints each row's
				// state and not the item text.
				list.SelectedItem = 4;
				Bitmap bmp = new Bitmap(100, 72);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.Magenta);
					Assert.True(list.DrawList(g, new Rectangle(0, 0, 100, 72)));
				}
				Assert.False(Same(Band(bmp, 0, 18), Band(bmp, 1, 18)));
				Assert.True(Same(Band(bmp, 0, 18), Band(bmp, 2, 18)));
				Assert.True(Same(Band(bmp, 0, 18), Band(bmp, 3, 18)));
			}
			finally
			{
				Close(list);
			}
		}

		// Horizontal extent of the dark pixels in the picture.
		static int[] Ink(Bitmap bmp)
		{
			// Both stay -1 when no pixel is dark.
			int left = -1, right = -1;
			for (int x = 0; x < bmp.Width; x++)
			{
				for (int y = 0; y < bmp.Height; y++)
				{
					// Brightness under 0.3 counts as ink, which picks out the text against the
					// white fill.
					if (bmp.GetPixel(x, y).GetBrightness() < 0.3)
					{
						if (left < 0)
						{
							left = x;
						}
						right = x;
					}
				}
			}
			return new[] { left, right };
		}

		static Bitmap Item(OBSubList list, string text, Bitmap image, HorizontalAlignment alignment)
		{
			Bitmap bmp = new Bitmap(200, 40);
			// A white background lets Ink find the drawn text.
			list.DrawItem(bmp, bmp.Size, text, image, alignment, Brushes.White);
			return bmp;
		}

		[Fact]
		public void DrawItemPlacesTextAndImageAndGrowsTheHeight()
		{
			OBSubList list = new OBSubList();
			int[] left = Ink(Item(list, "W", null, HorizontalAlignment.Left));
			int[] center = Ink(Item(list, "W", null, HorizontalAlignment.Center));
			int[] right = Ink(Item(list, "W", null, HorizontalAlignment.Right));
			// Left text starts a few pixels in. The centered text's left plus right edge near 200
			// puts its middle near 100, and right text ends within the last 15 pixels.
			Assert.InRange(left[0], 4, 8);
			Assert.InRange(center[0] + center[1], 190, 210);
			Assert.InRange(right[1], 185, 199);
			// With no image, MaxHeight is the font height plus 4, and ItemHeight follows it.
			Assert.Equal(list.Font.Height + 4, list.MaxHeight);
			Assert.Equal(list.MaxHeight, list.ItemHeight);

			Bitmap image = new Bitmap(30, 30);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(Color.Red);
			}
			Bitmap bmp = Item(list, "W", image, HorizontalAlignment.Left);
			// The 30×30 image is drawn from (2, 2) to (31, 31) with a white margin at (1, 1). The
			// text then starts near 34, and both heights grow to 30 + 4 = 34.
			Assert.Equal(Color.FromArgb(255, 255, 0, 0), bmp.GetPixel(2, 2));
			Assert.Equal(Color.FromArgb(255, 255, 0, 0), bmp.GetPixel(31, 31));
			Assert.Equal(Color.FromArgb(255, 255, 255, 255), bmp.GetPixel(1, 1));
			Assert.InRange(Ink(bmp)[0], 34, 38);
			Assert.Equal(34, list.MaxHeight);
			Assert.Equal(34, list.ItemHeight);

			// Drawing a shorter item afterwards leaves MaxHeight at 34, so it only grows.
			Item(list, "W", null, HorizontalAlignment.Left);
			Assert.Equal(34, list.MaxHeight);
		}

		[Fact]
		public void ManagedRefreshInvalidatesOnlyWhileRedrawStateIsOn()
		{
			TestList list = Shown(1);
			try
			{
				int invalidated = 0;
				list.Invalidated += delegate { invalidated++; };
				// ManagedRefresh invalidates the list once while RedrawState is true, and not at
				// all once it is false.
				list.ManagedRefresh();
				Assert.Equal(1, invalidated);
				list.RedrawState = false;
				list.ManagedRefresh();
				Assert.Equal(1, invalidated);
			}
			finally
			{
				Close(list);
			}
		}

		/// <summary>
		/// A minimal descriptor context for the collection editor: it names the list as the edited
		/// instance and its Items property, and offers no services or container.
		/// </summary>
		class ListContext : ITypeDescriptorContext
		{
			public object Instance { get; set; }
			public IContainer Container { get { return null; } }
			public PropertyDescriptor PropertyDescriptor { get { return TypeDescriptor.GetProperties(Instance)["Items"]; } }
			public bool OnComponentChanging() { return true; }
			public void OnComponentChanged() { }
			public object GetService(Type serviceType) { return null; }
		}

		[Fact]
		public void DesignerWritesItemsAsCodeAndTheEditorRefreshesTheList()
		{
			// The item converter writes a BSLItem as a call to its parameterless constructor, with
			// IsComplete false, so the item's properties must be set in separate statements.
			TypeConverter converter = TypeDescriptor.GetConverter(new BSLItem());
			Assert.True(converter.CanConvertTo(typeof(InstanceDescriptor)));
			InstanceDescriptor descriptor = (InstanceDescriptor)converter.ConvertTo(new BSLItem(), typeof(InstanceDescriptor));
			Assert.Equal(typeof(BSLItem).GetConstructor(Type.EmptyTypes), descriptor.MemberInfo);
			Assert.False(descriptor.IsComplete);

			TestList list = Shown(2);
			try
			{
				int invalidated = 0;
				list.Invalidated += delegate { invalidated++; };
				OBSubList.CustomSubCollectionEditor editor = new OBSubList.CustomSubCollectionEditor(typeof(OBSubList.BSLItemCollection));
				// With no service provider, the editor returns the same collection and invalidates
				// the list so it redraws.
				object edited = editor.EditValue(new ListContext { Instance = list }, null, list.Items);
				Assert.Same(list.Items, edited);
				Assert.True(invalidated > 0);
			}
			finally
			{
				Close(list);
			}
		}
	}
}
