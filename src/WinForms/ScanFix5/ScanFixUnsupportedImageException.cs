/*
 * Specializes ScanFixException for unsupported images and adds no state of its own. Each
 * constructor forwards to the matching base constructor, so Number and serialization behave
 * exactly as in the base class.
 */
using System;

namespace DorreVik.WinForms.ScanFix5
{
	[Serializable]
    public class ScanFixUnsupportedImageException : ScanFixException
    {
		#region Constructors

		public ScanFixUnsupportedImageException() {}

		internal ScanFixUnsupportedImageException(ErrorInfo errorInfo)
			: base(errorInfo) {}

		public ScanFixUnsupportedImageException(string message)
			: base(message) {}

		public ScanFixUnsupportedImageException(string message, int number)
			: base(message, number) {}

		public ScanFixUnsupportedImageException(string message, Exception innerException)
			: base(message, innerException) {}

		/// <summary>
		/// Lets the base constructor restore Number from the serialized "Number" value.
		/// </summary>
		protected ScanFixUnsupportedImageException(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context) {}

		#endregion
    }
}
