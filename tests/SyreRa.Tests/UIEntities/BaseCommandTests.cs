/*
 * Exercises BaseCommand's factories directly, with no app or container, using counters and a
 * TaskCompletionSource to observe when and how often the wrapped delegate runs.
 */
using System.Threading.Tasks;
using SyreRa.UI.Entities.Commands;
using Xunit;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// The rules the screens' commands rest on: the parameter reaches the task, CanExecute gates
    /// it, and a running task is not started twice.
    /// </summary>
    public class BaseCommandTests
    {
        [Fact]
        public void TypedCommandGetsItsParameterAndDefaultForAnyOther()
        {
            var received = new System.Collections.Generic.List<int>();
            var command = BaseCommand.FromTask<int>(value =>
            {
                received.Add(value);
                return Task.CompletedTask;
            });

            command.Execute(5);
            command.Execute("not a number");

            // A string can't be an int, so the typed command passes default(int), which is 0,
            // instead of skipping the call or throwing.
            Assert.Equal(new[] { 5, 0 }, received);
        }

        [Fact]
        public void RefusedCommandDoesNotRun()
        {
            var runs = 0;
            var command = BaseCommand.FromTask(() =>
            {
                runs++;
                return Task.CompletedTask;
            }, () => false);

            command.Execute(null);

            Assert.False(command.CanExecute(null));
            Assert.Equal(0, runs);
        }

        [Fact]
        public async Task RunningTaskIsNotStartedAgain()
        {
            var runs = 0;
            var changes = 0;
            var gate = new TaskCompletionSource<bool>();
            var command = BaseCommand.FromTask(async () =>
            {
                runs++;
                await gate.Task;
            });
            command.CanExecuteChanged += (s, e) => changes++;

            // ExecuteAsync returns while the task waits on gate, leaving the command mid-run for
            // the checks that follow.
            var firstRun = command.ExecuteAsync(null);
            Assert.False(command.CanExecute(null));
            // Ignored, because the first run still holds the command.
            command.Execute(null);

            gate.SetResult(true);
            await firstRun;

            Assert.Equal(1, runs);
            Assert.True(command.CanExecute(null));
            // CanExecuteChanged fires once when the run starts and once when it ends, giving two.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ActionGetsTheParameterAsItIs()
        {
            object received = null;
            var command = BaseCommand.FromAction(parameter => received = parameter);

            command.Execute("value");

            Assert.Equal("value", received);
        }
    }
}
