/*
 * Exercises Synch.CopyFiles directly, using a local netpath and one remote folder under the test's
 * logs folder, with TRACTOR1 as this machine. Each test lays out files with chosen contents and
 * ages and runs one pass over the local TRACTOR1 .net files. It then checks which side won for
 * this machine's folder and for other machines' folders. The last test checks where and how
 * error.log writes.
 */
using System;
using System.ComponentModel;
using System.IO;
using Xunit;

namespace LanraVio.Tests
{
    public class SynchTests : LogsFolder
    {
        /// <summary>
        /// This is the single remote location handed to Synch.
        /// </summary>
        string remote;

        /// <summary>
        /// LogsFolder's initializer has already created logs and set Setup.logspath. This
        /// constructor adds this machine's local folder and the remote root.
        /// </summary>
        public SynchTests()
        {
            Setup.NetworkID = "TRACTOR1";
            Setup.netpath = Path.Combine(logs, "net");
            remote = Path.Combine(logs, "remote");
            Directory.CreateDirectory(Path.Combine(Setup.netpath, "TRACTOR1"));
            Directory.CreateDirectory(remote);
        }

        /// <summary>
        /// hoursAgo backdates the last write time so a test decides which copy is newer, e.g. a
        /// local file 2 hours old against a master copy 1 hour old.
        /// </summary>
        string Put(string folder, string name, string text, int hoursAgo = 0)
        {
            string path = Path.Combine(folder, name);
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, text);
            File.SetLastWriteTime(path, DateTime.Now.AddHours(-hoursAgo));
            return path;
        }

