/*
 * Mirrors `.net*` files between this machine and a remote share path, running on a
 * BackgroundWorker and posting status text and progress to the main form. CopyFiles first pushes
 * the caller's local file list into the remote folder named by Setup.NetworkID: it replaces files
 * whose size differs, adds missing files and deletes remote extras, then stamps NetUpdate.txt
 * there. It then walks the other network folders under Setup.netpath. Where the remote copy holds
 * NetMaster.txt, the remote side wins; otherwise NetUpdate.txt times and per-file size and time
 * choose the direction. Last, remote folders with no local folder of that name are pulled down.
 * Replacements of existing files go through a temporary name and then a delete and rename, so a
 * partly copied file never sits under the real name.
 */
using System;
using System.IO ;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.SqlClient;

namespace LanraVio
{
    /// <summary>
    /// Bundles the form, worker and status value for one sync run. CopyFiles does all the work and
    /// uses the three fields set by the constructor.
    /// </summary>
    class Synch
    {

        /// <summary>
        /// Form that receives every status line through UpdateUIFromThread. That is the only form
        /// member this class calls, and it is called from the worker thread.
        /// </summary>
        private frmmain pmainform;
        /// <summary>
        /// Worker whose ReportProgress gets fixed steps of 10, 13 and 20, never 100.
        /// BackgroundWorker throws InvalidOperationException from ReportProgress unless
        /// WorkerReportsProgress is true.
        /// </summary>
        private System.ComponentModel.BackgroundWorker pBack;
        /// <summary>
        /// Passed unchanged as the second argument of every UpdateUIFromThread call and written
        /// into one log line. The -1 default is always replaced by the constructor.
        /// </summary>
        private int pstatus = -1;
        /// <summary>
        /// Only stores its arguments and validates nothing, so a null form or worker fails at the
        /// first status call in CopyFiles.
        /// </summary>
        public Synch(frmmain pm, System.ComponentModel.BackgroundWorker bg, int status)
        {
            pBack = bg;
            pstatus = status;
            pmainform = pm;
        }

