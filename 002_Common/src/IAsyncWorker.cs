/*
 * Declares a single parameterless work entry point.
 */
namespace GALRINOR.Common
{
	public interface IAsyncWorker
	{
		void WorkerProc();
	}
}