        /// <summary>
        /// Runs one synchronisation pass on the test thread with a new form and a worker that
        /// reports progress, giving it this machine's local .net files.
        /// </summary>
        void CopyFiles()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            Synch synch = new Synch(new frmmain(), worker, 1);
            frmmain.RemoteProcess rp = new frmmain.RemoteProcess();
            rp.remotepath = remote;
            synch.CopyFiles(rp, new DirectoryInfo(Path.Combine(Setup.netpath, "TRACTOR1")).GetFiles("*.net*"));
        }

        [Fact]
        public void OwnFolder_IsPushedToRemote()
        {
            string local = Path.Combine(Setup.netpath, "TRACTOR1");
            string mine = Path.Combine(remote, "TRACTOR1");
            // For the own folder the local side wins: new.net is copied, same.net with the longer
            // local text overwrites the remote, and gone.net, which exists only remotely, is
            // expected to be deleted.
            Put(local, "new.net", "new");
            Put(local, "same.net", "longer field");
            Put(mine, "same.net", "short");
            Put(mine, "gone.net", "old");

            CopyFiles();

            Assert.Equal("new", File.ReadAllText(Path.Combine(mine, "new.net")));
            Assert.Equal("longer field", File.ReadAllText(Path.Combine(mine, "same.net")));
            Assert.False(File.Exists(Path.Combine(mine, "gone.net")));
            Assert.True(File.Exists(Path.Combine(mine, "NetUpdate.txt")));
        }

        [Fact]
        public void OtherMachines_RemoteNetMasterIsPulled_RemoteOnlyFolderIsCopied_EvenAfterAFailedCopy()
        {
            string local = Path.Combine(Setup.netpath, "TRACTOR2");
            string master = Path.Combine(remote, "TRACTOR2");
            // TRACTOR2 has NetMaster.txt on the remote, so the remote side wins: field.net is
            // replaced by the newer master copy, more.net is pulled, and local extra.net is
            // removed.
            Put(local, "field.net", "old", 2);
            Put(local, "extra.net", "extra");
            Put(master, "NetMaster.txt", "");
            Put(master, "field.net", "from the master", 1);
            Put(master, "more.net", "more");
            // TRACTOR3 exists only remotely and is expected to be copied in whole.
            Put(Path.Combine(remote, "TRACTOR3"), "only.net", "only remote");
            // TRACTOR6 also has a master, but its local folder is made immutable so its copy
            // fails; the asserts show the other folders were synced regardless.
            string locked = Path.Combine(Setup.netpath, "TRACTOR6");
            Put(locked, "field.net", "old");
            Put(Path.Combine(remote, "TRACTOR6"), "NetMaster.txt", "");
            Put(Path.Combine(remote, "TRACTOR6"), "new.net", "can't be copied");

            Harness.Immutable(locked, true);
            try
            {
                CopyFiles();
            }
            finally
            {
                // The flag is cleared in finally so the folder can still be deleted afterwards if
                // CopyFiles throws.
                Harness.Immutable(locked, false);
            }

            Assert.Equal("from the master", File.ReadAllText(Path.Combine(local, "field.net")));
            Assert.Equal("more", File.ReadAllText(Path.Combine(local, "more.net")));
            Assert.False(File.Exists(Path.Combine(local, "extra.net")));
            Assert.Equal("only remote", File.ReadAllText(Path.Combine(Setup.netpath, "TRACTOR3", "only.net")));
        }

        [Fact]
        public void OtherMachines_WithoutNetMaster_NewerNetUpdateWins()
        {
            string pushLocal = Path.Combine(Setup.netpath, "TRACTOR4");
            string pushRemote = Path.Combine(remote, "TRACTOR4");
            // In TRACTOR4 the local NetUpdate.txt is newer (0 vs 1 hour), so local pushes out:
            // local.net is copied and stale.net is removed. Both sides hold two files, so the
            // count alone cannot decide.
            Put(pushLocal, "NetUpdate.txt", "", 0);
            Put(pushLocal, "local.net", "local only");
            Put(pushRemote, "NetUpdate.txt", "", 1);
            Put(pushRemote, "stale.net", "same count, other name");

            string pullLocal = Path.Combine(Setup.netpath, "TRACTOR5");
            string pullRemote = Path.Combine(remote, "TRACTOR5");
            // In TRACTOR5 the remote NetUpdate.txt is newer, so the remote is pulled in: field.net
            // is replaced, extra.net is removed and more.net is copied, while the remote keeps its
            // own more.net.
            Put(pullLocal, "NetUpdate.txt", "", 1);
            Put(pullLocal, "field.net", "old", 2);
            Put(pullLocal, "extra.net", "extra");
            Put(pullRemote, "NetUpdate.txt", "", 0);
            Put(pullRemote, "field.net", "newer field", 1);
            Put(pullRemote, "more.net", "only on the newer remote");

            CopyFiles();

            Assert.Equal("local only", File.ReadAllText(Path.Combine(pushRemote, "local.net")));
            Assert.Equal("newer field", File.ReadAllText(Path.Combine(pullLocal, "field.net")));
            Assert.False(File.Exists(Path.Combine(pushRemote, "stale.net")));
            Assert.False(File.Exists(Path.Combine(pullLocal, "extra.net")));
            Assert.Equal("only on the newer remote", File.ReadAllText(Path.Combine(pullLocal, "more.net")));
            Assert.True(File.Exists(Path.Combine(pullRemote, "more.net")));
        }

        [Fact]
        public void Log_WritesIntoLogsFolder_DatedSeparatorForNetLog_UnwritableFolderReturns()
        {
            // With logs immutable, error.log cannot create its file; it is expected to return
            // quietly and leave the folder empty.
            Harness.Immutable(logs, true);
            try
            {
                error.log("lost text", "error-net.log");
            }
            finally
            {
                Harness.Immutable(logs, false);
            }
            Assert.Empty(Directory.GetFiles(logs));

            error.log("plain text", "other.log");
            error.log("net text", "error-net.log");

            // Trim allows for any line break the log writes around the text.
            Assert.Equal("plain text", File.ReadAllText(Path.Combine(logs, "other.log")).Trim());
            // For error-net.log the expected layout is a dashed line, then a line containing
            // today's long date, then the message itself.
            string[] lines = File.ReadAllLines(Path.Combine(logs, "error-net.log"));
            Assert.StartsWith("-----", lines[0]);
            Assert.Contains(DateTime.Now.ToLongDateString(), lines[1]);
            Assert.Equal("net text", lines[2]);
        }
    }
}
