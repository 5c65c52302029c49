/*
 * Unit tests of the app's infrastructure classes that need neither the server nor the UI: the
 * dialog queue, version comparison, process storage and the SQLite log target.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs;
using TORRINOR.Mobile.Infrastructure.Common.Interop;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using Xunit;
using Version = TORRINOR.Mobile.Infrastructure.Common.Data.Version;

namespace TORRINOR.Tests
{
    public class InfrastructureTests
    {
        [Fact]
        public void DialogQueueShowsOneDialogPerIdInPriorityOrderAndMovesToTheNextWhenDropped()
        {
            var queue = new DialogQueue();
            var confirmation = DialogModelBuilder.Create("confirm").SetPriority(1).Make();
            var error = DialogModelBuilder.Create("error").SetPriority(2).Make();

            // The queue shows priority 1 ahead of priority 2 even though the error was put first,
            // and a second dialog with the id "error" is refused.
            Assert.True(queue.Put(error));
            Assert.True(queue.Put(confirmation));
            Assert.False(queue.Put(DialogModelBuilder.Create("error").Make()));
            Assert.Same(confirmation, queue.Current);

            queue.Drop("confirm");
            Assert.Same(error, queue.Current);
            // Dropping all dialogs of the base model type empties the queue, so Current becomes
            // null.
            queue.DropAll<IDialogModel>();
            Assert.Null(queue.Current);

            // A dialog of a later priority waits behind the one shown.
            queue.Put(confirmation);
            queue.Put(error);
            Assert.Same(confirmation, queue.Current);
        }

        [Fact]
        public void AnUndefinedVersionDiffersFromADefinedOne()
        {
            Assert.True(Version.Undefined != Version.Parse("1.0.0(1)"));
        }

        [Fact]
        public async Task ProcessStorageSkipsARunningProcessAndFreesItsIdAfterAFailure()
        {
            var storage = new ProcessStorage(20000);
            var runs = 0;
            var release = new TaskCompletionSource<bool>();
            // The first run is still waiting on release, so the second start under the same id
            // "load" is skipped and runs stays at 1.
            var first = storage.StartProcessIfNeeded(this, "load", true, async () => { runs++; await release.Task; });
            await storage.StartProcessIfNeeded(this, "load", true, () => { runs++; return Task.CompletedTask; });
            Assert.Equal(1, runs);

            release.SetResult(true);
            await first;
            // The failure comes back to the caller, and Find returning null shows the id was freed
            // afterwards.
            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                storage.StartProcessIfNeeded(this, "load", true, () => throw new InvalidOperationException()));
            Assert.Null(storage.Find("load"));
        }

        [Fact]
        public void SqliteLogTargetKeepsLoggedMessagesUntilRemoved()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // A new temporary folder for each run, so the log database starts empty.
            var context = new LogDbContext(new DirectoryProvider { DataRootDirectory = folder });
            context.Init();
            LogHelper.Init(new SqliteLogTarget(context));

            LogHelper.Info("signed in");
            LogHelper.Error(new InvalidOperationException("lost connection"));

            var messages = LogHelper.GetLogMessages();
            Assert.Contains("signed in", messages);
            Assert.Contains("lost connection", messages);
            LogHelper.RemoveLogs();
            // The phone app of the other tests logs in this process too: only this test's own lines are checked.
            messages = LogHelper.GetLogMessages();
            Assert.DoesNotContain("signed in", messages);
            Assert.DoesNotContain("lost connection", messages);
        }
    }
}