        /// <summary>
        /// Syncs one remote target; from rp only remotepath is read, and localnetfiles is the set
        /// pushed to remotepath\NetworkID. The phases run in a fixed order: push, remote cleanup,
        /// NetUpdate stamp, per-folder reconciliation, then pulling remote-only folders. Per-file
        /// errors are logged and the loops continue. Anything thrown outside the inner handlers
        /// lands in the outer catch, which skips the rest but still posts the Completed status.
        /// </summary>
        public int CopyFiles(frmmain.RemoteProcess rp, FileInfo[] localnetfiles)
        {

            int bError = 0;
            // These first status and progress calls sit before the try, so an exception from them,
            // such as a worker without progress reporting, goes to the caller instead of the error
            // log.
            pmainform.UpdateUIFromThread("Checking", pstatus);
            pBack.ReportProgress(10);

            String filepath;

            Console.WriteLine("CopyFiles  " + rp.remotepath + " local files:" + localnetfiles.Length + " " + System.DateTime.Now.ToLongTimeString());
            // The push target is remotepath, a backslash and NetworkID; for example, remotepath
            // \\srv\net with id A1 gives \\srv\net\A1.
            filepath = rp.remotepath + "\\" + Setup.NetworkID;


            //
            //* First check remote files
            try
            {

                // A separator header goes to both the debug output and error-net.log, so each run
                // can be told apart in the log.
                if (Setup.debug == 1) error.writedebug("\r\n\r\n====================================\r\nCopyFiles() " + rp.remotepath + " local files:" + localnetfiles.Length);
                error.log("\r\n====================================\r\nCopyFiles() " + rp.remotepath + " local files:" + localnetfiles.Length , "error-net.log");

                // DirectoryInfo reads the disk only when queried, so building it before the folder
                // exists is fine; the GetFiles call below sees a folder created just after.
                DirectoryInfo dirData = new DirectoryInfo(filepath);
                // If the folder can't be created, the method returns at once, skipping every later
                // phase and the final Completed status; the reason goes to the form and to
                // error-net.log.
                if (Directory.Exists(filepath) == false)
                {
                    if (Setup.debug == 1) error.writedebug("Create " + filepath);
                    try
                    {
                        Directory.CreateDirectory(filepath);
                    }
                    catch (System.Exception)
                    {
                        error.log("CopyFiles() Can't access " + filepath +"  " + pstatus.ToString() , "error-net.log");
                        pmainform.UpdateUIFromThread("Can't access " + filepath, pstatus);
                        return (bError);
                    }

                }
                //
                // Get list of remote files - check one at a time since some may have been deleted
                if (Setup.debug == 1) error.writedebug("Get file listing from remote machine " + filepath);

                // The pattern `*.net*` matches any extension beginning with net, such as a.net.
                // The temp names used below (a.tmp, a.tmp1, a.tmp2) don't contain .net, so temps
                // left behind by a failed swap are not listed or synced.
                FileInfo[] rnetfiles = dirData.GetFiles("*.net*");
                int rfilnum = rnetfiles.GetLength(0);
                // al holds the same entries in the same order as rnetfiles, so index i names the
                // same remote file in both; later code mixes the two freely.
                ArrayList al = new ArrayList();
                for (int i = 0; i < rfilnum; i++)
                {
                    al.Add(rnetfiles[i]);
                    if (Setup.debug == 1) error.writedebug(rnetfiles[i].FullName);
                }
                if (Setup.debug == 1) error.writedebug("Get file listing from local machine ");
                int lnetfnum = localnetfiles.GetLength(0);
                // al2 mirrors localnetfiles index for index in the same way, which is why the push
                // loop reads al2[j] and localnetfiles[j] interchangeably.
                ArrayList al2 = new ArrayList();
                for (int i = 0; i < lnetfnum; i++)
                {
                    al2.Add(localnetfiles[i]);
                    if (Setup.debug == 1) error.writedebug(localnetfiles[i].FullName);
                }
                pmainform.UpdateUIFromThread(lnetfnum.ToString() + " local " + rfilnum.ToString() + " remote files", pstatus);
                pBack.ReportProgress(13);




                //
                // go through the local net files and check againist the remote
                // if a file needs to be copied, then check that the remote
                // files exist - and delete them if they don't appear in the local list.
                //
                bool bFound = false;
                // Push phase: each local file is looked up in the remote listing by exact,
                // case-sensitive Name equality, taken before any copy in this run.
                for (int j = 0; j < lnetfnum; j++)
                {
                    FileInfo nf = (FileInfo)al2[j];
                    for (int i = 0; i < rfilnum; i++)
                    {
                        // bFound is reset for each remote entry and the loop breaks on a match.
                        // After the inner loop it is true only if some remote name equalled
                        // nf.Name; with no remote files it keeps its earlier false value.
                        bFound = false;
                        FileInfo rnf = (FileInfo)al[i];
                        if (nf.Name == rnf.Name)
                        {
                            //
                            // bingo - match
                            //
                            bFound = true;
                            //
                            // check length
                            if (nf.Length == rnf.Length)
                            {
                                if (Setup.debug == 1) error.writedebug(nf.Name + " has same name and length on remote, DONE!");
                                break;
                            }

                            // update the file
                            //
                            try
                            {
                                // make temporary copy on the remote machine then rename
                                //
                                String tempfile = rnetfiles[i].FullName.Substring(0, rnetfiles[i].FullName.Length - 3) + "tmp";
                                if (Setup.debug == 1) error.writedebug(nf.Name + " exists on remote, BUT length not the same, COPY to: " + tempfile);
                                // Clears a temp left by an earlier failed attempt, since File.Copy
                                // without the overwrite flag throws when the target exists.
                                if (File.Exists(tempfile)) File.Delete(tempfile);
                                File.Copy(localnetfiles[j].FullName, tempfile);

                                try
                                {
                                    // Delete comes before Move because File.Move throws when the
                                    // destination exists. Between the two calls the remote name is
                                    // briefly absent. On failure the temp is removed and the error
                                    // logged.
                                    File.Delete(rnetfiles[i].FullName);
                                    File.Move(tempfile, rnetfiles[i].FullName);
                                    if (Setup.debug == 1) error.writedebug(tempfile + " renamed to : " + rnetfiles[i].FullName);

                                }
                                catch (System.Exception ex)
                                {
                                    if (File.Exists(tempfile)) File.Delete(tempfile);

                                    error.log("Problem deleting file: " + tempfile + ex.Message + ex.StackTrace, "error-net.log");
                                    if (Setup.debug == 1) error.writedebug("Problem deleting file: " + tempfile + ex.Message + ex.StackTrace);

                                }





                            }
                            catch
                            {
                            }

                            // Any exception from clearing or filling the temp is dropped by the
                            // empty catch with no log entry. Either way the remote scan stops at
                            // the matched name.
                            break;
                        }
                    }
                    // No remote file has this name, so it is copied straight to its final name
                    // without a temp step. A copy error is logged and the next local file is
                    // tried.
                    if (bFound == false)
                    {
                        if (Setup.debug == 1) error.writedebug(localnetfiles[j].Name + " was not found on remote COPY");
                        // Status and progress are posted once per missing file, so a push of many
                        // new files repeats the same message and the value 20.
                        pmainform.UpdateUIFromThread("copy files" , pstatus);
                        pBack.ReportProgress(20);

                        try
                        {
                            File.Copy(localnetfiles[j].FullName, filepath + "\\" + localnetfiles[j].Name);
                            if (Setup.debug == 1) error.writedebug(localnetfiles[j].FullName + " copied to: " + filepath + "\\" + localnetfiles[j].Name);
                        }
                        catch (System.Exception ex)
                        {
                            error.log("File copy error: " + localnetfiles[j].FullName + ", " + filepath + "\\" + localnetfiles[j].Name + "\r\n" + ex.Message + ex.StackTrace, "error-net.log");
                            if (Setup.debug == 1) error.writedebug("File copy error: " + localnetfiles[j].FullName + ", " + filepath + "\\" + localnetfiles[j].Name + "\r\n" + ex.Message + ex.StackTrace);
                        }
                    }
                }
                //



                pmainform.UpdateUIFromThread("check files" , pstatus);

                // Cleanup phase: every remote `.net*` file from the earlier listing whose name is
                // not among the local files is deleted. Delete failures are ignored silently, and
                // iDeleted counts only successes for the debug log.
                int iDeleted = 0;
                //
                // check remote to make sure it is not out of sync
                if (Setup.debug == 1) error.writedebug("Check for remote files, which do not exists locally");
                for (int i = 0; i < rfilnum; i++)
                {
                    FileInfo rnf = (FileInfo)al[i];
                    bool bDelete = true;
                    for (int j = 0; j < lnetfnum; j++)
                    {
                        FileInfo nf = (FileInfo)al2[j];
                        if (nf.Name == rnf.Name)
                        {
                            bDelete = false;
                            break;
                        }
                    }
                    if (bDelete == true)
                    {
                        // The status and progress are posted once per file being deleted, even
                        // when the delete then fails.
                        pmainform.UpdateUIFromThread("delete files" , pstatus);
                        pBack.ReportProgress(20);
                        try
                        {
                            if (Setup.debug == 1) error.writedebug("delete " + rnf.FullName);
                            File.Delete(rnf.FullName);
                            iDeleted++;
                        }
                        catch
                        {
                        }

                    }
                }
                if (Setup.debug == 1) error.writedebug(iDeleted + " files were deleted\r\n\r\nNOW local NetMaster folder has been pushed to remote! " + filepath + "\r\n");
                //----------------------
                //
                pmainform.UpdateUIFromThread(System.DateTime.Now.ToLongTimeString() + " updated", pstatus);
                //
                // Write NetUpdate.txt 
                try
                {
                    // Overwrites NetUpdate.txt in the pushed folder. The text is a readable note;
                    // later comparisons use the file's LastWriteTime, not its contents. A write
                    // failure is logged and the run continues.
                    using (StreamWriter file = new StreamWriter(filepath + "\\NetUpdate.txt", false))
                    {
                        file.Write(System.DateTime.Now.ToLongDateString() + "  " + System.DateTime.Now.ToLongTimeString() + "  From netmaster");
                        file.Close();
                        if (Setup.debug == 1) error.writedebug(filepath + "\\NetUpdate.txt updated");
                    }
                }
                catch (System.Exception ex)
                {
                    if (Setup.debug == 1) error.writedebug("Error: " + filepath + "\\NetUpdate.txt " + ex.Message + ex.StackTrace);
                    error.log(ex.Message + ex.StackTrace, "error-net.log");
                }



                //
                // Now, we check all the networkids into 3 categories.  Local, Remote with NetMaster and Remote without the NetMaster 
                // 1. local - compare to get the most upto data set
                // 2. remote with NetMaster, pull updates from remote to local
                // 3. remote with no NetMaster - compare NetUpdate.txt times,
                //          then make sure folders and files are up to date
                //
                if (Setup.debug == 1) error.writedebug("Get remote and local dirs again, and check");
                // Re-lists remotepath itself, one level above the pushed folder, so rdirs includes
                // the NetworkID folder and every other network folder. From here on, dirData
                // points at remotepath, and the remote folder paths below are built from it.
                dirData = new DirectoryInfo(rp.remotepath);
                DirectoryInfo[] rdirs = dirData.GetDirectories();

                // The local counterparts live under Setup.netpath, one subfolder per network id,
                // matched to remote folders by name.
                DirectoryInfo localnetfolder = new DirectoryInfo(Setup.netpath);
                DirectoryInfo[] ldirs = localnetfolder.GetDirectories();

                if (Setup.debug == 1) error.writedebug("Found " + ldirs.Length + " local folders and " + rdirs.Length + " remote folders");

                // alProcessed collects local folder names so that the final pass can find remote
                // folders with no local folder of that name.
                ArrayList alProcessed = new ArrayList();
                bool bProcessed = true;

                //
                // go through local
                for (int k = 0; k < ldirs.Length; k++)
                {
                    String localfolder = ldirs[k].FullName;
                    String networkid = ldirs[k].Name;
                    //
                    // make sure it is not the current folder and might be data
                    // 
                    FileInfo[] lnetfiles = ldirs[k].GetFiles("*.net*");

                    //
                    // no files?
                    if (networkid.ToUpper() != Setup.NetworkID.ToUpper() && lnetfiles.Length > 0)
                    {
                        bFound = false;
                        // The remote folder is matched by case-sensitive name, unlike the
                        // NetworkID test above.
                        for (int i = 0; i < rdirs.Length; i++)
                        {
                            if (networkid == rdirs[i].Name)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        //
                        // create folder
                        if (bFound == false)
                        {
                            // A missing remote folder is created. If creation fails, the error is
                            // logged and processing goes on, but the later GetFiles on rd throws
                            // into the outer catch, ending the whole run.
                            try
                            {
                                if (Setup.debug == 1) error.writedebug("Create " + dirData.FullName + "\\" + networkid);
                                Directory.CreateDirectory(dirData.FullName + "\\" + networkid);
                            }
                            catch (System.Exception ex)
                            {
                                error.log("Directory creation error:" + dirData.FullName + "\\" + networkid + "\r\n" + ex.Message + ex.StackTrace, "error-net.log");
                                if (Setup.debug == 1) error.writedebug("Directory creation error:" + dirData.FullName + "\\" + networkid + "\r\n" + ex.Message + ex.StackTrace);
                            }
                        }
                        // rd and ld pair the remote and local folders for one network id; the temp
                        // files for swaps are created inside whichever of these two is being
                        // replaced.
                        DirectoryInfo rd = new DirectoryInfo(dirData.FullName + "\\" + networkid);
                        DirectoryInfo ld = new DirectoryInfo(localfolder);

                        //
                        // Need to update remote or local per update.txt file modified and NetMaster.txt
                        // 
                        if (File.Exists(rd.FullName + "\\" + "NetMaster.txt") == true)
                        {
                            if (Setup.debug == 1) error.writedebug(rd.FullName + " contains NetMaster.txt, so its the MASTER");
                            try
                            {
                                // Stamps the local NetUpdate.txt with the current time, so its
                                // LastWriteTime reflects this pull; write errors are ignored.
                                using (StreamWriter file = new StreamWriter(localfolder + "\\NetUpdate.txt", false))
                                {
                                    file.Write(System.DateTime.Now.ToLongDateString() + "  " + System.DateTime.Now.ToLongTimeString() + "  From netmaster");
                                    file.Close();
                                    if (Setup.debug == 1) error.writedebug(localfolder + "\\NetUpdate.txt updated");
                                }
                            }
                            catch
                            {
                            }

                            // Both listings are snapshots taken once. Files copied or deleted in
                            // the loops below don't change these arrays or the sizes and times
                            // their entries hold.
                            rnetfiles = rd.GetFiles("*.net*");
                            FileInfo[] loc = ld.GetFiles("*.net*");

                            //
                            // remote is the master, so pull changed files to local
                            //


                            for (int n = 0; n < rnetfiles.Length; n++)
                            {
                                bFound = false;
                                FileInfo r = rnetfiles[n];
                                for (int m = 0; m < loc.Length; m++)
                                {
                                    FileInfo l = loc[m];
                                    if (r.Name == l.Name)
                                    {
                                        bFound = true;
                                        // A file is skipped only when both size and LastWriteTime
                                        // match. File.Copy on Windows keeps the source's
                                        // last-write time, so a pulled file compares equal on the
                                        // next run.
                                        if (l.Length == r.Length && l.LastWriteTime == r.LastWriteTime)
                                        {
                                            if (Setup.debug == 1) error.writedebug(r.Name + " exists locally, with same length and LastWriteTime, so move on");
                                            break;
                                        }
                                        //
                                        // just copy and rename
                                        String tmpname = loc[m].FullName.Substring(0, loc[m].FullName.Length - 3) + "tmp2";
                                        try
                                        {
                                            if (Setup.debug == 1) error.writedebug(r.Name + " copy to local drive using " + tmpname);
                                            if (File.Exists(tmpname)) File.Delete(tmpname);
                                            File.Copy(rnetfiles[n].FullName, tmpname);
                                            File.Delete(loc[m].FullName);
                                            File.Move(tmpname, loc[m].FullName);

                                            if (Setup.debug == 1) error.writedebug(r.Name + " copied and renamed");
                                        }
                                        catch (System.Exception ex)
                                        {
                                            if (Setup.debug == 1) error.writedebug("File copy/delete/move: " + rnetfiles[n].FullName + "," + tmpname + " , " + loc[m].FullName + "\r\n" + ex.Message);
                                            error.log("File copy/delete/move: " + rnetfiles[n].FullName + "," + tmpname + " , " + loc[m].FullName + "\r\n" + ex.Message, "error-net.log");
                                        }

                                        // The break stops at the first name match, whether or not
                                        // the swap succeeded, so each remote file is handled at
                                        // most once.
                                        break;
                                    }
                                }
                                //
                                if (bFound == false)
                                {
                                    if (Setup.debug == 1) error.writedebug("Copy: " + rnetfiles[n].FullName + " to " + ld + "\\" + rnetfiles[n].Name);
                                    try
                                    {
                                        File.Copy(rnetfiles[n].FullName, ld + "\\" + rnetfiles[n].Name);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        if (Setup.debug == 1) error.writedebug("File copy error: " + rnetfiles[n].FullName + " , " + ld + "\\" + rnetfiles[n].Name + "\r\n" + ex.Message);
                                        error.log("File copy error: " + rnetfiles[n].FullName + " , " + ld + "\\" + rnetfiles[n].Name + "\r\n" + ex.Message, "error-net.log");
                                    }
                                }
                            }
                            //
                            // finally remove the extra local files.
                            //
                            for (int n = 0; n < loc.Length; n++)
                            {
                                bFound = false;
                                FileInfo l = loc[n];
                                for (int m = 0; m < rnetfiles.Length; m++)
                                {
                                    FileInfo r = rnetfiles[m];
                                    if (r.Name == l.Name)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (bFound == false)
                                {
                                    try
                                    {
                                        if (Setup.debug == 1) error.writedebug("Delete " + l.FullName);
                                        File.Delete(l.FullName);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        if (Setup.debug == 1) error.writedebug("Error " + l.FullName + "  " + ex.Message + ex.StackTrace);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Without NetMaster.txt, either side can win, file by file.
                            // NetUpdate.txt times set networkUpdateFile, which decides what
                            // happens to files present on only one side.
                            if (Setup.debug == 1) error.writedebug(rd + " Folder on remote machine does NOT have a NetMaster.txt file!");
                            rnetfiles = rd.GetFiles("*.net*");
                            FileInfo[] loc = ld.GetFiles("*.net*");
                            bool updateFiles = true;
                            String netremoteupdatefile = dirData.FullName + "\\" + networkid + "\\NetUpdate.txt";
                            String netupdatefile = localfolder + "\\NetUpdate.txt";
                            bool networkUpdateFile = false;
                            // networkUpdateFile ends true when the remote stamp exists and the
                            // local one is missing or not newer, equal times included. It ends
                            // false when the local stamp is newer, when only the local stamp
                            // exists, or when neither exists. updateFiles starts true and every
                            // branch leaves it true.
                            if (File.Exists(netupdatefile) == true)
                            {
                                FileInfo netinfo = new FileInfo(netupdatefile);
                                if (Setup.debug == 1) error.writedebug("Check NetUpdate.txt locally " + netinfo.LastWriteTime.ToShortTimeString());
                                if (File.Exists(netremoteupdatefile) == true)
                                {
                                    FileInfo rnetinfo = new FileInfo(netremoteupdatefile);
                                    if (Setup.debug == 1) error.writedebug("Check NetUpdate.txt remote " + rnetinfo.LastWriteTime.ToShortTimeString());
                                    if (netinfo.LastWriteTime > rnetinfo.LastWriteTime)
                                    {
                                        // <-- local is newer so push out
                                        updateFiles = true;
                                    }
                                    else networkUpdateFile = true;
                                }
                                else updateFiles = true;
                            }
                            else
                            {
                                if (File.Exists(netremoteupdatefile) == true)
                                {
                                    networkUpdateFile = true;
                                }
                            }

                            if (updateFiles == true)
                            {
                                if (Setup.debug == 1) error.writedebug("we have a NetUpdate.txt file, remote has not updateFiles=true");
                                //
                                // if local time is later than remote then push to remote
                                //
                                bool lFound = false;
                                // First pass over local files. A name match with equal length is
                                // left alone regardless of times. Otherwise the newer
                                // LastWriteTime wins; for example, local a.net of 120 bytes at
                                // 10:05 against remote a.net of 100 bytes at 10:00 is pushed.
                                for (int l = 0; l < loc.Length; l++)
                                {
                                    lFound = false;
                                    FileInfo lc = loc[l];
                                    for (int r = 0; r < rnetfiles.Length; r++)
                                    {
                                        FileInfo rc = rnetfiles[r];
                                        if (lc.Name == rc.Name)
                                        {
                                            lFound = true;
                                            // The debug text mentions LastWriteTime, but this
                                            // check compares only Length.
                                            if (lc.Length == rc.Length)
                                            {
                                                if (Setup.debug == 1) error.writedebug(rc.Name + " exists remote, with same length and LastWriteTime, so move on");
                                                break;
                                            }
                                            //
                                            // just copy and rename
                                            String tmpname = "";
                                            try
                                            {
                                                // When the times are equal, this test is false, so
                                                // the remote copy is pulled down.
                                                if (lc.LastWriteTime > rc.LastWriteTime)
                                                {

                                                    // The push temp sits beside the remote file as
                                                    // a.tmp1, so the remote a.net is replaced only after
                                                    // the full copy.
                                                    tmpname = rnetfiles[r].FullName.Substring(0, rnetfiles[r].FullName.Length - 3) + "tmp1";
                                                    if (File.Exists(tmpname)) File.Delete(tmpname);
                                                    File.Copy(loc[l].FullName, tmpname);
                                                    File.Delete(rnetfiles[r].FullName);
                                                    File.Move(tmpname, rnetfiles[r].FullName);
                                                    if (Setup.debug == 1) error.writedebug("L->R " + loc[l].FullName + " to remote copied and renamed");

                                                }
                                                else
                                                {
                                                    // The pull temp sits beside the local file as
                                                    // a.tmp2, then replaces it by delete and rename.
                                                    tmpname = loc[l].FullName.Substring(0, loc[l].FullName.Length - 3) + "tmp2";
                                                    if (File.Exists(tmpname)) File.Delete(tmpname);
                                                    File.Copy(rnetfiles[r].FullName, tmpname);
                                                    File.Delete(loc[l].FullName);
                                                    File.Move(tmpname, loc[l].FullName);
                                                    if (Setup.debug == 1) error.writedebug("R->L " + rnetfiles[r].FullName + " to local copied and renamed");

                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                if (Setup.debug == 1) error.writedebug("File copy/delete/move: " + rnetfiles[r].FullName + "," + tmpname + " , " + loc[l].FullName + "\r\n" + ex.Message);
                                                error.log("File copy/delete/move: " + rnetfiles[r].FullName + "," + tmpname + " , " + loc[l].FullName + "\r\n" + ex.Message, "error-net.log");
                                            }

                                            // The break ends the remote scan at the first name
                                            // match, so lFound stays true for this local file.
                                            break;
                                        }
                                    }
                                    if (lFound == false)
                                    {
                                        pmainform.UpdateUIFromThread("copy files 2" , pstatus);
                                        pBack.ReportProgress(20);

                                        // For a local-only file, true means the remote stamp is
                                        // current, so the file is treated as stale and deleted
                                        // locally. Otherwise it is copied to the remote folder
                                        // under its own name.
                                        if (networkUpdateFile == true)
                                        {
                                            // remote has update file, meaning it should not have files from local, since we reinitialize remote order...
                                            // so just delete the file
                                            try
                                            {
                                                if (Setup.debug == 1) error.writedebug("Delete file:" + loc[l].FullName);
                                                File.Delete(loc[l].FullName);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                error.log("File del error 2:" + loc[l].FullName + "\r\n" + ex.Message, "error-net.log");
                                                if (Setup.debug == 1) error.writedebug("File del error 2:" + loc[l].FullName + "\r\n" + ex.Message);
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                if (Setup.debug == 1) error.writedebug("Prep file copy: " + loc[l].FullName + "  to " + rd + "\\" + loc[l].Name);
                                                // This Prep file copy line goes to error-net.log on
                                                // every copy, not only on failure.
                                                error.log("Prep file copy:" + loc[l].FullName + " ," + rd + "\\" + loc[l].Name, "error-net.log");

                                                File.Copy(loc[l].FullName, rd + "\\" + loc[l].Name);
                                                if (Setup.debug == 1) error.writedebug("Copied");
                                            }
                                            catch (System.Exception ex)
                                            {
                                                if (Setup.debug == 1) error.writedebug("File copy error 2:" + loc[l].FullName + " , " + rd + "\\" + loc[l].Name + "\r\n" + ex.Message);
                                                error.log("File copy error 2:" + loc[l].FullName + " , " + rd + "\\" + loc[l].Name + "\r\n" + ex.Message, "error-net.log");
                                            }
                                        }
                                    }

                                }

                                // The second pass, over remote files, runs only when the remote
                                // folder listed any. It uses the same snapshots as the first pass,
                                // so lc and rc hold the sizes and times read at listing, not
                                // values after the first pass's copies.
                                if (rnetfiles.Length > 0)
                                {
                                    //
                                    // just copy and rename
                                    if (Setup.debug == 1) error.writedebug("Check remote files against local " + loc.Length + " R=" + rnetfiles.Length);
                                    lFound = false;
                                    for (int r = 0; r < rnetfiles.Length; r++)
                                    {
                                        FileInfo rc = rnetfiles[r];
                                        for (int l = 0; l < loc.Length; l++)
                                        {
                                            FileInfo lc = loc[l];
                                            // lFound is reset for each local entry and the loop
                                            // breaks on a match. After the loop it tells whether
                                            // rc's name exists locally; with no local files it
                                            // stays false.
                                            lFound = false;
                                            if (lc.Name == rc.Name)
                                            {
                                                lFound = true;
                                                // Here both size and time must agree for a skip.
                                                if (lc.Length == rc.Length && lc.LastWriteTime == rc.LastWriteTime)
                                                {
                                                    if (Setup.debug == 1) error.writedebug(rc.Name + " exists remote, with same length and LastWriteTime, so move on");
                                                    break;
                                                }
                                                String tmpname = "";
                                                try
                                                {
                                                    // A longer local file wins even when it is older;
                                                    // for example, local 200 bytes at 9:00 against
                                                    // remote 150 bytes at 9:30 pushes the local copy.
                                                    // Only a local file that is neither longer nor newer
                                                    // is replaced from remote.
                                                    if (lc.Length > rc.Length || lc.LastWriteTime > rc.LastWriteTime)
                                                    {

                                                        tmpname = rnetfiles[r].FullName.Substring(0, rnetfiles[r].FullName.Length - 3) + "tmp1";
                                                        if (File.Exists(tmpname)) File.Delete(tmpname);
                                                        File.Copy(loc[l].FullName, tmpname);
                                                        File.Delete(rnetfiles[r].FullName);
                                                        File.Move(tmpname, rnetfiles[r].FullName);

                                                        if (Setup.debug == 1) error.writedebug("L->R " + loc[l].FullName + " to remote copied and renamed Local: " + lc.LastWriteTime.ToLongTimeString() + " Remote " + rc.LastWriteTime.ToLongTimeString());

                                                    }
                                                    else
                                                    {
                                                        tmpname = loc[l].FullName.Substring(0, loc[l].FullName.Length - 3) + "tmp2";
                                                        if (File.Exists(tmpname)) File.Delete(tmpname);
                                                        File.Copy(rnetfiles[r].FullName, tmpname);
                                                        File.Delete(loc[l].FullName);
                                                        File.Move(tmpname, loc[l].FullName);

                                                        if (Setup.debug == 1) error.writedebug("R->L " + rnetfiles[r].FullName + " to local copied and renamed Local: " + lc.LastWriteTime.ToLongTimeString() + " Remote " + rc.LastWriteTime.ToLongTimeString());

                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    if (Setup.debug == 1) error.writedebug("File copy/delete/move 2: " + rnetfiles[r].FullName + "," + tmpname + " , " + loc[l].FullName + "\r\n" + ex.Message);
                                                    error.log("File copy/delete/move 2: " + rnetfiles[r].FullName + "," + tmpname + " , " + loc[l].FullName + "\r\n" + ex.Message, "error-net.log");
                                                }

                                                break;
                                            }
                                        }

                                        // For a remote-only file, true means the remote side is
                                        // current and the file is copied down; false deletes it
                                        // from the remote folder.
                                        if (lFound == false)
                                        {
                                            if (networkUpdateFile == true)
                                            {
                                                // remote has the update file, so its extra files belong locally
                                                pmainform.UpdateUIFromThread("copy files" , pstatus);
                                                pBack.ReportProgress(20);

                                                try
                                                {
                                                    if (Setup.debug == 1) error.writedebug("Copy " + rnetfiles[r].FullName + " to  " + ld + "\\" + rnetfiles[r].Name);
                                                    // The copy is direct to the final name, and
                                                    // File.Copy throws if a local file with that name
                                                    // already exists, for instance one differing only in
                                                    // case.
                                                    File.Copy(rnetfiles[r].FullName, ld + "\\" + rnetfiles[r].Name);

                                                }
                                                catch (System.Exception ex)
                                                {
                                                    if (Setup.debug == 1) error.writedebug("File copy error 3:" + rnetfiles[r].FullName + " , " + ld + "\\" + rnetfiles[r].Name + "\r\n" + ex.Message);
                                                    error.log("File copy error 3:" + rnetfiles[r].FullName + " , " + ld + "\\" + rnetfiles[r].Name + "\r\n" + ex.Message, "error-net.log");
                                                }

                                            }
                                            else
                                            {
                                                try
                                                {
                                                    if (Setup.debug == 1) error.writedebug("Delete " + rnetfiles[r].FullName);
                                                    File.Delete(rnetfiles[r].FullName);

                                                }
                                                catch (System.Exception ex)
                                                {
                                                    if (Setup.debug == 1) error.writedebug("File delete error 3:" + rnetfiles[r].FullName + "\r\n" + ex.Message);
                                                    error.log("File delete error 3:" + rnetfiles[r].FullName + "\r\n" + ex.Message, "error-net.log");
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }

                    }
                    else
                    {
                        bProcessed = true;
                    }


                    // bProcessed is true on both branches, so every local folder name, skipped
                    // ones included, is recorded. The final pass therefore only sees remote
                    // folders with no local folder of exactly that name.
                    if (bProcessed == true)
                    {
                        if (Setup.debug == 1) error.writedebug("Add " + networkid + " to processed \r\n");
                        alProcessed.Add(networkid);
                    }


                }



                // Final pass: a remote folder not recorded above is recreated locally with all its
                // `.net*` files, but only if no local folder of that path exists and the remote
                // folder holds at least one `.net*` file.
                String us = "";
                //
                // go through remote - anything leftover is a sync problem
                //
                for (int i = 0; i < rdirs.Length; i++)
                {
                    us = rdirs[i].Name;
                    bool found = false;
                    for (int j = 0; j < alProcessed.Count; j++)
                    {
                        if (us == alProcessed[j].ToString())
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == false)
                    {
                        if (Setup.debug == 1) error.writedebug(us + " NOT processed");
                        localnetfolder = new DirectoryInfo(Setup.netpath + "\\" + us);
                        // Directory.Exists is case-insensitive on Windows while the alProcessed
                        // check above is not, so a local folder differing only in case blocks the
                        // copy here.
                        if (Directory.Exists(localnetfolder.FullName) == false)
                        {
                            rnetfiles = rdirs[i].GetFiles("*.net*");
                            if (rnetfiles.Length > 0)
                            {
                                Directory.CreateDirectory(localnetfolder.FullName);
                                for (int j = 0; j < rnetfiles.Length; j++)
                                {
                                    // a.net is copied as a.tmp1 and then renamed to a.net, so a
                                    // failed copy leaves only a temp name that the `.net*` filter
                                    // ignores.
                                    String filnam = rnetfiles[j].Name.Substring(0, rnetfiles[j].Name.Length - 3) + "tmp1";
                                    String destFile = localnetfolder + "\\" + filnam;
                                    try
                                    {
                                        if (File.Exists(destFile)) File.Delete(destFile);
                                        File.Copy(rnetfiles[j].FullName, destFile);
                                        destFile = localnetfolder + "\\" + rnetfiles[j].Name;
                                        File.Move(localnetfolder + "\\" + filnam, destFile);
                                        if (Setup.debug == 1) error.writedebug("Copy " + rnetfiles[j].FullName + " to " + destFile);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        if (Setup.debug == 1) error.writedebug("Error File copy/delete/move 4: " + rnetfiles[j].FullName + "," + filnam + " , " + destFile + "\r\n" + ex.Message);
                                        error.log("File copy/delete/move 4: " + rnetfiles[j].FullName + "," + filnam + " , " + destFile + "\r\n" + ex.Message, "error-net.log");
                                    }
                                }

                            }

                        }
                    }
                }

                //
                // ----------------------------

            }
            catch (System.Exception ex)
            {
                // Exceptions that escape the phases, such as listing a missing or unreachable
                // folder, are logged here, and the remaining phases are skipped.
                error.log("CopyFiles()  " + ex.Message + ex.StackTrace, "error-net.log");
                if (Setup.debug == 1) error.writedebug("Error CopyFiles()  " + ex.Message + ex.StackTrace);
            }
            // The Completed status is posted after a normal finish or after the outer catch. Only
            // the early return when the push folder can't be created skips it.
            pmainform.UpdateUIFromThread("Completed " + System.DateTime.Now.ToLongTimeString(), pstatus);
            return (bError);

        }
    }
}
