using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DorreVik.WinForms.ScanFix5;

namespace ScanFix5.Example
{
	/// <summary>
	/// The path of the library's callers: load the engine module, start an engine, import a
	/// bitmap, queue and execute two steps, turn a failing call into a ScanFixException,
	/// destroy the engine and unload.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			WorkerImports.LoadWorkerDllFromResource();
			try
			{
				Run();
			}
			finally
			{
				WorkerImports.UnloadWorkerDll();
			}
			Console.WriteLine("Engine destroyed, module unloaded.");
		}

		// Mono binds the engine's entry points when it compiles this method, after the load.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Run()
		{
			IntPtr engineId;
			if (WorkerImports.WorkerInitialize(out engineId) != 0)
				throw new ScanFixException("No engine could be started.");
			int id = (int)engineId;
			ErrorInfo errorInfo = new ErrorInfo();
			try
			{
				// An 8-bit, 16 x 8 black and white checkerboard at 11811 pixels per metre (300 DPI).
				const int width = 16, height = 8;
				byte[] pixels = new byte[width * height];
				for (int i = 0; i < pixels.Length; i++)
					pixels[i] = (byte)((i % width + i / width) % 2);
				RGBQUAD[] palette = new RGBQUAD[2];
				palette[1] = new RGBQUAD { rgbBlue = 255, rgbGreen = 255, rgbRed = 255 };
				IntPtr hdib = IntPtr.Zero;
				GCHandle pinned = GCHandle.Alloc(pixels, GCHandleType.Pinned);
				try
				{
					Check(WorkerImports.WorkerImportFromBitmap(id, ref hdib, 8, 1, width, 11811, 11811,
						width, height, 0, pinned.AddrOfPinnedObject(), palette.Length, ref palette[0],
						errorInfo), errorInfo);
				}
				finally
				{
					pinned.Free();
				}
				int imageWidth = 0, imageHeight = 0;
				Check(WorkerImports.WorkerGetImageWidth(id, hdib, ref imageWidth, errorInfo), errorInfo);
				Check(WorkerImports.WorkerGetImageHeight(id, hdib, ref imageHeight, errorInfo), errorInfo);
				Console.WriteLine("Image: {0} x {1} pixels", imageWidth, imageHeight);

				Check(WorkerImports.WorkerEnhancementsInsertDeskew(id, new InternalDeskewOptions(),
					errorInfo, 0), errorInfo);
				Check(WorkerImports.WorkerEnhancementsInsertRemoveBorder(id,
					new InternalBorderRemovalOptions(), errorInfo, 1), errorInfo);
				Check(WorkerImports.WorkerExecuteEnhancements(id, ref hdib, errorInfo), errorInfo);
				int count = 0;
				Check(WorkerImports.WorkerEnhancementsGetResultsCount(id, errorInfo, ref count), errorInfo);
				for (int index = 0; index < count; index++)
				{
					SF_Enhancements kind = 0;
					Check(WorkerImports.WorkerEnhancementsGetResultType(id, errorInfo, index, ref kind),
						errorInfo);
					Console.WriteLine("Result {0}: {1}", index, kind);
				}

				Check(WorkerImports.WorkerFreeImage(id, hdib, errorInfo), errorInfo);
				try
				{
					Check(WorkerImports.WorkerGetImageWidth(id, hdib, ref imageWidth, errorInfo), errorInfo);
				}
				catch (ScanFixException ex)
				{
					Console.WriteLine("ScanFixException {0}: {1}", ex.Number, ex.Message);
				}
			}
			finally
			{
				WorkerImports.WorkerDestroy(id);
			}
		}

		private static void Check(int status, ErrorInfo errorInfo)
		{
			if (status != 0)
				throw new ScanFixException(errorInfo);
		}
	}
}
