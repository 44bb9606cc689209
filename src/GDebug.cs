using System.Diagnostics;

namespace GlacialComponents.Controls.Common
{
	/// <summary>
	/// Debug output for the controls.
	/// </summary>
	public class GDebug
	{
		/// <summary>
		/// Writes the message as one line of debug output.
		/// </summary>
		public static void DW(string strMessage)
		{
			Debug.WriteLine(strMessage);
		}
	}
}
