/*
 * Drives the main form as a user would, inside a fresh temporary logs folder for each test. Each
 * test uses the harness to write FarmerGPS.xml and usually Net.xml, then shows the form. It acts
 * on named controls and pumps the message loop until a list row's status begins with "Completed"
 * or the expected file turns up. The local side is logs/net/TRACTOR1 and the remotes are
 * logs/remoteN. List rows correspond to Net.xml's Rnetpath/Snetpath slots, which the tests read
 * back from the file, sometimes after the form has closed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace LanraVio.Tests
{
    public class FormTests : LogsFolder
    {
        /// <summary>
        /// With an empty netpath in FarmerGPS.xml the form falls back to logs/net, and the network
        /// ID these tests write is TRACTOR1, so this is the folder the form pushes from.
        /// </summary>
        string Local()
        {
            return Path.Combine(logs, "net", "TRACTOR1");
        }

        /// <summary>
        /// The folder is created so the remote exists when the form lists or syncs it; Remote(1)
        /// ends up as list row 0, Remote(2) as row 1, and so on.
        /// </summary>
        string Remote(int n)
        {
            string path = Path.Combine(logs, "remote" + n);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Writes settings with an empty netpath and checks the first 'ticked' remotes. It also
        /// seeds a.net in the local folder so every sync has a file to push and to assert on.
        /// </summary>
        frmmain ShowWithLocalFile(int ticked, params string[] remotes)
        {
            Harness.WriteGps(logs, "TRACTOR1", "");
            Harness.WriteNet(logs, ticked, remotes);
            Directory.CreateDirectory(Local());
            File.WriteAllText(Path.Combine(Local(), "a.net"), "field a");
            return Harness.Show();
        }

        [Fact]
        public void Start_ReadsSettingsAndListsRemotes_RemovesOldFoldersButItsOwn()
        {
            string share = Path.Combine(logs, "share");
            Harness.WriteGps(logs, "COMBINE7", share);
            Harness.WriteNet(logs, 1, Remote(1), Remote(2));
            Directory.CreateDirectory(Path.Combine(share, "OLD9"));
            Directory.CreateDirectory(Path.Combine(share, "COMBINE7"));
            File.WriteAllText(Path.Combine(share, "COMBINE7", "mine.net"), "kept");
            // Every folder in the share is backdated, including COMBINE7, so the form's cleanup
            // sees both as old and only the name can keep COMBINE7's folder.
            foreach (string old in Directory.GetDirectories(share))
                Directory.SetLastWriteTime(old, DateTime.Now.AddDays(-3));

            using (frmmain form = Harness.Show())
            {
                Assert.False(Directory.Exists(Path.Combine(share, "OLD9")));
                Assert.Equal("kept", File.ReadAllText(Path.Combine(share, "COMBINE7", "mine.net")));
                ListView list = Harness.Find<ListView>(form, "listViewRemoteLocations");
                // WriteNet was given ticked = 1, so only the first of the two rows starts checked.
                Assert.Equal(2, list.Items.Count);
                Assert.Equal(Remote(1), list.Items[0].Text);
                Assert.True(list.Items[0].Checked);
                Assert.Equal(Remote(2), list.Items[1].Text);
                Assert.False(list.Items[1].Checked);
                form.Close();
            }
        }

        [Fact]
        public void Start_MissingNetXmlAndEmptyNetpath_FallBackToDefaults()
        {
            Harness.WriteGps(logs, "TRACTOR1", "");

            using (frmmain form = Harness.Show())
            {
                // Setup.netpath may hold backslashes; turning them into slashes lets it match
                // Path.Combine on a system whose separator is '/'.
                Assert.Equal(Path.Combine(logs, "net"), Setup.netpath.Replace('\\', '/'));
                Assert.True(Directory.Exists(Local()));
                // No Net.xml existed at start, so this reads the file the form wrote itself, with
                // NetInterval 10.
                Assert.Equal(10, (int)Harness.ReadNet(logs)["NetInterval"]);
                Assert.Empty(Harness.Find<ListView>(form, "listViewRemoteLocations").Items);
                form.Close();
            }
        }

        [Fact]
        public void Remove_TakesSelectedThenLast_StopsTheirSync_AndClosingSavesList()
        {
            using (frmmain form = ShowWithLocalFile(3, Remote(1), Remote(2), Remote(3)))
            {
                ListView list = Harness.Find<ListView>(form, "listViewRemoteLocations");
                Button remove = Harness.Find<Button>(form, "btnRemove");
                // The first click removes the selected row 0, Remote(1). With the selection
                // cleared, the second click removes the last row, Remote(3), leaving Remote(2) as
                // row 0.
                list.Items[0].Selected = true;
                remove.PerformClick();
                list.SelectedItems.Clear();
                remove.PerformClick();
                Harness.Find<Button>(form, "btnUpdate").PerformClick();
                // Row 0 is now Remote(2), so its status is the one this update reports.
                Assert.True(Harness.Pump(() => Harness.Status(form, 0).StartsWith("Completed"), 20));
                Assert.True(File.Exists(Path.Combine(Remote(2), "TRACTOR1", "a.net")));
                // Remote(1) was removed before the update, so nothing may be pushed into it.
                Assert.False(Directory.Exists(Path.Combine(Remote(1), "TRACTOR1")));
                form.Close();
            }

            // Closing saved the list: the one surviving remote moves up to slot 1 and the later
            // slots are written as empty strings.
            Assert.Equal(Remote(2), Harness.ReadNet(logs)["Rnetpath1"]);
            Assert.Equal("", Harness.ReadNet(logs)["Rnetpath2"]);
        }

        [Fact]
        public void Tick_SavesAndSyncsTheLocation()
        {
            using (frmmain form = ShowWithLocalFile(0, Remote(1)))
            {
                // WriteNet left this row unticked (ticked = 0). Checking it is expected to write
                // Snetpath1 = 1 at once and start a sync with no button click.
                Harness.Find<ListView>(form, "listViewRemoteLocations").Items[0].Checked = true;
                Assert.Equal(1, (int)Harness.ReadNet(logs)["Snetpath1"]);
                Assert.True(Harness.Pump(() => Harness.Status(form, 0).StartsWith("Completed"), 20));
                Assert.True(File.Exists(Path.Combine(Remote(1), "TRACTOR1", "a.net")));
                form.Close();
            }
        }

        [Fact]
        public void ManualUpdate_PushesLocalFilesAndShowsCompleted()
        {
            using (frmmain form = ShowWithLocalFile(1, Remote(1)))
            {
                Harness.Find<Button>(form, "btnUpdate").PerformClick();
                Assert.True(Harness.Pump(() => Harness.Status(form, 0).StartsWith("Completed"), 20));
                Assert.Equal("field a", File.ReadAllText(Path.Combine(Remote(1), "TRACTOR1", "a.net")));
                // Besides the pushed files, the sync leaves a NetUpdate.txt in the remote machine
                // folder.
                Assert.True(File.Exists(Path.Combine(Remote(1), "TRACTOR1", "NetUpdate.txt")));
                form.Close();
            }
        }

        [Fact]
        public void AutoInterval_SyncsAllSixCheckedLocationsWithNoClick_ZeroStaysOff()
        {
            string[] remotes = new string[6];
            for (int i = 0; i < 6; i++)
                remotes[i] = Remote(i + 1);
            using (frmmain form = ShowWithLocalFile(6, remotes))
            {
                // With all six rows ticked, a nonzero interval is expected to start every row's
                // sync on its own; 40 seconds allows for all six.
                Harness.Find<NumericUpDown>(form, "numInterval").Value = 3;
                Func<bool> allCompleted = () =>
                {
                    for (int i = 0; i < 6; i++)
                        if (!Harness.Status(form, i).StartsWith("Completed"))
                            return false;
                    return true;
                };
                Assert.True(Harness.Pump(allCompleted, 40));
                foreach (string remote in remotes)
                    Assert.True(File.Exists(Path.Combine(remote, "TRACTOR1", "a.net")));

                // An interval of 0 must switch the automatic sync off. The test treats a disabled
                // update button as a sync in progress.
                Harness.Find<NumericUpDown>(form, "numInterval").Value = 0;
                Button update = Harness.Find<Button>(form, "btnUpdate");
                // The test waits until any sync still running has finished and the button is
                // enabled again, so a later disable can only come from a new sync.
                Assert.True(Harness.Pump(() => update.Enabled, 20));
                Timer minute = (Timer)typeof(frmmain).GetField("timer2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // OnTick is protected, so it is invoked through reflection to raise timer2's Tick
                // at once instead of waiting for its real interval.
                typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(minute, new object[] { EventArgs.Empty });
                // With the interval at 0, the tick must not start a sync, so the button has to
                // stay enabled for the whole 4 seconds.
                Assert.False(Harness.Pump(() => !update.Enabled, 4));
                form.Close();
            }
        }

        [Fact]
        public void FolderWatcher_PushesANewLocalFileWithNoClick()
        {
            using (frmmain form = ShowWithLocalFile(1, Remote(1)))
            {
                // This file is created after the form has started, so only the form's watching of
                // the local folder can push it.
                File.WriteAllText(Path.Combine(Local(), "b.net"), "field b");
                string pushed = Path.Combine(Remote(1), "TRACTOR1", "b.net");
                Assert.True(Harness.Pump(() => File.Exists(pushed), 20));
                form.Close();
            }
        }
    }
}
