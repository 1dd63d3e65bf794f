/*
 * Checks engine calls by their status, zero for success and non-zero for failure, each test
 * against a fresh engine that EngineTest starts and destroys. The tests cover the licensing and
 * evaluation settings, debug settings and the log file, an image's size and resolution across
 * export and import, failures turned into serializable exceptions, and the design-run callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using DorreVik.WinForms.ScanFix5;
using Xunit;

namespace ScanFix5.Tests
{
	public class EngineTests : EngineTest
	{
		[Fact]
		public void LicensingStaysInEvaluation()
		{
			// The unlock, integrator-key and licensed-site calls are refused, while the run-time,
			// evaluation-mode and edition setters succeed and read back the value given.
			Assert.NotEqual(0, WorkerImports.WorkerUnlockControl(1, 2, 3, 4));
			Assert.False(WorkerImports.WorkerIntegratorKey(id, 1, 2, 3, 4));
			Assert.NotEqual(0, WorkerImports.WorkerSetLicensedURL("http://localhost/"));
			Assert.NotEqual(0, WorkerImports.WorkerNeedWatermark(id));
			int value;
			Assert.Equal(0, WorkerImports.WorkerSetRunTime(id, 1));
			Assert.Equal(0, WorkerImports.WorkerSetEvalMode(id, (License.EvaluationChoice)2));
			Assert.Equal(0, WorkerImports.WorkerGetEvalMode(id, out value));
			Assert.Equal(2, value);
			Assert.Equal(0, WorkerImports.WorkerSetLicenseEdition(id, (License.LicenseChoice)3));
			Assert.Equal(0, WorkerImports.WorkerGetLicenseEdition(id, out value));
			Assert.Equal(3, value);
			// The 4 x 2 image gets a stride of (4 + 3) / 4 * 4 = 4 bytes; watermarking must hand
			// back the same handle.
			IntPtr hdib = ImportImage(4, 2), watermarked = hdib;
			Assert.Equal(0, WorkerImports.WorkerWatermarkHdib(id, ref watermarked));
			Assert.Equal(hdib, watermarked);
		}

		[Fact]
		public void DebugSettingsAndLoggedLineReadBack()
		{
			// GetTempFileName creates the file, so the finally block deletes it even when an
			// assert fails.
			string log = Path.GetTempFileName();
			int value;
			IntPtr logFile;
			try
			{
				Assert.Equal(0, WorkerImports.WorkerSetDebug(id, 1));
				Assert.Equal(0, WorkerImports.WorkerGetDebug(id, out value));
				Assert.Equal(1, value);
				Assert.Equal(0, WorkerImports.WorkerSetErrorLevel(id, 3, errorInfo));
				Assert.Equal(0, WorkerImports.WorkerGetErrorLevel(id, out value));
				Assert.Equal(3, value);
				Assert.Equal(0, WorkerImports.WorkerSetDebugLogFile(id, log, errorInfo));
				Assert.Equal(0, WorkerImports.WorkerGetDebugLogFile(id, out logFile));
				Assert.Equal(log, Marshal.PtrToStringUni(logFile));
				// The logged line is the message, a space, the number and a newline: "pages done"
				// and 12 give "pages done 12\n".
				Assert.Equal(0, WorkerImports.WorkerLogMessage(id, "pages done", 12, errorInfo));
				Assert.Equal("pages done 12\n", File.ReadAllText(log));
			}
			finally
			{
				File.Delete(log);
			}
		}

		[Fact]
		public void ImageKeepsItsSizeAndResolutionThroughExportAndImportAndFailsOnceFreed()
		{
			// ImportImage gives the 5 x 3 image a stride of (5 + 3) / 4 * 4 = 8 bytes and 11811
			// pixels per metre on both axes; only Y is then set to 2000.
			IntPtr hdib = ImportImage(5, 3), copy = IntPtr.Zero, hbitmap = IntPtr.Zero;
			Assert.Equal(0, WorkerImports.WorkerSetImageYResolution(id, ref hdib, 2000f, errorInfo));
			Assert.Equal(0, WorkerImports.WorkerExportToHbitmap(id, hdib, ref hbitmap, errorInfo));
			Assert.Equal(0, WorkerImports.WorkerImportFromHbitmap(id, ref copy, hbitmap, errorInfo));
			// The original is freed before the copy is read, so the copy's values can't come from
			// it.
			Assert.Equal(0, WorkerImports.WorkerFreeImage(id, hdib, errorInfo));
			int width = 0, height = 0;
			float xres = 0, yres = 0;
			Assert.Equal(0, WorkerImports.WorkerGetImageWidth(id, copy, ref width, errorInfo));
			Assert.Equal(0, WorkerImports.WorkerGetImageHeight(id, copy, ref height, errorInfo));
			Assert.Equal(0, WorkerImports.WorkerGetImageResolution(id, copy, ref xres, ref yres, errorInfo));
			Assert.Equal(new object[] { 5, 3, 11811f, 2000f }, new object[] { width, height, xres, yres });
			// The freed handle must now be refused by a read and by an export.
			Assert.NotEqual(0, WorkerImports.WorkerGetImageWidth(id, hdib, ref width, errorInfo));
			Assert.NotEqual(0, WorkerImports.WorkerExportToHdib(id, hdib, ref copy, errorInfo));
		}

		[Fact]
		public void FailingCallsBecomeExceptionsThatKeepTheirNumberWhenSerialized()
		{
			// The image is freed at once so the next call meets a freed handle; the 16-byte buffer
			// only feeds the 24-bit import.
			IntPtr hdib = ImportImage(2, 2), buf = Marshal.AllocHGlobal(16);
			WorkerImports.WorkerFreeImage(id, hdib, errorInfo);
			int width = 0;
			// Separate ErrorInfo objects keep the two failures' numbers and messages from
			// overwriting each other.
			ErrorInfo freed = new ErrorInfo(), unsupported = new ErrorInfo();
			int status = WorkerImports.WorkerGetImageWidth(id, hdib, ref width, freed);
			int unsupportedStatus = WorkerImports.WorkerImportFromBitmap24(id, ref hdib, 3, 1, 4, 0, 0,
				2, 2, buf, unsupported);
			Marshal.FreeHGlobal(buf);

			var exceptions = new List<ScanFixException> {
				new ScanFixException(freed), new ScanFixUnsupportedImageException(unsupported) };
			// Each exception is round-tripped through BinaryFormatter and must keep its exact
			// type, Number and Message.
			foreach (ScanFixException exception in exceptions)
			{
				var stream = new MemoryStream();
				new BinaryFormatter().Serialize(stream, exception);
				stream.Position = 0;
				var copy = (ScanFixException)new BinaryFormatter().Deserialize(stream);
				Assert.IsType(exception.GetType(), copy);
				Assert.Equal(exception.Number, copy.Number);
				Assert.Equal(exception.Message, copy.Message);
			}
			// An exception's Number must equal the status its failing call returned, and the two
			// failures must differ.
			Assert.Equal(status, exceptions[0].Number);
			Assert.Contains("freed", exceptions[0].Message);
			Assert.Equal(unsupportedStatus, exceptions[1].Number);
			Assert.Contains("not supported", exceptions[1].Message);
			Assert.NotEqual(exceptions[0].Number, exceptions[1].Number);
		}

		[Fact]
		public void DesignRunCallbacksAreCalledWithTheirData()
		{
			var calls = new List<int>();
			WorkerImports.DesignRunProc proc = data => { calls.Add(data); return true; };
			IntPtr pegId;
			Assert.Equal(0, WorkerImports.SetDesignRun(id, proc, 7));
			Assert.Equal(0, WorkerImports.WorkerInitialize2(id, out pegId, proc, 9));
			// By this point the callback has run twice, first with 7 from SetDesignRun, then with
			// 9 from WorkerInitialize2.
			Assert.Equal(new[] { 7, 9 }, calls);
			Assert.Equal(0, WorkerImports.WorkerSetDebug((int)pegId, 1));
			// Keeps the delegate from being collected while native code may still call through its
			// marshalled pointer.
			GC.KeepAlive(proc);
		}
	}
}
