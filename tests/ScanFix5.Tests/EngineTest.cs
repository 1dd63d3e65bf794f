using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DorreVik.WinForms.ScanFix5;
using Xunit;

namespace ScanFix5.Tests
{
	/// <summary>
	/// Loads the engine module and starts an engine before a test's own method is compiled, as
	/// Mono binds a DllImport then; destroys the engine afterwards.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly int id;
		internal readonly ErrorInfo errorInfo = new ErrorInfo();

		protected EngineTest()
		{
			WorkerImports.LoadWorkerDllFromResource();
			id = StartEngine();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int StartEngine()
		{
			IntPtr engineId;
			Assert.Equal(0, WorkerImports.WorkerInitialize(out engineId));
			return (int)engineId;
		}

		public void Dispose()
		{
			WorkerImports.WorkerDestroy(id);
		}

		/// <summary>
		/// Imports an 8-bit, two-colour width x height bitmap at 11811 pixels per metre.
		/// </summary>
		protected IntPtr ImportImage(int width, int height)
		{
			int stride = (width + 3) / 4 * 4;
			IntPtr buf = Marshal.AllocHGlobal(stride * height);
			RGBQUAD[] palette = new RGBQUAD[2];
			IntPtr hdib = IntPtr.Zero;
			try
			{
				Assert.Equal(0, WorkerImports.WorkerImportFromBitmap(id, ref hdib, 8, 1, stride,
					11811, 11811, width, height, 0, buf, palette.Length, ref palette[0], errorInfo));
			}
			finally
			{
				Marshal.FreeHGlobal(buf);
			}
			return hdib;
		}
	}
}
