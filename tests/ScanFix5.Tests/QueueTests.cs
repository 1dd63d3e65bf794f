/*
 * Exercises single operations on an image and the engine's step queue. Steps reads either the
 * queued steps or the last execution's results as kinds, which the tests compare after inserting,
 * removing, clearing, executing, and writing and rereading the queue.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using DorreVik.WinForms.ScanFix5;
using Xunit;

namespace ScanFix5.Tests
{
	public class QueueTests : EngineTest
	{
		/// <summary>
		/// Reads the count, then each index's kind, from the results or the queued steps; a count
		/// of zero gives an empty array.
		/// </summary>
		private SF_Enhancements[] Steps(bool results)
		{
			int count = 0;
			Assert.Equal(0, results ? WorkerImports.WorkerEnhancementsGetResultsCount(id, errorInfo, ref count)
				: WorkerImports.WorkerEnhancementsGetCount(id, errorInfo, ref count));
			return Enumerable.Range(0, count).Select(index =>
			{
				SF_Enhancements kind = 0;
				Assert.Equal(0, results ? WorkerImports.WorkerEnhancementsGetResultType(id, errorInfo, index, ref kind)
					: WorkerImports.WorkerEnhancementsGetOptionType(id, errorInfo, index, ref kind));
				return kind;
			}).ToArray();
		}

		/// <summary>
		/// The last argument is the position: Deskew at 0 gives [Deskew], Mirror at 0 gives
		/// [Mirror, Deskew], Rescale at 1 gives [Mirror, Rescale, Deskew].
		/// </summary>
		private void InsertDeskewMirrorRescale()
		{
			Assert.Equal(0, WorkerImports.WorkerEnhancementsInsertDeskew(id, new InternalDeskewOptions(), errorInfo, 0));
			Assert.Equal(0, WorkerImports.WorkerEnhancementsInsertMirror(id, errorInfo, 0));
			Assert.Equal(0, WorkerImports.WorkerEnhancementsInsertRescale(id, new RescaleOptions(), errorInfo, 1));
		}

		[Fact]
		public void SingleOperationsLeaveALiveImageAndFailOnAFreedOne()
		{
			IntPtr hdib = ImportImage(4, 4), before = hdib;
			RGBQUAD pad = new RGBQUAD();
			// The lambdas capture hdib itself, so a handle changed through ref is what later
			// operations and asserts see.
			Func<int>[] operations = {
				() => WorkerImports.WorkerDeskew(id, ref hdib, new InternalDeskewOptions(), new DeskewResults(), errorInfo),
				() => WorkerImports.WorkerRotate(id, ref hdib, 90.0, ref pad, errorInfo),
				() => WorkerImports.WorkerGetRectangle(id, ref hdib, 0, 0, 2, 2, true, ref pad, errorInfo),
				() => WorkerImports.WorkerScale(id, ref hdib, 0.5, 0.5, errorInfo),
				() => WorkerImports.WorkerBinarize(id, ref hdib, new InternalBinarizeOptions(), true, errorInfo),
			};
			Assert.All(operations, operation => Assert.Equal(0, operation()));
			// Every operation succeeded on the live 4 x 4 image and kept the same handle value.
			Assert.Equal(before, hdib);
			WorkerImports.WorkerFreeImage(id, hdib, errorInfo);
			Assert.All(operations, operation => Assert.NotEqual(0, operation()));
			// The shared ErrorInfo holds the message of the last of the five failures.
			Assert.Contains("freed", errorInfo.Message);
		}

		[Fact]
		public void StepsComeBackInTheirOrderAndKindAndRemoveAndClearChangeTheCount()
		{
			InsertDeskewMirrorRescale();
			// With three steps queued, position 4 is refused and the queue stays as it was.
			Assert.NotEqual(0, WorkerImports.WorkerEnhancementsInsertFlip(id, errorInfo, 4));
			Assert.Equal(new[] { SF_Enhancements.Mirror, SF_Enhancements.Rescale, SF_Enhancements.Deskew },
				Steps(false));
			// Deskew options read only where a Deskew step sits: index 2, not index 0, which holds
			// Mirror.
			Assert.Equal(0, WorkerImports.WorkerEnhancementsGetDeskew(id, new InternalDeskewOptions(), errorInfo, 2));
			Assert.NotEqual(0, WorkerImports.WorkerEnhancementsGetDeskew(id, new InternalDeskewOptions(), errorInfo, 0));
			Assert.Equal(0, WorkerImports.WorkerEnhancementsRemove(id, errorInfo, 1));
			Assert.Equal(new[] { SF_Enhancements.Mirror, SF_Enhancements.Deskew }, Steps(false));
			Assert.Equal(0, WorkerImports.WorkerEnhancementsClear(id, errorInfo));
			Assert.Empty(Steps(false));
		}

		[Fact]
		public void ExecuteGivesOneResultAStepOfTheSameKind()
		{
			InsertDeskewMirrorRescale();
			IntPtr hdib = ImportImage(4, 4);
			Assert.Equal(0, WorkerImports.WorkerExecuteEnhancements(id, ref hdib, errorInfo));
			// Execution gives one result per queued step, of the same kind and order.
			Assert.Equal(Steps(false), Steps(true));
			Assert.Equal(0, WorkerImports.WorkerEnhancementsGetDeskewResult(id, new DeskewResults(), errorInfo, 2));
			Assert.NotEqual(0, WorkerImports.WorkerEnhancementsGetDeskewResult(id, new DeskewResults(), errorInfo, 0));
		}

		[Fact]
		public void QueueWrittenToAStreamReadsBackAndUnreadableTextLeavesIt()
		{
			InsertDeskewMirrorRescale();
			SF_Enhancements[] queued = Steps(false);
			IntPtr stream;
			// The queue comes back as a UTF-16 text pointer, copied into a string before the queue
			// is cleared and reread from it.
			Assert.Equal(0, WorkerImports.WorkerWriteToStream(id, errorInfo, out stream));
			string text = Marshal.PtrToStringUni(stream);
			WorkerImports.WorkerEnhancementsClear(id, errorInfo);
			Assert.Equal(0, WorkerImports.WorkerReadFromStream(id, errorInfo, text));
			Assert.Equal(queued, Steps(false));
			// Unreadable text fails and leaves the queue it found in place.
			Assert.NotEqual(0, WorkerImports.WorkerReadFromStream(id, errorInfo, "Deskew,"));
			Assert.Equal(queued, Steps(false));
		}
	}
}
