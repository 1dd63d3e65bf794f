using System.Runtime.InteropServices;

namespace DorreVik.WinForms.ScanFix5
{
	/// <summary>
	/// The engine's error details. A failing call writes its number and an ANSI message into
	/// the fields, and the [In][Out] marshalling copies them back.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal class ErrorInfo
	{
		private int number;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		private string message;

		public int Number
		{
			get
			{
				return number;
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
		}
	}
}
