/*
 * Holds one compile-time constant string, workerDLL, for other code.
 */
namespace DorreVik.Common
{
    class WorkerName
    {
        public const string workerDLL = "DorreVik.Common.ScanFix5.5.0.62.0.ssm";
    }
}
