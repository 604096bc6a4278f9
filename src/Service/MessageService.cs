/*
 * Shows a message box on a thread-pool thread through Task.Run, so the returned task completes
 * when the box is closed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace TellaRio.Service
{
    public class MessageService : IMessageService
    {
        public async Task ShowMessageAsync(string message)
        {
            await Task.Run(() => MessageBox.Show(message));
        }
    }
}
