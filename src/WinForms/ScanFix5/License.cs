/*
 * Nests two enums without members; the tests cast plain numbers into them.
 */
namespace DorreVik.WinForms.ScanFix5
{
	public class License
	{
		public enum EvaluationChoice
		{
		}

		public enum LicenseChoice
		{
		}
	}
}
