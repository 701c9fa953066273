using System;
using System.Threading.Tasks;

namespace IXRARIX.UI.Controls
{
    public static class TaskHelpers
    {
        /// <summary>
        /// Waits for the task, if any; its cancellation is expected and not an error.
        /// </summary>
        public static async Task AwaitCatchCancel(Task task)
        {
            if (task == null)
                return;
            try
            {
                await task;
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
