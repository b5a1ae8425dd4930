using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace LanraVio
{
    public partial class frmmain : Form
    {
        /// <summary>
        /// Watches the local netpath\NetworkID folder once Load configures it. eventRaised turns
        /// its events off and Completed turns them back on, so file changes between a trigger and
        /// the next completion are not delivered.
        /// </summary>
        FileSystemWatcher _watchFolder = new FileSystemWatcher();

        /// <summary>
        /// Per-slot status text, one for each of workers 1 to 6. vUpdateUI and a worker's catch
        /// block write it, and that worker's ProgressChanged and RunWorkerCompleted handlers copy
        /// it into the list row.
        /// </summary>
        string statusDir1 = "";
        string statusDir2 = "";
        string statusDir3 = "";
        string statusDir4 = "";
        string statusDir5 = "";
        string statusDir6 = "";
        /// <summary>
        /// Time of the latest sync trigger. Timer ticks store the plain time, watcher triggers
        /// prefix it with 'FW ', and Completed copies it to lblLastSynch.
        /// </summary>
        string statusInitiateUpdate = "";
        /// <summary>
        /// True while the matching worker is idle. DoWork clears it, and RunWorkerCompleted (or
        /// DoWork's catch) sets it again. MSynch only starts a worker whose flag is true.
        /// </summary>
        bool bWorker1 = true;
        bool bWorker2 = true;
        bool bWorker3 = true;
        bool bWorker4 = true;
        bool bWorker5 = true;
        bool bWorker6 = true;
        /// <summary>
        /// True while Load fills the list. Setting Checked there raises ItemChecked, and this flag
        /// keeps that handler from saving and syncing. It also makes MSynch return at once.
        /// </summary>
        bool loadlist = true;
        /// <summary>
        /// Set when a sync comes from timer1 or interrupts a running timer1; Completed then
        /// restarts timer1 at one eighth of the interval. Only setting the interval to 0 clears it.
        /// </summary>
        bool bRestartTimer = false;

        public struct RemoteProcess
        {
            public int IndexList;
            public string remotepath;
        }
        /// <summary>
        /// Ordered queue of RemoteProcess values for checked rows, kept by updatetodolist. An
        /// entry's position, not its row index, decides which worker copies it: position 0 goes to
        /// backgroundWorker1, up to position 5 for backgroundWorker6. Entries past the sixth are
        /// never started.
        /// </summary>
        ArrayList todolist = new ArrayList();

        public frmmain()
        {
            
            InitializeComponent();

        }

        /// <summary>
        /// Runs MSynch on the UI thread for a watcher event. FileSystemWatcher raises events on a
        /// pool thread, so the call is re-posted through Invoke, which blocks that thread until
        /// MSynch returns. On the UI thread the method runs MSynch directly.
        /// </summary>
        private void TS_StartSyncFromFW()
        {
            if (InvokeRequired)
            {
                StartSyncFromFW d = new StartSyncFromFW(TS_StartSyncFromFW);
                Invoke(d, new object[] { });
            }
            else
            {

                // Debug lines are written only when Setup.debug is 1; the same gate is used
                // throughout the form.
                if (Setup.debug == 1)
                {
                    error.writedebug("Synch started from folderwatcher");
                }
                MSynch();
            }
        }

        /// <summary>
        /// Form Load reads the settings, fills the list, removes old folders, starts the watcher
        /// and arms the timers. A failure in any step that is not caught locally lands in the outer
        /// catch. That catch skips the remaining steps but still clears loadlist, so check-box
        /// changes and MSynch keep working.
        /// </summary>
        private void frmSynch_Load(object sender, EventArgs e)
        {
            try
            {
                // All six worker timestamps start at now, so MSynch starts no worker until more
                // than NetInterval seconds after load.
                lastSynch = System.DateTime.Now;

                DTWorker1 = System.DateTime.Now;
                DTWorker2 = System.DateTime.Now;
                DTWorker3 = System.DateTime.Now;
                DTWorker4 = System.DateTime.Now;
                DTWorker5 = System.DateTime.Now;
                DTWorker6 = System.DateTime.Now;
                // timer2 is a once-a-minute watchdog that switches timer1 back on. Completed
                // resets its countdown after each sync.
                timer2.Interval = 60000;  // 60 seconds
                timer2.Enabled = true;

                WindowState = System.Windows.Forms.FormWindowState.Minimized;

                // This must be set before the list is filled below, so the Checked assignments do
                // not save or sync.
                loadlist = true;

                Setup.readlogpath();
                // Reads the application settings file. Its first row must hold string NetworkID
                // and netpath values; otherwise the casts below throw and Load stops in the outer
                // catch.
                DataSet Answer = LoadApplicationSettings();

                DataRow rsSettings = Answer.Tables[0].Rows[0];

                Setup.NetworkID = (string)rsSettings["NetworkID"];
                // The network log name is built from the ID; for example, ID 'A7' gives
                // 'network-A7.log'.
                Setup.netlogfile = "network-" + Setup.NetworkID + ".log";

                Setup.netpath = (string)rsSettings["netpath"];
                // An empty netpath falls back to a 'net' subfolder of the logs path.
                if (Setup.netpath.Length == 0)
                    Setup.netpath = Setup.logspath + "\\net";

                string netpathserial;
                // Failures creating these folders are only logged. Later steps that use the
                // folders may then fail into the outer catch.
                try
                {
                    if (!Directory.Exists(Setup.netpath))
                        Directory.CreateDirectory(Setup.netpath);

                    netpathserial = Setup.netpath + "\\" + Setup.NetworkID;
                    if (!Directory.Exists(netpathserial))
                        Directory.CreateDirectory(netpathserial);
                }
                catch (Exception ex)
                {
                    error.log(Setup.netpath + "\r\n" + Setup.netpath + "\\" + Setup.NetworkID + "\r\n" + ex.Message + ex.StackTrace, "error-net.log");
                }

                // The local folder is netpath\NetworkID. This text box value later becomes the
                // watcher path.
                txtLocal.Text = Setup.netpath + "\\" + Setup.NetworkID;
                error.log("LanraVio started \r\nSetup.netpath = " + Setup.netpath + "\\" + Setup.NetworkID + "\r\n", "error-net.log");

                if (Setup.debug == 1)
                    error.writedebug("\r\n\r\nLanraVio started \r\nSetup.netpath = " + Setup.netpath + "\\" + Setup.NetworkID + "\r\n");

                // Reads Net.xml. If it cannot be read, defaults are written and returned: no
                // paths, interval 10, nothing checked.
                Answer = LoadApplicationNetSettings();

                rsSettings = Answer.Tables[0].Rows[0];
                Setup.Rnetpath1 = (string)rsSettings["Rnetpath1"];
                Setup.Rnetpath2 = (string)rsSettings["Rnetpath2"];
                Setup.Rnetpath3 = (string)rsSettings["Rnetpath3"];
                Setup.Rnetpath4 = (string)rsSettings["Rnetpath4"];
                Setup.Rnetpath5 = (string)rsSettings["Rnetpath5"];
                Setup.Rnetpath6 = (string)rsSettings["Rnetpath6"];
                // The int casts rely on the column types stored in the file's inline schema, which
                // setNetDefaults and saveconfig both write.
                Setup.NetInterval = (int)rsSettings["NetInterval"];
                Setup.Snetpath1 = (int)rsSettings["Snetpath1"];
                Setup.Snetpath2 = (int)rsSettings["Snetpath2"];
                Setup.Snetpath3 = (int)rsSettings["Snetpath3"];
                Setup.Snetpath4 = (int)rsSettings["Snetpath4"];
                Setup.Snetpath5 = (int)rsSettings["Snetpath5"];
                Setup.Snetpath6 = (int)rsSettings["Snetpath6"];

                // If the value differs from the current one, this raises numInterval_ValueChanged,
                // which sets timer1 from NetInterval. The 2000 ms setting further down overrides
                // that interval for the first tick.
                numInterval.Value = Setup.NetInterval;

                listViewRemoteLocations.Items.Clear();

                // Each non-empty slot becomes a row with status '-'. Empty slots are skipped, so
                // row numbers can differ from slot numbers when a middle slot is empty.
                if (Setup.Rnetpath1.Length > 0)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = Setup.Rnetpath1;
                    item.SubItems.Add("-");
                    listViewRemoteLocations.Items.Add(item);
                    error.log(Setup.Snetpath1.ToString() + "   Setup.Rnetpath1 = " + Setup.Rnetpath1, "error-net.log");
                    if (Setup.Snetpath1 > 0)
                    {
                        // Checking the row raises ItemChecked, whose updatetodolist call queues
                        // this path. Because loadlist is true, the save-and-sync part is skipped.
                        listViewRemoteLocations.Items[listViewRemoteLocations.Items.Count - 1].Checked = true;
                    }
                }
                if (Setup.Rnetpath2.Length > 0)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = Setup.Rnetpath2;
                    item.SubItems.Add("-");
                    error.log(Setup.Snetpath2.ToString() + "   Setup.Rnetpath2 = " + Setup.Rnetpath2, "error-net.log");
                    listViewRemoteLocations.Items.Add(item);
                    if (Setup.Snetpath2 > 0)
                        listViewRemoteLocations.Items[listViewRemoteLocations.Items.Count - 1].Checked = true;
                }
                if (Setup.Rnetpath3.Length > 0)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = Setup.Rnetpath3;
                    item.SubItems.Add("-");
                    error.log(Setup.Snetpath3.ToString() + "   Setup.Rnetpath3 = " + Setup.Rnetpath3, "error-net.log");
                    listViewRemoteLocations.Items.Add(item);
                    if (Setup.Snetpath3 > 0)
                        listViewRemoteLocations.Items[listViewRemoteLocations.Items.Count - 1].Checked = true;
                }
                if (Setup.Rnetpath4.Length > 0)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = Setup.Rnetpath4;
                    item.SubItems.Add("-");
                    error.log(Setup.Snetpath4.ToString() + "   Setup.Rnetpath4 = " + Setup.Rnetpath4, "error-net.log");
                    listViewRemoteLocations.Items.Add(item);
                    if (Setup.Snetpath4 > 0)
                        listViewRemoteLocations.Items[listViewRemoteLocations.Items.Count - 1].Checked = true;
                }
                if (Setup.Rnetpath5.Length > 0)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = Setup.Rnetpath5;
                    item.SubItems.Add("-");
                    error.log(Setup.Snetpath5.ToString() + "   Setup.Rnetpath5 = " + Setup.Rnetpath5, "error-net.log");
                    listViewRemoteLocations.Items.Add(item);
                    if (Setup.Snetpath5 > 0)
                        listViewRemoteLocations.Items[listViewRemoteLocations.Items.Count - 1].Checked = true;
                }
                if (Setup.Rnetpath6.Length > 0)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = Setup.Rnetpath6;
                    item.SubItems.Add("-");
                    error.log(Setup.Snetpath6.ToString() + "   Setup.Rnetpath6 = " + Setup.Rnetpath6, "error-net.log");
                    listViewRemoteLocations.Items.Add(item);
                    if (Setup.Snetpath6 > 0)
                        listViewRemoteLocations.Items[listViewRemoteLocations.Items.Count - 1].Checked = true;
                }

                DirectoryInfo di;
                // Removes subfolders of netpath created more than 2 days ago; for example, one
                // created 50 hours ago has TotalDays of about 2.08 and is deleted. Each failed
                // delete is logged and the loop continues.
                string[] dirs = Directory.GetDirectories(Setup.netpath);
                for (int x = 0; x < dirs.Length; x++)
                {
                    di = new DirectoryInfo(dirs[x]);
                    TimeSpan ts = System.DateTime.Now - di.CreationTime;
                    if (ts.TotalDays > 2 && di.Name.ToUpper() != Setup.NetworkID.ToUpper())  // this machine's own folder stays
                    {
                        try
                        {
                            if (Setup.debug == 1)
                            {
                                error.writedebug("Remove " + dirs[x] + " (older than 2 days)");
                            }
                            error.log("Remove " + dirs[x] + " (older than 2 days)", "error-net.log");
                            Directory.Delete(dirs[x], true);
                        }
                        catch (Exception ee)
                        {
                            if (Setup.debug == 1)
                            {
                                error.writedebug("Error deleting " + dirs[x] + " " + ee.Message + ee.StackTrace);
                            }
                            error.log("Error deleting " + dirs[x] + " " + ee.Message + ee.StackTrace, "error-net.log");
                        }
                    }
                }


                // Watches the local netpath\NetworkID folder and its subfolders. Only Changed and
                // Created are handled, and both are routed to eventRaised.
                _watchFolder.Path = txtLocal.Text;
                _watchFolder.IncludeSubdirectories = true;
                // Adds file-name, attribute and last-access changes to the existing notify filter
                // rather than replacing it.
                _watchFolder.NotifyFilter = _watchFolder.NotifyFilter | NotifyFilters.FileName|NotifyFilters.Attributes|NotifyFilters.LastAccess;
                _watchFolder.Changed += new FileSystemEventHandler(eventRaised);
                _watchFolder.Created += new FileSystemEventHandler(eventRaised);
                
                try
                {
                    if (!Directory.Exists(_watchFolder.Path))
                    {
                        Directory.CreateDirectory(_watchFolder.Path);
                    }

                    // Events start only after the folder exists. If this fails it is logged and
                    // the watcher stays off, so syncs then come only from the timers, the button
                    // and the check boxes.
                    _watchFolder.EnableRaisingEvents = true;
                }
                catch (Exception ex)
                {
                    error.log("frmSynch_Load() _watchFolder.EnableRaisingEvents \r\n" + ex.Message + ex.StackTrace, "error-net.log");

                }
                // With interval 0, timer1 stays off and sync runs only on demand or from the
                // watcher.
                if (Setup.NetInterval > 0)
                {
                    timer1.Interval = 2000;  // triggers serial sync
                    timer1.Enabled = true;
                }
                // From here on, ItemChecked saves and syncs, and MSynch no longer returns early.
                loadlist = false;
                // The title and the debug menu check mark follow the debug setting read at
                // startup.
                if (Setup.debug == 1)
                {
                    this.Text = "LanraVio - DEBUG";
                    mnuCreateDebug.Checked = true;
                }
                else
                {
                    this.Text = "LanraVio";
                    mnuCreateDebug.Checked = false;
                }
            }
            catch (Exception ex)
            {
                loadlist = false;
                error.log("frmSynch_Load() \r\n" + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        /// <summary>
        /// Watcher handler, run on a pool thread. It turns off further watcher events before doing
        /// anything else, and Completed turns them back on after a worker finishes.
        /// </summary>
        private void eventRaised(object sender, FileSystemEventArgs e) 
        {
            _watchFolder.EnableRaisingEvents = false;
            // A running timer1 is flagged for restart, so Completed re-arms it after this sync.
            if (timer1.Enabled)
                bRestartTimer = true;
            statusInitiateUpdate = "FW " + System.DateTime.Now.ToLongTimeString();
            TS_StartSyncFromFW();
        }
        /// <summary>
        /// Builds the default network settings: one row with six empty paths, NetInterval 10 and
        /// all six selection flags 0. The row is written to filename with an inline schema, so
        /// later reads restore the string and int column types. A failure is logged and whatever
        /// was built is returned.
        /// </summary>
        private DataSet setNetDefaults(string filename)
        {

            DataSet Answer = new DataSet("MenuSettings");

            try
            {
                // Create data table
                DataTable table = new DataTable("FormSettings");
                Type type_i = System.Type.GetType("System.Int32");
                Type type_s = System.Type.GetType("System.String");

                // Create columns
                table.Columns.Add("Rnetpath1", type_s);
                table.Columns.Add("Rnetpath2", type_s);
                table.Columns.Add("Rnetpath3", type_s);
                table.Columns.Add("Rnetpath4", type_s);
                table.Columns.Add("Rnetpath5", type_s);
                table.Columns.Add("Rnetpath6", type_s);
                table.Columns.Add("NetInterval", type_i);
                table.Columns.Add("Snetpath1", type_i);
                table.Columns.Add("Snetpath2", type_i);
                table.Columns.Add("Snetpath3", type_i);
                table.Columns.Add("Snetpath4", type_i);
                table.Columns.Add("Snetpath5", type_i);
                table.Columns.Add("Snetpath6", type_i);

                // Create rows
                object[] row = { "", "", "", "", "", "", 10, 0, 0, 0, 0, 0, 0 };
                // The row values follow the column order above: six paths, then the interval, then
                // six flags.
                table.Rows.Add(row);

                // Add table to the dataset

                Answer.Tables.Add(table);
                Answer.WriteXml(filename, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                error.log(ex.ToString() + "\r\n" + ex.StackTrace, "error-net.log");
            }
            return Answer;
        }
        /// <summary>
        /// Reads Net.xml from the logs path. Any read failure, including a missing file, is logged
        /// and handled by setNetDefaults, which also creates the file that saveconfig later reads.
        /// </summary>
        private DataSet LoadApplicationNetSettings()
        {
            string filename = Setup.logspath + "\\Net.xml";

            DataSet Answer = new DataSet("NetworkSettings");

            try
            {
                Answer.ReadXml(filename);
            }
            catch (Exception ex)
            {
                error.log(ex.Message + ex.StackTrace, "error-net.log");
                Answer = setNetDefaults(filename);
            }
            return Answer;
        }
        /// <summary>
        /// Chooses and reads the application settings file. It prefers '&lt;appname&gt;.xml' and
        /// sets appname to the default name when appname is empty. If that file is missing it tries
        /// fixed fallbacks; from any other name it tries the default file, adopting the default as
        /// appname only if that file exists. A read failure is logged and an empty DataSet is
        /// returned.
        /// </summary>
        private DataSet LoadApplicationSettings()
        {
            string filename = Setup.logspath + "\\FarmerGPS.xml";
            if (Setup.appname.Length > 0)
            {
                filename = Setup.logspath + "\\" + Setup.appname + ".xml";
            }
            else
            {
                filename = Setup.logspath + "\\FarmerGPS.xml";
                Setup.appname = "FarmerGPS";
            }

            if (!System.IO.File.Exists(filename))
            {
                // When the default name was chosen, the second fallback is tried first and the
                // third only if the second is missing; appname changes only when the second one
                // exists.
                if (filename.IndexOf("FarmerGPS") > -1)
                {
                    filename = Setup.logspath + "\\TALDAVO gps.xml";
                    if (!System.IO.File.Exists(filename))
                    {
                        filename = Setup.logspath + "\\HeliGPS.xml";
                    }
                    else
                        Setup.appname = "TALDAVO gps";
                }
                else
                {
                    filename = Setup.logspath + "\\FarmerGPS.xml";
                    if (System.IO.File.Exists(filename))
                        Setup.appname = "FarmerGPS";
                }
            }

            DataSet Answer = new DataSet("AppSettings");

            try
            {
                Answer.ReadXml(filename);
            }
            catch (Exception ex)
            {
                error.log(ex.Message + ex.StackTrace, "error-net.log");
            }

            return Answer;
        }

        /// <summary>
        /// Appends the chosen folder as an unchecked row with status '-', so it is not queued until
        /// it is checked. The slots are rewritten and saved even when the dialog is cancelled.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                ListViewItem item = new ListViewItem();
                item.Text = folderBrowserDialog1.SelectedPath;
                item.SubItems.Add("-");
                listViewRemoteLocations.Items.Add(item);
                listViewRemoteLocations.Refresh();
            }
            // Only the first six rows fit the six slots; any extra rows stay visible but are not
            // saved.
            updateVars();
            saveconfig();
        }

        private void updateVars()
        {
            try
            {
                Setup.Rnetpath1 = "";
                Setup.Rnetpath2 = "";
                Setup.Rnetpath3 = "";
                Setup.Rnetpath4 = "";
                Setup.Rnetpath5 = "";
                Setup.Rnetpath6 = "";
                Setup.Snetpath1 = 0;
                Setup.Snetpath2 = 0;
                Setup.Snetpath3 = 0;
                Setup.Snetpath4 = 0;
                Setup.Snetpath5 = 0;
                Setup.Snetpath6 = 0;

                Setup.NetInterval = (int)numInterval.Value;
                for (int i = 0; i < listViewRemoteLocations.Items.Count; i++)
                {
                    if (i == 0)
                    {
                        Setup.Rnetpath1 = listViewRemoteLocations.Items[i].Text;
                        if (listViewRemoteLocations.Items[i].Checked)
                        {
                            Setup.Snetpath1 = 1;
                        }

                    }
                    if (i == 1)
                    {
                        Setup.Rnetpath2 = listViewRemoteLocations.Items[i].Text;
                        if (listViewRemoteLocations.Items[i].Checked)
                        {
                            Setup.Snetpath2 = 1;
                        }

                    }
                    if (i == 2)
                    {
                        Setup.Rnetpath3 = listViewRemoteLocations.Items[i].Text;
                        if (listViewRemoteLocations.Items[i].Checked)
                        {
                            Setup.Snetpath3 = 1;
                        }
                    }
                    if (i == 3)
                    {
                        Setup.Rnetpath4 = listViewRemoteLocations.Items[i].Text;
                        if (listViewRemoteLocations.Items[i].Checked)
                        {
                            Setup.Snetpath4 = 1;
                        }
                    }
                    if (i == 4)
                    {
                        Setup.Rnetpath5 = listViewRemoteLocations.Items[i].Text;
                        if (listViewRemoteLocations.Items[i].Checked)
                        {
                            Setup.Snetpath5 = 1;
                        }
                    }
                    if (i == 5)
                    {
                        Setup.Rnetpath6 = listViewRemoteLocations.Items[i].Text;
                        if (listViewRemoteLocations.Items[i].Checked)
                        {
                            Setup.Snetpath6 = 1;
                        }
                    }
                }
                updatetodolist();
            }
            catch (Exception ex)
            {
                error.log("updatevars() " + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (listViewRemoteLocations.SelectedItems.Count > 0)
            {
                System.Windows.Forms.ListView.SelectedListViewItemCollection x = listViewRemoteLocations.SelectedItems;
                foreach (ListViewItem y in x)
                {
                    listViewRemoteLocations.Items.Remove(y);
                }
            }
            else
            {
                if (listViewRemoteLocations.Items.Count > 0)
                    listViewRemoteLocations.Items.RemoveAt(listViewRemoteLocations.Items.Count - 1);
            }
            updateVars();
        }

        /// <summary>
        /// On close the watcher is stopped and detached before the final save, so no further
        /// watcher events reach eventRaised. Removing with a new delegate works because delegates
        /// to the same method and target compare equal.
        /// </summary>
        private void frmmain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                error.log("frmmain_FormClosing() ", "error-net.log");
                _watchFolder.EnableRaisingEvents = false;
                _watchFolder.Changed -= new FileSystemEventHandler(eventRaised);
                _watchFolder.Created -= new FileSystemEventHandler(eventRaised);
                updateVars();
                saveconfig();
            }
            catch (Exception ex)
            {
                error.log("frmmain_FormClosing() " + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                bRestartTimer = true;
                updatetodolist();
                statusInitiateUpdate = System.DateTime.Now.ToLongTimeString();
                // While debugging, the debug output is closed and reopened here when workers 1 to
                // 5 are idle.
                if (bWorker1 && bWorker2 && bWorker3 && bWorker4 && bWorker5)
                {
                    if (Setup.debug == 1)
                    {
                        error.closedebug();
                        error.opendebug(Setup.debugfile);
                    }
                }
                MSynch();
            }
            catch (Exception ex)
            {
                error.log("timer1_tick() " + ex.Message + ex.StackTrace, "error-net.log");
                // A failure re-enables timer1 so the periodic sync keeps running.
                timer1.Enabled = true;
            }
        }

        private void updatetodolist()  // necessary when there is a change to the todolst
        {
            try
            {
                bool found;
                RemoteProcess r;
                int x;
                for (int i = 0; i < listViewRemoteLocations.Items.Count; i++)
                {
                    RemoteProcess l;
                    l = new RemoteProcess();
                    if (listViewRemoteLocations.Items[i].Checked)
                    {
                        l.IndexList = i;
                        l.remotepath = listViewRemoteLocations.Items[i].Text;
                        // found means the path is not yet queued. It turns false when an entry
                        // with the same path already exists.
                        found = true;
                        for (x = 0; x < todolist.Count; x++)
                        {
                            r = (RemoteProcess)todolist[x];
                            if (r.remotepath == l.remotepath)
                            {
                                found = false;
                                todolist[x] = l;  //keep its list index current
                                break;
                            }
                        }
                        if (found)
                            todolist.Add(l);  //add new
                    }
                    else
                    {
                        l.remotepath = listViewRemoteLocations.Items[i].Text;
                        for (x = 0; x < todolist.Count; x++)
                        {
                            r = (RemoteProcess)todolist[x];
                            if (r.remotepath == l.remotepath)
                            {
                                todolist.RemoveAt(x);  //remove
                                break;
                            }
                        }
                    }
                }
                // The sweep runs backwards so RemoveAt does not shift entries that have not been
                // checked yet.
                for (x = todolist.Count - 1; x >= 0; x--)
                {
                    r = (RemoteProcess)todolist[x];
                    if (r.IndexList >= listViewRemoteLocations.Items.Count || listViewRemoteLocations.Items[r.IndexList].Text != r.remotepath)
                        todolist.RemoveAt(x);  //removed from the list
                }
                if (Setup.debug == 1)
                    error.writedebug("update todolist Items: " + todolist.Count);
            }
            catch (Exception ex)
            {
                error.log("updatetodolist error " + ex.Message + ex.StackTrace, "error-net.log");
            }

        }

        /// <summary>
        /// Rewrites Net.xml in place. It reads the file, overwrites the six paths, six flags and
        /// the interval in its first row from Setup, and writes it back with the schema. The file
        /// must exist with at least one row; otherwise the failure is only logged.
        /// </summary>
        private void saveconfig()
        {
            try
            {
            DataSet Answer = new System.Data.DataSet();
            string filename = Setup.logspath + "\\Net.xml";
            Answer.ReadXml(filename);

            DataRow write_Settings = Answer.Tables[0].Rows[0];

            write_Settings["Rnetpath1"] = Setup.Rnetpath1;
            write_Settings["Rnetpath2"] = Setup.Rnetpath2;
            write_Settings["Rnetpath3"] = Setup.Rnetpath3;
            write_Settings["Rnetpath4"] = Setup.Rnetpath4;
            write_Settings["Rnetpath5"] = Setup.Rnetpath5;
            write_Settings["Rnetpath6"] = Setup.Rnetpath6;
            write_Settings["Snetpath1"] = Setup.Snetpath1;
            write_Settings["Snetpath2"] = Setup.Snetpath2;
            write_Settings["Snetpath3"] = Setup.Snetpath3;
            write_Settings["Snetpath4"] = Setup.Snetpath4;
            write_Settings["Snetpath5"] = Setup.Snetpath5;
            write_Settings["Snetpath6"] = Setup.Snetpath6;
            write_Settings["NetInterval"] = Setup.NetInterval;

            Answer.WriteXml(filename, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                error.log("frmmain_FormClosing() " + ex.Message + ex.StackTrace, "error-net.log");
            }

        }

        private void listViewRemoteLocations_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void listViewRemoteLocations_ItemCheck(object sender, ItemCheckEventArgs e)
        {
        }

        #region Invoke Control
        /// <summary>
        /// Lets a worker thread hand status text for slot n to the UI thread through Invoke, which
        /// blocks the caller until vUpdateUI has run. It does nothing once the form is disposed, or
        /// when it is called on the UI thread itself.
        /// </summary>
        public void UpdateUIFromThread(string msg, int n)
        {

            if (this.IsDisposed || !this.InvokeRequired)
                return;
            UpdateUIFromThreadDelegate d = new UpdateUIFromThreadDelegate(vUpdateUI);
            this.Invoke(d, new object[] { msg, n });
        }

        private delegate void StartSyncFromFW();

        private delegate void UpdateUIFromThreadDelegate(string msg, int n);

        /// <summary>
        /// Stores msg in the status field for slot 1 to 6; other values of n are ignored. The text
        /// reaches the list only when the slot's ProgressChanged or RunWorkerCompleted handler
        /// copies it.
        /// </summary>
        private void vUpdateUI(string msg, int n)
        {
            if (n == 1)
                statusDir1 = msg;
            if (n == 2)
                statusDir2 = msg;
            if (n == 3)
                statusDir3 = msg;
            if (n == 4)
                statusDir4 = msg;
            if (n == 5)
                statusDir5 = msg;
            if (n == 6)
                statusDir6 = msg;
        }
        #endregion

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RemoteProcess r;
                bWorker1 = false;
                if (Setup.debug == 1)
                {
                    error.writedebug("backgroundWorker1_DoWork");
                }
                Synch copylist = new Synch(this, backgroundWorker1, 1);
                r = (RemoteProcess)todolist[0];
                copylist.CopyFiles(r, localnetfiles);
            }
            catch (Exception ex)
            {
                statusDir1 = ex.Message;
                bWorker1 = true;
                error.log("backgroundworker1_doWork() " + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DTWorker1 = System.DateTime.Now;
            if (todolist.Count > 0)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[0];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir1;
            }
            bWorker1 = true;
            System.Console.WriteLine("1-completed " + statusDir1);
            Completed();
        }


        /// <summary>
        /// Manual sync. A running timer1 is stopped and flagged so Completed restarts it; timer2
        /// can also turn timer1 back on at its next tick.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            if (timer1.Enabled)
            {
                bRestartTimer = true;
                timer1.Enabled = false;
            }
            MSynch();
        }

        private void MSynch()
        {
            try
            {
                if (loadlist)
                    return;
                btnUpdate.Enabled = false;

                if (timer1.Enabled)
                {
                    // While auto sync runs, the timer interval follows the spin box; for example,
                    // 10 s gives 10000 ms.
                    Setup.NetInterval = Convert.ToInt16(numInterval.Value);
                    timer1.Interval = Setup.NetInterval * 1000;
                }
                DirectoryInfo directory;
                directory = new DirectoryInfo(Setup.netpath + "\\" + Setup.NetworkID);
                if (!Directory.Exists(directory.FullName))
                {
                    Directory.CreateDirectory(directory.FullName);
                }

                // The worker started in this call reads this snapshot; the next MSynch replaces
                // it.
                localnetfiles = directory.GetFiles("*.net*");

                directory = new DirectoryInfo(Setup.netpath);
                // Also lists all subfolders of netpath into localdirs.
                localdirs = directory.GetDirectories();

                // started limits each call to one worker. Example: NetInterval 10, three queued
                // entries, worker 1 finished 5 s ago and worker 2 finished 12 s ago. Position 0
                // fails the 5 > 10 test, position 1 passes with 12 > 10, and position 2 is skipped
                // because a worker has already started.
                bool started = false;
                TimeSpan ts;
                for (int i = 0; i < todolist.Count; i++)
                {
                    if (i == 0)
                    {
                        if (bWorker1)
                        {
                            if (!started)
                            {
                                ts = System.DateTime.Now - DTWorker1;
                                if (ts.TotalSeconds > Setup.NetInterval)
                                {
                                    started = true;
                                    // RunWorkerAsync returns at once, and the copy runs on a pool
                                    // thread.
                                    this.backgroundWorker1.RunWorkerAsync();
                                }
                            }
                        }
                    }
                    if (i == 1)
                    {
                        if (bWorker2)
                        {
                            if (!started)
                            {
                                ts = System.DateTime.Now - DTWorker2;
                                if (ts.TotalSeconds > Setup.NetInterval)
                                {
                                    started = true;
                                    this.backgroundWorker2.RunWorkerAsync();
                                }
                            }
                        }
                    }
                    if (i == 2)
                    {
                        if (bWorker3)
                        {
                            if (!started)
                            {
                                ts = System.DateTime.Now - DTWorker3;
                                if (ts.TotalSeconds > Setup.NetInterval)
                                {
                                    started = true;
                                    this.backgroundWorker3.RunWorkerAsync();
                                }
                            }
                        }
                    }
                    if (i == 3)
                    {
                        if (bWorker4)
                        {
                            if (!started)
                            {
                                ts = System.DateTime.Now - DTWorker4;
                                if (ts.TotalSeconds > Setup.NetInterval)
                                {
                                    started = true;
                                    this.backgroundWorker4.RunWorkerAsync();
                                }
                            }
                        }
                    }
                    if (i == 4)
                    {
                        if (bWorker5)
                        {
                            if (!started)
                            {
                                ts = System.DateTime.Now - DTWorker5;
                                if (ts.TotalSeconds > Setup.NetInterval)
                                {
                                    started = true;
                                    this.backgroundWorker5.RunWorkerAsync();
                                }
                            }
                        }
                    }
                    if (i == 5)
                    {
                        if (bWorker6)
                        {
                            if (!started)
                            {
                                ts = System.DateTime.Now - DTWorker6;
                                if (ts.TotalSeconds > Setup.NetInterval)
                                {
                                    started = true;
                                    this.backgroundWorker6.RunWorkerAsync();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure all busy flags are reset so the next call can start workers again.
                error.log("Synch() " + ex.Message + ex.StackTrace, "error-net.log");
                bWorker1 = true;
                bWorker2 = true;
                bWorker3 = true;
                bWorker4 = true;
                bWorker5 = true;
                bWorker6 = true;
            }

        }

        /// <summary>
        /// Snapshot of the '*.net*' files in this network ID's folder, shared with the workers.
        /// MSynch writes it on the UI thread before it starts a worker.
        /// </summary>
        FileInfo[] localnetfiles;
        /// <summary>
        /// Subfolders of netpath found by the last MSynch.
        /// </summary>
        DirectoryInfo[] localdirs;

        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RemoteProcess r;
                bWorker2 = false;
                if (Setup.debug == 1)
                {
                    error.writedebug("backgroundWorker2_DoWork");
                }
                Synch copylist = new Synch(this, backgroundWorker2, 2);
                r = (RemoteProcess)todolist[1];
                copylist.CopyFiles(r, localnetfiles);
            }
            catch (Exception ex)
            {
                statusDir2 = ex.Message;
                bWorker2 = true;
                error.log("backgroundworker2_doWork() " + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        private void backgroundWorker3_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RemoteProcess r;
                bWorker3 = false;
                if (Setup.debug == 1)
                {
                    error.writedebug("backgroundWorker3_DoWork");
                }
                Synch copylist = new Synch(this, backgroundWorker3, 3);
                r = (RemoteProcess)todolist[2];
                copylist.CopyFiles(r, localnetfiles);
            }
            catch (Exception ex)
            {
                statusDir3 = ex.Message;
                bWorker3 = true;
                error.log("backgroundworker3_doWork() " + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        private void backgroundWorker4_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RemoteProcess r;
                bWorker4 = false;
                if (Setup.debug == 1)
                {
                    error.writedebug("backgroundWorker4_DoWork");
                }
                Synch copylist = new Synch(this, backgroundWorker4, 4);
                r = (RemoteProcess)todolist[3];

                copylist.CopyFiles(r, localnetfiles);
            }
            catch (Exception ex)
            {
                statusDir4 = ex.Message;
                bWorker4 = true;
                error.log("backgroundworker4_doWork() " + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        private void backgroundWorker5_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RemoteProcess r;
                bWorker5 = false;
                if (Setup.debug == 1)
                {
                    error.writedebug("backgroundWorker5_DoWork");
                }
                Synch copylist = new Synch(this, backgroundWorker5, 5);
                r = (RemoteProcess)todolist[4];

                copylist.CopyFiles(r, localnetfiles);
            }
            catch (Exception ex)
            {
                statusDir5 = ex.Message;
                bWorker5 = true;
                error.log("backgroundworker5_doWork() " + ex.Message + ex.StackTrace, "error-net.log");
            }
        }

        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DTWorker2 = System.DateTime.Now;
            if (todolist.Count > 1)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[1];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir2;
            }
            System.Console.WriteLine("2-completed " + statusDir2);
            bWorker2 = true;
            Completed();
        }

        private void backgroundWorker3_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DTWorker3 = System.DateTime.Now;
            if (todolist.Count > 2)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[2];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir3;
            }

            bWorker3 = true;
            System.Console.WriteLine("3-completed " + statusDir3);
            Completed();
        }


        /// <summary>
        /// Shared end-of-work step for all six workers, run on the UI thread once per finished
        /// worker. It restarts timer2's 60 s countdown, shows the last trigger time and re-enables
        /// Manual Update. When bRestartTimer is set it restarts timer1 at one eighth of the
        /// interval (NetInterval 10 gives 1250 ms). Finally it turns watcher events back on.
        /// </summary>
        private void Completed()
        {
            try
            {
                if (Setup.debug == 1)
                {
                    error.writedebug("\r\nCompleted\r\n");
                }
                timer2.Enabled = false;
                timer2.Interval = 60000;  // 60 seconds
                timer2.Enabled = true;


                lblLastSynch.Text = statusInitiateUpdate;
                btnUpdate.Enabled = true;


                listViewRemoteLocations.Refresh();
                if (bRestartTimer)
                {
                    // The shorter interval makes the next tick come soon after a sync. MSynch then
                    // resets it to the full interval while timer1 is enabled.
                    timer1.Interval = Setup.NetInterval * 1000 / 8;
                    timer1.Enabled = true;
                }
                _watchFolder.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                error.log("Completed() " + ex.Message + ex.StackTrace, "error-net.log");
            }

        }

        private void backgroundWorker4_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DTWorker4 = System.DateTime.Now;
            if (todolist.Count > 3)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[3];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir4;
            }

            bWorker4 = true;
            Completed();
        }

        private void backgroundWorker5_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DTWorker5 = System.DateTime.Now;
            if (todolist.Count > 4)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[4];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir5;
            }

            bWorker5 = true;
            Completed();
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (todolist.Count > 0)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[0];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir1;
            }

        }

        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (todolist.Count > 1)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[1];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir2;
            }
        }

        private void backgroundWorker3_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (todolist.Count > 2)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[2];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir3;
            }

        }

        private void backgroundWorker4_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (todolist.Count > 3)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[3];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir4;
            }

        }

        private void backgroundWorker5_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (todolist.Count > 4)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[4];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir5;
            }

        }

        /// <summary>
        /// Changing the interval updates Setup at once. A value of 0 stops auto sync and clears the
        /// restart flag, so Completed will not restart timer1. Any other value runs timer1 every
        /// that many seconds; for example, 30 gives 30000 ms. The value is saved only by a later
        /// saveconfig.
        /// </summary>
        private void numInterval_ValueChanged(object sender, EventArgs e)
        {
            Setup.NetInterval = (int)numInterval.Value;
            if (Setup.NetInterval == 0)
            {
                timer1.Enabled = false;
                bRestartTimer = false;
            }
            else
            {
                timer1.Interval = Setup.NetInterval * 1000;
                timer1.Enabled = true;
            }

        }

        private void listViewRemoteLocations_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            //recreate the todolist
            updatetodolist();
            if (e.Item.Checked == true)
            {
                // test for active trigger
                if (loadlist == false)
                {
                    updateVars();
                    saveconfig();
                    MSynch();
                }
            }

        }

        /// <summary>
        /// Fires once a minute, counted from load or the last Completed. When auto sync is set, it
        /// switches timer1 back on after a manual update or a failure has stopped it.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            if (Setup.NetInterval > 0)  // Auto 0 keeps the sync timer off
                timer1.Enabled = true;
        }

        /// <summary>
        /// Toggles debug output. Turning it off closes the debug file. Turning it on first keeps
        /// the previous debug file as a copy with '1' appended, replacing any older copy, then
        /// opens a fresh file and shows frmDebug as a modal dialog.
        /// </summary>
        private void mnuCreateDebug_Click(object sender, EventArgs e)
        {
            if (mnuCreateDebug.Checked == true)
            {
                mnuCreateDebug.Checked = false;
                Setup.debug = 0;
                error.closedebug();
                this.Text = "LanraVio";
            }
            else
            {
                if (File.Exists(Setup.debugfile))
                {
                    if (File.Exists(Setup.debugfile + "1"))
                        File.Delete(Setup.debugfile + "1");
                    File.Copy(Setup.debugfile, Setup.debugfile + "1");
                    File.Delete(Setup.debugfile);
                }
                mnuCreateDebug.Checked = true;
                Setup.debug = 1;
                error.opendebug(Setup.debugfile);
                this.Text = "LanraVio - DEBUG";

                frmDebug frmdebug = new frmDebug();
                frmdebug.ShowDialog();
            }
        }

        private void backgroundWorker6_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RemoteProcess r;
                bWorker6 = false;
                if (Setup.debug == 1)
                {
                    error.writedebug("backgroundWorker6_DoWork");
                }
                Synch copylist = new Synch(this, backgroundWorker6, 6);
                r = (RemoteProcess)todolist[5];

                copylist.CopyFiles(r, localnetfiles);
            }
            catch (Exception ex)
            {
                statusDir6 = ex.Message;
                bWorker6 = true;
                error.log("backgroundworker6_doWork() " + ex.Message + ex.StackTrace, "error-net.log");
            }

        }

        private void backgroundWorker6_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DTWorker6 = System.DateTime.Now;
            if (todolist.Count > 5)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[5];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir6;
            }
            bWorker6 = true;
            Completed();
        }

        private void backgroundWorker6_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (todolist.Count > 5)
            {
                RemoteProcess r;
                r = (RemoteProcess)todolist[5];
                listViewRemoteLocations.Items[r.IndexList].SubItems[1].Text = statusDir6;
            }
        }
    }
}
