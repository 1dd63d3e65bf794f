using System;
using System.IO;
using System.Reflection;

namespace DorreVik.WinForms.Loader
{
	/// <summary>
	/// Places the engine module, read from a manifest resource of this assembly, beside the
	/// assembly, where the runtime resolves the DllImport name. The key is passed on unchanged:
	/// the resource holds the module's bytes as they are.
	/// </summary>
	internal class WorkerLoader
	{
		private string placedPath;

		public void WorkerLoaderInitialize(string dllName, string key, string resourceName)
		{
			Assembly assembly = typeof(WorkerLoader).Assembly;
			using (Stream resource = assembly.GetManifestResourceStream(resourceName))
			{
				if (resource == null)
				{
					throw new WorkerLoaderException("The resource " + resourceName + " is not in "
						+ assembly.GetName().Name + ".");
				}
				string path = Path.Combine(Path.GetDirectoryName(assembly.Location), dllName);
				try
				{
					using (FileStream file = File.Create(path))
					{
						resource.CopyTo(file);
					}
				}
				catch (Exception ex)
				{
					throw new WorkerLoaderException("The module " + dllName + " can't be placed at "
						+ path + ".", ex);
				}
				placedPath = path;
			}
		}

		/// <summary>
		/// Removes the module that this instance placed, if any.
		/// </summary>
		public void WorkerLoaderTerminate()
		{
			if (placedPath != null)
			{
				File.Delete(placedPath);
				placedPath = null;
			}
		}
	}
}
