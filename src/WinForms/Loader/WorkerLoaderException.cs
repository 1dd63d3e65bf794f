/*
 * An exception that WorkerLoader raises when the named resource is missing or the module can't be
 * written; the protected constructor lets it deserialize.
 */
using System;

namespace DorreVik.WinForms.Loader
{
	[Serializable]
	public class WorkerLoaderException : Exception
	{
		#region Constructors

		public WorkerLoaderException(string message)
			: base(message) {}

		public WorkerLoaderException(string message, Exception innerException)
			: base(message, innerException) {}

		protected WorkerLoaderException(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context) {}

		#endregion
	}
}
