/*
 * An empty class with sequential layout for marshalling; it holds no fields.
 */
using System.Runtime.InteropServices;

namespace DorreVik.WinForms.ScanFix5
{
	[StructLayout(LayoutKind.Sequential)]
	internal class InternalRotateOptions
	{
	}
}
