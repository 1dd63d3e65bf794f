using System.IO;
using DorreVik.Common;
using DorreVik.WinForms.Loader;
using DorreVik.WinForms.ScanFix5;
using Xunit;

// The loader tests remove the placed module that the other tests load: run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanFix5.Tests
{
	public class LoaderTests
	{
		// Mono binds a DllImport when it compiles the calling method: load before the tests run.
		public LoaderTests()
		{
			WorkerImports.LoadWorkerDllFromResource();
		}

		[Fact]
		public void EngineInstanceStartsAndEndsOnce()
		{
			System.IntPtr id;
			Assert.Equal(0, WorkerImports.WorkerInitialize(out id));
			Assert.Equal(0, WorkerImports.WorkerDestroy((int)id));
			Assert.NotEqual(0, WorkerImports.WorkerDestroy((int)id));
		}

		[Fact]
		public void UnloadAfterTwoLoadsRemovesTheModuleAndLoadWorksAgain()
		{
			string placed = Path.Combine(Path.GetDirectoryName(typeof(WorkerImports).Assembly.Location),
				WorkerName.workerDLL);
			WorkerImports.LoadWorkerDllFromResource();
			Assert.True(File.Exists(placed));
			WorkerImports.UnloadWorkerDll();
			Assert.False(File.Exists(placed));
			WorkerImports.LoadWorkerDllFromResource();
			Assert.True(File.Exists(placed));
			System.IntPtr id;
			Assert.Equal(0, WorkerImports.WorkerInitialize(out id));
			WorkerImports.WorkerDestroy((int)id);
		}

		[Fact]
		public void MissingResourceThrows()
		{
			var ex = Assert.Throws<WorkerLoaderException>(() =>
				new WorkerLoader().WorkerLoaderInitialize(WorkerName.workerDLL, "", "No.Such.Resource"));
			Assert.Contains("No.Such.Resource", ex.Message);
		}
	}
}
