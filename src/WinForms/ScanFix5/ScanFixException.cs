/*
 * Defines a serializable exception that carries an integer error number beside its message. Number
 * comes from an ErrorInfo, an explicit argument, or -1 for the message-only constructor. It
 * survives serialization because GetObjectData writes it under the "Number" key that the protected
 * constructor reads back.
 */
using System;

namespace DorreVik.WinForms.ScanFix5
{
	[Serializable]
    public class ScanFixException : Exception
    {
		#region Fields

		private int errorNumber;

		#endregion

		#region Constructors

		/// <summary>
		/// Leaves Number at 0, as does the inner-exception constructor.
		/// </summary>
		public ScanFixException() {}

		/// <summary>
		/// Internal, so only code in this assembly can build one from an ErrorInfo.
		/// </summary>
		internal ScanFixException(ErrorInfo errorInfo)
			: base(errorInfo.Message)
		{
			errorNumber = errorInfo.Number;
		}

		public ScanFixException(string message) 
			: base(message)
		{
			errorNumber = -1;
		}

		public ScanFixException(string message, int number)
			: base(message)
		{
			errorNumber = number;
		}

		public ScanFixException(string message, Exception innerException)
			: base(message, innerException) {}

		protected ScanFixException(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base (info, context)
		{
			// Throws if the stream lacks the "Number" entry.
			errorNumber = info.GetInt32("Number");
		}

		/// <summary>
		/// Carries Number across a serialization boundary.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Number", errorNumber);
		}

		#endregion

		#region Properties

		public int Number
		{
			get
			{
				return errorNumber;
			}
		}

		#endregion
    }
}
