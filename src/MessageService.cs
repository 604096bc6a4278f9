using System.Threading.Tasks;
using System.Windows;

public class MessageService : IMessageService
{
    public async Task ShowMessageAsync(string message)
    {
        await Task.Run(() => MessageBox.Show(message));
    }
}
