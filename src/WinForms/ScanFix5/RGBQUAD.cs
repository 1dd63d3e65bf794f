using System.Runtime.InteropServices;

namespace DorreVik.WinForms.ScanFix5
{
	/// <summary>
	/// The Win32 palette entry: four bytes, so that an array of them is one block.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RGBQUAD
	{
		public byte rgbBlue;
		public byte rgbGreen;
		public byte rgbRed;
		public byte rgbReserved;
	}
}
