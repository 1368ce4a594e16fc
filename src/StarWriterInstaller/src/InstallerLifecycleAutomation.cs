/*
 * Runs a scripted install, repair and removal against a disposable folder and writes a PASS or
 * FAIL report. Run validates the target name first. It extracts the payload zip into the folder,
 * writes a marker file, checks the required files and hashes app.py. It then corrupts app.py and
 * extracts again to prove repair, and finally deletes the folder. Each delete requires the marker
 * file, so only folders this run created can be removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace StarWriterInstaller {
  internal static class InstallerLifecycleAutomation {
    /// <summary>
    /// Returns 0 on pass and 1 on any failure. The report lists lines in order, and on failure it
    /// ends with the exception type, the message and RESULT: FAIL.
    /// </summary>
    public static int Run(string target, string resultPath) {
      var lines = new List<string>();
      string zip = "";
      try {
        target = ValidateTestTarget(target);
        resultPath = Path.GetFullPath(resultPath);
        lines.Add("Star Writer installer lifecycle test " + DateTime.UtcNow.ToString("u"));
        lines.Add("Installer version: 0.1");
        lines.Add("Target: " + target);
        // A leftover folder from an earlier run is removed only when it still holds the marker
        // file. Otherwise RefuseUnknownDirectory throws and the run fails.
        if (Directory.Exists(target)) { RefuseUnknownDirectory(target); Directory.Delete(target, true); }
        zip = PayloadExtractor.ExtractPayloadZip(null);
        ExtractPayload(zip, target);
        // The marker written here is what lets the later removal pass RefuseUnknownDirectory.
        File.WriteAllText(Path.Combine(target, ".starwriter_install"), "Star Writer installation test", System.Text.Encoding.UTF8);
        RequireInstalledFiles(target);
        string firstHash = HashFile(Path.Combine(target, "app.py"));
        lines.Add("PASS - Install extracted and required files exist.");
        File.WriteAllText(Path.Combine(target, "app.py"), "damaged by lifecycle test", System.Text.Encoding.UTF8);
        // Extraction overwrites with FileMode.Create, so extracting again replaces the damaged
        // app.py with the archived bytes.
        ExtractPayload(zip, target);
        string repairedHash = HashFile(Path.Combine(target, "app.py"));
        if (!String.Equals(firstHash, repairedHash, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Repair did not restore app.py to its original hash.");
        lines.Add("PASS - Repair restored the deliberately damaged program file.");
        RefuseUnknownDirectory(target); Directory.Delete(target, true);
        if (Directory.Exists(target)) throw new IOException("Remove left the test installation directory behind.");
        lines.Add("PASS - Remove deleted the disposable installation.");
        lines.Add("RESULT: PASS"); WriteResults(resultPath, lines); return 0;
      } catch (Exception ex) {
        lines.Add("FAIL - " + ex.GetType().Name + ": " + ex.Message); lines.Add("RESULT: FAIL");
        // Report-writing errors are swallowed, so a failed run still returns 1.
        try { WriteResults(resultPath, lines); } catch {}
        return 1;
      } finally { if (!String.IsNullOrWhiteSpace(zip) && PayloadExtractor.IsTemporaryPayload(zip)) { try { File.Delete(zip); } catch {} } }
    }

    /// <summary>
    /// Example: "C:\Temp\StarWriter-Installer-Test-1\" is trimmed to leaf
    /// "StarWriter-Installer-Test-1" and accepted. "C:\" compares as "C:" against its root "C:" and
    /// is refused.
    /// </summary>
    private static string ValidateTestTarget(string target) {
      string full = Path.GetFullPath(Environment.ExpandEnvironmentVariables(target));
      string leaf = Path.GetFileName(full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
      if (!leaf.StartsWith("StarWriter-Installer-Test-", StringComparison.OrdinalIgnoreCase)) throw new InvalidOperationException("Lifecycle test target must be a disposable folder named StarWriter-Installer-Test-*.");
      if (String.Equals(full.TrimEnd('\\'), Path.GetPathRoot(full)?.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)) throw new InvalidOperationException("Lifecycle test refuses to use a drive root.");
      return full;
    }
    private static void RefuseUnknownDirectory(string target) {
      if (!Directory.Exists(target)) return;
      if (!File.Exists(Path.Combine(target, ".starwriter_install"))) throw new InvalidOperationException("Lifecycle test refuses to remove a directory without the Star Writer test marker.");
    }
    private static void ExtractPayload(string zipPath, string target) {
      Directory.CreateDirectory(target);
      // The trailing separator keeps a sibling such as "...Test-1x\file" from passing the prefix
      // check for "...Test-1\".
      string root = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      using (var zip = ZipFile.OpenRead(zipPath)) {
        foreach (var entry in zip.Entries) {
          string destination = Path.GetFullPath(Path.Combine(target, entry.FullName));
          // Entries whose resolved path leaves the target folder, for example through "..", stop
          // the whole extraction.
          if (!destination.StartsWith(root, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Unsafe file in installer payload: " + entry.FullName);
          // An empty Name means the entry path ends in a separator, so it stands for a directory.
          if (String.IsNullOrEmpty(entry.Name)) { Directory.CreateDirectory(destination); continue; }
          Directory.CreateDirectory(Path.GetDirectoryName(destination));
          using (var source = entry.Open()) using (var output = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None)) source.CopyTo(output);
        }
      }
    }
    private static void RequireInstalledFiles(string target) {
      foreach (var file in new[] { "app.py", "Start-StarWriter.ps1", "Start-StarWriter.vbs", Path.Combine("templates","index.html"), Path.Combine("starwriter_core","local_auth.py"), "update_public_key.pem" }) {
        if (!File.Exists(Path.Combine(target,file))) throw new FileNotFoundException("Installed payload is missing " + file);
      }
    }
    private static string HashFile(string path) {
      // Gives 64 uppercase hex characters. The later comparison ignores case.
      using (var stream = File.OpenRead(path)) using (var sha = SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
    }
    private static void WriteResults(string path, List<string> lines) {
      // A bare file name has no directory part, so nothing is created for it.
      string dir = Path.GetDirectoryName(path); if (!String.IsNullOrWhiteSpace(dir)) Directory.CreateDirectory(dir);
      File.WriteAllLines(path, lines, System.Text.Encoding.UTF8);
    }
  }
}
