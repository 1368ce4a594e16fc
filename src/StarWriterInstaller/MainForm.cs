/*
 * Installs, repairs or removes the writing program in a chosen folder from one window, running
 * each action synchronously on the UI thread and reporting through a status label and a 0–1000
 * progress bar. Install and Repair both resolve a target folder, stop matching python processes,
 * check free disk space, extract a payload zip with a per-entry path check, write a marker file
 * and save the path through InstallRecord. Remove resolves the folder the same way, requires that
 * marker, and deletes the folder, the desktop shortcut and, if asked, a story folder named in
 * config.json. SetProgress calls Application.DoEvents so the window keeps painting while work
 * runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Management;
using System.IO.Compression;
using System.Windows.Forms;

namespace StarWriterInstaller
{
    public class MainForm : Form
    {
        /// <summary>
        /// Editable target folder; Install always normalizes it, while Repair and Remove fall back
        /// to it only when the recorded path is blank or missing.
        /// </summary>
        TextBox installPath;
        /// <summary>
        /// Message line written by SetBusy, SetReady and SetProgress.
        /// </summary>
        Label status;
        /// <summary>
        /// Kept as a field so BeginInstall and EndInstall can toggle it apart from the form's own
        /// Enabled state.
        /// </summary>
        Button installButton;
        ProgressBar progressBar;

        /// <summary>
        /// Lays out every control at fixed pixel positions and wires each button to its handler
        /// through an anonymous delegate.
        /// </summary>
        public MainForm()
        {
            Text = "Star Writer Installer";
            Width = 720;
            Height = 390;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            Program.ApplyWindowIcon(this);

            Label title = new Label();
            title.Text = "Install, Repair, or Remove Star Writer";
            title.Font = new Font("Segoe UI", 15, FontStyle.Bold);
            title.AutoSize = true;
            title.Left = 18;
            title.Top = 16;

            Label note = new Label();
            note.Text = "Choose the folder where Star Writer should be installed. If you choose a drive root, a Star Writer folder will be created there.";
            note.Left = 20;
            note.Top = 55;
            note.Width = 650;
            note.Height = 42;

            installPath = new TextBox();
            installPath.Left = 20;
            installPath.Top = 105;
            installPath.Width = 540;
            // Prefilled by DefaultInstallPath, so a previously saved location shows on start.
            installPath.Text = DefaultInstallPath();

            Button browse = new Button();
            browse.Text = "Browse";
            browse.Left = 570;
            browse.Top = 103;
            browse.Width = 110;
            browse.Click += delegate { BrowseInstallPath(); };

            installButton = new Button();
            installButton.Text = "Install";
            installButton.Left = 20;
            installButton.Top = 155;
            installButton.Width = 145;
            installButton.Height = 38;
            installButton.Click += delegate { Install(); };

            Button repair = new Button();
            repair.Text = "Repair";
            repair.Left = 180;
            repair.Top = 155;
            repair.Width = 145;
            repair.Height = 38;
            repair.Click += delegate { Repair(); };

            Button remove = new Button();
            remove.Text = "Remove";
            remove.Left = 340;
            remove.Top = 155;
            remove.Width = 145;
            remove.Height = 38;
            remove.Click += delegate { Remove(); };

            Button close = new Button();
            close.Text = "Close";
            close.Left = 500;
            close.Top = 155;
            close.Width = 145;
            close.Height = 38;
            close.Click += delegate { Close(); };

            status = new Label();
            status.Left = 20;
            status.Top = 215;
            status.Width = 660;
            status.Height = 50;
            status.Text = "Ready.";

            progressBar = new ProgressBar();
            progressBar.Left = 20;
            progressBar.Top = 265;
            progressBar.Width = 660;
            progressBar.Height = 18;
            progressBar.Minimum = 0;
            // SetProgress scales fractions against Maximum, so 1000 gives steps of a tenth of a
            // percent.
            progressBar.Maximum = 1000;
            progressBar.Value = 0;

            Label footer = new Label();
            footer.Left = 20;
            footer.Top = 305;
            footer.Width = 200;
            footer.Height = 22;
            footer.Text = "Version 0.1";
            footer.ForeColor = Color.FromArgb(8, 41, 93);
            footer.Font = new Font("Segoe UI", 9, FontStyle.Bold);

            Controls.Add(title);
            Controls.Add(note);
            Controls.Add(installPath);
            Controls.Add(browse);
            Controls.Add(installButton);
            Controls.Add(repair);
            Controls.Add(remove);
            Controls.Add(close);
            Controls.Add(status);
            Controls.Add(progressBar);
            Controls.Add(footer);
        }

        /// <summary>
        /// Returns the value from InstallRecord.LoadPath when it is not blank, otherwise
        /// LocalApplicationData\StarWriter; the result is not normalized here, since Install does
        /// that before use.
        /// </summary>
        static string DefaultInstallPath()
        {
            string recorded = InstallRecord.LoadPath();
            if (!string.IsNullOrWhiteSpace(recorded))
            {
                return recorded;
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StarWriter");
        }

        void BrowseInstallPath()
        {
            using (FolderBrowserDialog browser = new FolderBrowserDialog())
            {
                browser.Description = "Choose where Star Writer should be installed.";
                browser.SelectedPath = installPath.Text;
                if (browser.ShowDialog(this) == DialogResult.OK)
                {
                    // Normalized at once so picking a drive root shows the sub-folder that will be
                    // used.
                    installPath.Text = NormalizeInstallPath(browser.SelectedPath);
                }
            }
        }

        /// <summary>
        /// Trims, expands %VAR% references, makes the path absolute and, for a root, adds a "Star
        /// Writer" folder. Example: "D:\" gives full path "D:\" and root "D:\"; both trim to "D:",
        /// match, and the result is "D:\Star Writer". Invalid or empty text makes GetFullPath
        /// throw, which the callers' catch blocks report.
        /// </summary>
        string NormalizeInstallPath(string path)
        {
            path = Environment.ExpandEnvironmentVariables(path.Trim());

            string fullPath = Path.GetFullPath(path);
            string root = Path.GetPathRoot(fullPath);
            // Trailing backslashes are trimmed on both sides so a root compares equal whether or
            // not it ends in a separator.
            if (string.Equals(fullPath.TrimEnd('\\'), root.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
            {
                fullPath = Path.Combine(fullPath, "Star Writer");
            }
            return fullPath;
        }

        /// <summary>
        /// Runs the full install. progressStarted records whether BeginInstall has disabled the
        /// Install button, so the catch chooses EndInstall (re-enables it) or SetReady (it was
        /// never disabled).
        /// </summary>
        void Install()
        {
            bool progressStarted = false;
            try
            {
                string target = NormalizeInstallPath(installPath.Text);
                // Written back so the box shows the folder actually used.
                installPath.Text = target;
                // For a folder that already holds the program, ExistingInstallForm replaces the
                // plain confirmation, and any result but OK closes the whole installer instead of
                // just returning.
                if (SameProgramExistsAtTarget(target))
                {
                    using (ExistingInstallForm existing = new ExistingInstallForm(target))
                    {
                        if (existing.ShowDialog(this) != DialogResult.OK)
                        {
                            Close();
                            return;
                        }
                    }
                }
                else if (!Confirm("Install Star Writer to:\r\n\r\n" + target + "\r\n\r\nThis may take a while because the Qwen2.5-7B local AI model is included."))
                {
                    return;
                }
                // The UI is put in its busy state before processes are stopped and files
                // extracted, so no other button can start during the work.
                BeginInstall("Installing Star Writer...");
                progressStarted = true;
                // Running copies are stopped first so their files are not locked while being
                // overwritten.
                StopStarWriter(target);
                InstallPayload(target, false);
                // The location is recorded only after extraction succeeds; an earlier exception
                // leaves the previous record unchanged.
                InstallRecord.Save(target);
                AskShortcut(target);
                ShowThanks(target);
                SetProgress("Install complete.", progressBar.Maximum);
                // SetBusy disabled the form, so it is re-enabled before closing.
                Enabled = true;
                Close();
            }
            catch (Exception ex)
            {
                if (progressStarted)
                {
                    EndInstall("Install failed: " + ex.Message);
                }
                else
                {
                    SetReady("Install failed: " + ex.Message);
                }
                MessageBox.Show(this, ex.Message, "Install failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reinstalls over the recorded folder, or over the normalized text box path when no
        /// recorded folder exists. Removing config.json is what resets the settings, and
        /// InstallPayload is called with repair=true so the non-empty-folder prompt is skipped.
        /// </summary>
        void Repair()
        {
            try
            {
                string target = InstallRecord.LoadPath();
                if (string.IsNullOrWhiteSpace(target) || !Directory.Exists(target))
                {
                    target = NormalizeInstallPath(installPath.Text);
                }
                if (Confirm("Repair Star Writer at:\r\n\r\n" + target + "\r\n\r\nThis will restore program files and reset Star Writer program settings. Story memory files are not removed."))
                {
                    SetBusy("Repairing Star Writer...");
                    StopStarWriter(target);
                    string configFile = Path.Combine(target, "config.json");
                    if (File.Exists(configFile))
                    {
                        File.Delete(configFile);
                    }
                    InstallPayload(target, true);
                    InstallRecord.Save(target);
                    AskShortcut(target);
                    SetReady("Repair complete.");
                    MessageBox.Show(this, "Repair complete.", "Star Writer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                SetReady("Repair failed: " + ex.Message);
                MessageBox.Show(this, ex.Message, "Repair failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Resolves the folder like Repair, then asks through RemoveMemoryForm: Cancel stops, Yes
        /// also deletes story memory, and any other result keeps it.
        /// </summary>
        void Remove()
        {
            string target = InstallRecord.LoadPath();
            if (string.IsNullOrWhiteSpace(target) || !Directory.Exists(target))
            {
                target = NormalizeInstallPath(installPath.Text);
            }
            if (!Directory.Exists(target))
            {
                MessageBox.Show(this, "Star Writer installation path was not found.", "Star Writer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (RemoveMemoryForm memoryForm = new RemoveMemoryForm())
            {
                DialogResult removeResult = memoryForm.ShowDialog(this);
                if (removeResult == DialogResult.Cancel)
                {
                    return;
                }

                try
                {
                    SetBusy("Removing Star Writer...");
                    // Checked before anything is stopped or deleted; DeleteInstallDirectory
                    // repeats the same marker check just before deleting.
                    if (!File.Exists(Path.Combine(target, ".starwriter_install")))
                    {
                        throw new InvalidOperationException("Refusing to remove a folder that does not look like a Star Writer installation.");
                    }
                    StopStarWriter(target);
                    if (removeResult == DialogResult.Yes)
                    {
                        // Runs before the folder is deleted, because the story location is read
                        // from config.json inside that folder.
                        RemoveStoryMemory(target);
                    }
                    RemoveDesktopShortcut();
                    DeleteInstallDirectory(target);
                    // The saved path is cleared only after the folder itself is gone.
                    InstallRecord.Delete();
                    SetReady("Remove complete.");
                    MessageBox.Show(this, "Star Writer was removed.", "Star Writer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    SetReady("Remove failed: " + ex.Message);
                    MessageBox.Show(this, ex.Message, "Remove failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Checks disk space, creates the folder, asks before writing into a non-empty unrecognized
        /// folder, extracts the payload and writes the marker last. Because the marker comes last,
        /// a failed extraction leaves no new marker for SameProgramExistsAtTarget or Remove to
        /// find.
        /// </summary>
        void InstallPayload(string target, bool repair)
        {
            EnsureDiskSpace(target);
            Directory.CreateDirectory(target);
            string marker = Path.Combine(target, ".starwriter_install");
            // A non-empty folder that is neither a repair nor a recognized install needs
            // confirmation; Cancel throws OperationCanceledException, which Install's catch shows
            // as a failure message.
            if (Directory.Exists(target) && Directory.GetFileSystemEntries(target).Length > 0 && !repair && !SameProgramExistsAtTarget(target) && !Confirm("The selected folder is not empty. Install Star Writer into this folder anyway?"))
            {
                throw new OperationCanceledException("Install canceled.");
            }

            // The callback forwards the extractor's progress to the same bar, so it fills once for
            // payload preparation and again during ExtractZip.
            string payloadZip = PayloadExtractor.ExtractPayloadZip(delegate (string message, long done, long total)
            {
                SetProgress(message, done, total);
            });
            try
            {
                ExtractZip(payloadZip, target);
            }
            finally
            {
                // Only a temporary zip is deleted, and delete errors are swallowed so they cannot
                // hide an extraction exception or turn success into failure.
                if (PayloadExtractor.IsTemporaryPayload(payloadZip))
                {
                    try
                    {
                        File.Delete(payloadZip);
                    }
                    catch
                    {
                    }
                }
            }
            // Holds the phrase SameProgramExistsAtTarget searches for, plus a timestamp in the
            // sortable "u" format.
            File.WriteAllText(marker, "Star Writer installation\r\n" + DateTime.Now.ToString("u"), System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Checks the program space on the target drive and the story space on the
        /// LocalApplicationData drive. When both are the same drive, the two byte counts are added
        /// and checked there once.
        /// </summary>
        static void EnsureDiskSpace(string target)
        {
            string targetRoot = Path.GetPathRoot(Path.GetFullPath(target));
            string localRoot = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            const long requiredProgramSpace = 10363444014L;
            const long requiredStorySpace = 8737474858L;

            if (String.Equals(targetRoot, localRoot, StringComparison.OrdinalIgnoreCase))
            {
                RequireFreeSpace(targetRoot, requiredProgramSpace + requiredStorySpace);
            }
            else
            {
                RequireFreeSpace(targetRoot, requiredProgramSpace);
                RequireFreeSpace(localRoot, requiredStorySpace);
            }
        }

        /// <summary>
        /// Throws an IOException that gives the required and available space in GB to one decimal;
        /// for example, 5368709120 bytes shows as 5.0 GB.
        /// </summary>
        static void RequireFreeSpace(string root, long required)
        {
            DriveInfo drive = new DriveInfo(root);
            if (drive.AvailableFreeSpace < required)
            {
                throw new IOException(
                    String.Format(
                        "Star Writer needs at least {0:0.0} GB free on drive {1} during installation. Available space: {2:0.0} GB.",
                        required / 1024.0 / 1024.0 / 1024.0,
                        root,
                        drive.AvailableFreeSpace / 1024.0 / 1024.0 / 1024.0));
            }
        }

        /// <summary>
        /// Makes two passes: the first sums the uncompressed length of each file entry to get the
        /// total, and the second copies each entry through a 1 MiB buffer, updating progress after
        /// every chunk.
        /// </summary>
        void ExtractZip(string zipPath, string target)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipPath))
            {
                long totalBytes = 0;
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Directory entries have an empty Name, so only files count toward the total.
                    if (!String.IsNullOrEmpty(entry.Name))
                    {
                        totalBytes += Math.Max(0L, entry.Length);
                    }
                }

                long extractedBytes = 0;
                byte[] buffer = new byte[1048576];
                string fullTarget = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                // The trailing separator keeps "C:\App" from accepting "C:\AppX\file"; an entry
                // such as "..\x" resolves outside the prefix and throws before that entry is
                // written.
                string prefix = fullTarget + Path.DirectorySeparatorChar;
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string destination = Path.GetFullPath(Path.Combine(target, entry.FullName));
                    if (!destination.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("Unsafe file in installer payload: " + entry.FullName);
                    }
                    if (String.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(destination);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    // FileMode.Create overwrites existing files, so a repair replaces them in
                    // place; files the zip does not contain are left alone.
                    using (Stream input = entry.Open(), output = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            extractedBytes += read;
                            SetProgress("Installing files...", extractedBytes, totalBytes);
                        }
                    }
                    // The stored timestamp is applied as a best effort; failures are ignored.
                    try { File.SetLastWriteTime(destination, entry.LastWriteTime.DateTime); } catch { }
                }
            }
        }

        /// <summary>
        /// Returns true when the marker contains the install phrase or cannot be read, else true
        /// when app.py assigns APP_NAME = "Star Writer" (any case, any spacing around "="). Any
        /// other case, including an unreadable app.py, returns false.
        /// </summary>
        bool SameProgramExistsAtTarget(string target)
        {
            string marker = Path.Combine(target, ".starwriter_install");
            if (File.Exists(marker))
            {
                try
                {
                    if (File.ReadAllText(marker).IndexOf("Star Writer installation", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
                catch
                {
                    return true;
                }
            }

            string appFile = Path.Combine(target, "app.py");
            if (File.Exists(appFile))
            {
                try
                {
                    string text = File.ReadAllText(appFile);
                    string expected = "APP_NAME\\s*=\\s*\"" + System.Text.RegularExpressions.Regex.Escape("Star Writer") + "\"";
                    return System.Text.RegularExpressions.Regex.IsMatch(text, expected, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                catch
                {
                }
            }
            return false;
        }

        void AskShortcut(string target)
        {
            if (MessageBox.Show(this, "Would you like to install a desktop shortcut on your desktop?", "Star Writer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                CreateDesktopShortcut(target);
            }
        }

        /// <summary>
        /// Starts the program whatever button was pressed; a Yes result also opens a web page
        /// through the shell.
        /// </summary>
        void ShowThanks(string target)
        {
            using (ThanksForm thanks = new ThanksForm())
            {
                DialogResult result = thanks.ShowDialog(this);
                LaunchStarWriter(target);
                if (result == DialogResult.Yes)
                {
                    Process.Start(new ProcessStartInfo("https://payments.example/donate") { UseShellExecute = true });
                }
            }
        }

        /// <summary>
        /// Prefers the .vbs launcher under the system wscript.exe, falls back to the .ps1 script
        /// under PowerShell with no profile and the Bypass execution policy, and does nothing when
        /// neither file exists.
        /// </summary>
        void LaunchStarWriter(string target)
        {
            string launcher = Path.Combine(target, "Start-StarWriter.vbs");
            string script = Path.Combine(target, "Start-StarWriter.ps1");
            if (File.Exists(launcher))
            {
                Process.Start(new ProcessStartInfo(Path.Combine(Environment.SystemDirectory, "wscript.exe"), "\"" + launcher + "\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
            }
            else if (File.Exists(script))
            {
                Process.Start(new ProcessStartInfo("powershell.exe", "-NoProfile -ExecutionPolicy Bypass -WindowStyle Hidden -File \"" + script + "\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
            }
        }

        /// <summary>
        /// Builds the desktop link through the WScript.Shell COM object with late binding. It picks
        /// the launcher in the same order as LaunchStarWriter and sets the working folder to the
        /// install folder.
        /// </summary>
        void CreateDesktopShortcut(string target)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string shortcut = Path.Combine(desktop, "Star Writer.lnk");
            string startup = Path.Combine(target, "Start-StarWriter.vbs");
            string fallbackStartup = Path.Combine(target, "Start-StarWriter.ps1");
            Type shellType = Type.GetTypeFromProgID("WScript.Shell");
            dynamic shell = Activator.CreateInstance(shellType);
            dynamic link = shell.CreateShortcut(shortcut);
            if (File.Exists(startup))
            {
                link.TargetPath = Path.Combine(Environment.SystemDirectory, "wscript.exe");
                link.Arguments = "\"" + startup + "\"";
            }
            else
            {
                link.TargetPath = "powershell.exe";
                link.Arguments = "-NoProfile -ExecutionPolicy Bypass -WindowStyle Hidden -File \"" + fallbackStartup + "\"";
            }
            link.WorkingDirectory = target;
            // 1 is the shell's normal-window style.
            link.WindowStyle = 1;
            string icon = Path.Combine(target, "StarWriter.ico");
            if (File.Exists(icon))
            {
                // ",0" selects the first icon in the file.
                link.IconLocation = icon + ",0";
            }
            link.Save();
        }

        /// <summary>
        /// Deletes only the fixed-name link on the current user's desktop.
        /// </summary>
        void RemoveDesktopShortcut()
        {
            string shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Star Writer.lnk");
            if (File.Exists(shortcut))
            {
                File.Delete(shortcut);
            }
        }

        /// <summary>
        /// Scans every process whose name contains "python" and kills it when its command line
        /// (from ProcessQuery.GetCommandLine) contains the target path or "StarWriter", waiting up
        /// to 3 seconds for each. Per-process errors, such as denied access or a process that
        /// already exited, are ignored.
        /// </summary>
        void StopStarWriter(string target)
        {
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (process.ProcessName.ToLowerInvariant().Contains("python"))
                    {
                        string cmd = ProcessQuery.GetCommandLine(process.Id);
                        if (cmd.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0 || cmd.IndexOf("StarWriter", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            process.Kill();
                            process.WaitForExit(3000);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Finds memory_root in config.json with a regex that allows escaped characters, unescapes
        /// it and deletes the "Star Writer Database" folder under it. Example: "D:\\Stories"
        /// becomes D:\Stories, so D:\Stories\Star Writer Database is removed. A missing file, key
        /// or folder means nothing is deleted.
        /// </summary>
        void RemoveStoryMemory(string target)
        {
            string file = Path.Combine(target, "config.json");
            if (!File.Exists(file))
            {
                return;
            }
            string text = File.ReadAllText(file);
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, "\"memory_root\"\\s*:\\s*\"(?<path>(?:\\\\.|[^\"])*)\"");
            if (match.Success)
            {
                string root = System.Text.RegularExpressions.Regex.Unescape(match.Groups["path"].Value);
                string storyFolder = Path.Combine(root, "Star Writer Database");
                if (Directory.Exists(storyFolder))
                {
                    Directory.Delete(storyFolder, true);
                }
            }
        }

        /// <summary>
        /// Recursively deletes the folder only when the marker file is present.
        /// </summary>
        void DeleteInstallDirectory(string target)
        {
            string full = Path.GetFullPath(target);
            if (!File.Exists(Path.Combine(full, ".starwriter_install")))
            {
                throw new InvalidOperationException("Refusing to remove a folder that does not look like a Star Writer installation.");
            }
            Directory.Delete(full, true);
        }

        /// <summary>
        /// Returns true only for OK.
        /// </summary>
        bool Confirm(string message)
        {
            return MessageBox.Show(this, message, "Star Writer", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        /// <summary>
        /// Disables the whole form so no button can start a second action, and repaints at once
        /// because no message loop runs during the work.
        /// </summary>
        void SetBusy(string message)
        {
            status.Text = message;
            Cursor = Cursors.WaitCursor;
            Enabled = false;
            Refresh();
        }

        void SetReady(string message)
        {
            status.Text = message;
            Cursor = Cursors.Default;
            Enabled = true;
            Refresh();
        }

        /// <summary>
        /// Resets the bar so each install starts from zero.
        /// </summary>
        void BeginInstall(string message)
        {
            installButton.Enabled = false;
            progressBar.Value = 0;
            SetBusy(message);
        }

        void EndInstall(string message)
        {
            installButton.Enabled = true;
            SetReady(message);
        }

        /// <summary>
        /// Maps done/total onto the bar's range, clamped to 0..1. Example: done 250, total 1000
        /// gives 0.25 × 1000 = 250. A total of zero or less leaves the bar at 0.
        /// </summary>
        void SetProgress(string message, long done, long total)
        {
            int percent = 0;
            if (total > 0)
            {
                double fraction = (double)done / total;
                if (fraction < 0) fraction = 0;
                if (fraction > 1) fraction = 1;
                percent = (int)Math.Round(fraction * progressBar.Maximum);
            }
            SetProgress(message, percent);
        }

        /// <summary>
        /// Clamps the value so an out-of-range number cannot make ProgressBar throw. DoEvents then
        /// handles pending window messages, which keeps the window responsive during long copies.
        /// </summary>
        void SetProgress(string message, int value)
        {
            status.Text = message;
            if (value < progressBar.Minimum) value = progressBar.Minimum;
            if (value > progressBar.Maximum) value = progressBar.Maximum;
            progressBar.Value = value;
            status.Refresh();
            progressBar.Refresh();
            Application.DoEvents();
        }
    }
}
