/*
 * Contract for displaying a message asynchronously, returning a task that callers can await.
 */
using System.Threading.Tasks;

public interface IMessageService
{
    Task ShowMessageAsync(string message);
}
