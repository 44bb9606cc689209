/*
 * Checks that building a GlacialTextBox writes one trace line for each manifest resource in the
 * controls' assembly. It also checks that both controls' ToolboxBitmap attributes name embedded
 * 16×16 bitmaps. LineListener keeps whole lines and drops partial writes, and it is removed in
 * finally so other tests never record into it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using GlacialComponents.Controls;
using Xunit;

namespace GlacialComponents.Controls.Tests
{
	public class TextBoxTests
	{
		class LineListener : TraceListener
		{
			public List<string> Lines = new List<string>();
			public override void Write(string message) { }
			public override void WriteLine(string message) { Lines.Add(message); }
		}

		static readonly string[] BitmapNames =
		{
			"GlacialComponents.Controls.GlacialScanMonitor.GlacialScanMonitor.bmp",
			"GlacialComponents.Controls.GlacialTextBox.GlacialTextBox.bmp"
		};

		[Fact]
		public void ConstructionTracesEveryResourceName()
		{
			LineListener listener = new LineListener();
			Trace.Listeners.Add(listener);
			try
			{
				new GlacialTextBox().Dispose();
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			// Sorting both sides means each resource name must appear exactly once, and nothing
			// else may appear, in any order.
			Assert.Equal(typeof(GlacialTextBox).Assembly.GetManifestResourceNames().OrderBy(n => n), listener.Lines.OrderBy(n => n));
			Assert.Subset(new HashSet<string>(listener.Lines), new HashSet<string>(BitmapNames));
		}

		[Theory]
		[InlineData(typeof(GlacialScanMonitor))]
		[InlineData(typeof(GlacialTextBox))]
		public void ToolboxBitmapIsEmbedded(Type control)
		{
			CustomAttributeData attribute = control.GetCustomAttributesData().Single(a => a.AttributeType == typeof(ToolboxBitmapAttribute));
			// The attribute's second constructor argument is the resource name, so it must be one
			// of the full names listed above.
			string name = (string)attribute.ConstructorArguments[1].Value;
			Assert.Contains(name, BitmapNames);
			using (Stream stream = control.Assembly.GetManifestResourceStream(name))
			using (Bitmap bmp = new Bitmap(stream))
			{
				// Each toolbox bitmap must decode from its stream at 16 by 16 pixels.
				Assert.Equal(new Size(16, 16), bmp.Size);
			}
		}
	}
}
