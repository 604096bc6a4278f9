/*
 * Tests that a throttled command refuses a repeat run within its interval. It also checks that the
 * command raises CanExecuteChanged with CanExecute true once the interval has passed.
 */
using System;
using System.Threading.Tasks;
using TellaRio.Source;
using Xunit;

namespace LaserControl.Tests
{
    public class ThrottledCommandTests
    {
        [Fact]
        public async Task RepeatInsideTheIntervalIsRefusedAndTheCommandComesBackAfterIt()
        {
            int runs = 0;
            var command = new ThrottledCommand(() => { runs++; return Task.CompletedTask; }, TimeSpan.FromMilliseconds(100));
            command.Execute(null);
            var cameBack = new TaskCompletionSource<bool>();
            // The handler is attached after the first run, so it sees only the change back to
            // executable. The 5-second wait bounds the 100 ms interval.
            command.CanExecuteChanged += (s, e) => cameBack.TrySetResult(command.CanExecute(null));

            command.Execute(null);

            Assert.Equal(1, runs);
            Assert.True(await cameBack.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        }
    }
}
