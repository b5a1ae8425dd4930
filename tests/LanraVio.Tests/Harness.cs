/*
 * Test support that gives every test a fresh temp logs folder and points Setup's static fields at
 * it. It writes the two settings files the form reads at start and shows the form. Tests can then
 * find controls by name, read a row's status and pump the message loop until a condition holds.
 * Setup's fields are static and shared by all tests, so test parallelism is switched off for the
 * whole assembly.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanraVio.Tests
{
    // each test gets its own logs folder, removed afterwards
    public abstract class LogsFolder : IDisposable
    {
        /// <summary>
        /// A field initializer runs before any constructor body, so Setup.logspath already points
        /// here when a derived test class's constructor runs.
        /// </summary>
        protected string logs = Harness.NewLogs();

        public void Dispose()
        {
            // Deletion can throw IOException, for instance while a file is still in use. That
            // failure is ignored and the folder is left in the temp path rather than failing the
            // test.
            try
            {
                Directory.Delete(logs, true);
            }
            catch (IOException)
            {
            }
        }
    }

    // a temporary logs folder with the files the program reads, and the form driven as a user would
    static class Harness
    {
        public static string NewLogs()
        {
            // A GUID in "N" format keeps each test's folder name unique.
            string logs = Path.Combine(Path.GetTempPath(), "lanravio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(logs);
            // These statics are reset here because a previous test may have changed them.
            Setup.logspath = logs;
            Setup.appname = "";
            Setup.debug = 0;
            return logs;
        }

        public static void WriteGps(string logs, string networkid, string netpath)
        {
            // networkid and netpath are inserted as raw text into the element bodies.
            File.WriteAllText(Path.Combine(logs, "FarmerGPS.xml"), "<AppSettings><FormSettings><NetworkID>" + networkid
                + "</NetworkID><netpath>" + netpath + "</netpath></FormSettings></AppSettings>");
        }

        // Net.xml with Auto off; remotes: up to six folders, the first 'ticked' of them checked
        public static void WriteNet(string logs, int ticked, params string[] remotes)
        {
            // A table named FormSettings inside a DataSet named MenuSettings gives a MenuSettings
            // root with a single FormSettings row.
            DataTable table = new DataTable("FormSettings");
            for (int i = 1; i <= 6; i++)
                table.Columns.Add("Rnetpath" + i, typeof(string));
            table.Columns.Add("NetInterval", typeof(int));
            for (int i = 1; i <= 6; i++)
                table.Columns.Add("Snetpath" + i, typeof(int));
            DataRow row = table.NewRow();
            for (int i = 0; i < 6; i++)
            {
                // Slots beyond the given remotes get empty strings. For example, ticked = 3 with
                // four remotes gives Snetpath1–3 = 1 and Snetpath4–6 = 0.
                row["Rnetpath" + (i + 1)] = i < remotes.Length ? remotes[i] : "";
                row["Snetpath" + (i + 1)] = i < ticked ? 1 : 0;
            }
            row["NetInterval"] = 0;
            table.Rows.Add(row);
            DataSet set = new DataSet("MenuSettings");
            set.Tables.Add(table);
            // WriteSchema stores the column types in the file, so a DataSet reading it back gets
            // int values, which the tests cast with (int).
            set.WriteXml(Path.Combine(logs, "Net.xml"), XmlWriteMode.WriteSchema);
        }

        public static DataRow ReadNet(string logs)
        {
            DataSet set = new DataSet();
            set.ReadXml(Path.Combine(logs, "Net.xml"));
            // The settings file holds one table with one row, so that row carries every setting.
            return set.Tables[0].Rows[0];
        }

        public static frmmain Show()
        {
            // The test thread gets a Windows Forms synchronization context so BackgroundWorker
            // callbacks started by the form are posted back to it and run during
            // Application.DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            frmmain form = new frmmain();
            form.Show();
            // One pass over pending messages lets the form finish showing before the test inspects
            // it.
            Application.DoEvents();
            return form;
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // The search covers nested child controls; indexing [0] throws if no control has that
            // name.
            return (T)form.Controls.Find(name, true)[0];
        }

        public static string Status(Form form, int row)
        {
            // SubItems[1] is the status column that syncs write "Completed..." into.
            return Find<ListView>(form, "listViewRemoteLocations").Items[row].SubItems[1].Text;
        }

        // a folder that nothing can write into, not even root: chattr +i, undone with on = false
        public static void Immutable(string path, bool on)
        {
            // The call waits for chattr to exit so the flag is in place before the test goes on.
            // Entries in an immutable folder cannot be created, removed or renamed.
            Process.Start("chattr", (on ? "+i \"" : "-i \"") + path + "\"").WaitForExit();
        }

        // runs the message loop until done() holds, for at most the given seconds
        public static bool Pump(Func<bool> done, int seconds)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > deadline)
                    return false;
                Application.DoEvents();
                // The 10 ms sleep between passes stops the loop spinning while background copies
                // run.
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
