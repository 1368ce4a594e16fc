/*
 * Keeps a single install path as UTF-8 text in install.txt, inside a StarWriterInstaller folder
 * under the user's local application data.
 */
using System;
using System.IO;

namespace StarWriterInstaller {
  internal static class InstallRecord {
    /// <summary>
    /// Creates the folder on every call, including calls from LoadPath and Delete.
    /// </summary>
    private static string RecordPath() {
      string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StarWriterInstaller");
      Directory.CreateDirectory(dir);
      return Path.Combine(dir, "install.txt");
    }
    public static string LoadPath() {
      try {
        string path = RecordPath();
        // Trimming drops a trailing newline. A missing record and any read failure both give an
        // empty string.
        return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
      } catch { return ""; }
    }
    /// <summary>
    /// Unlike LoadPath, this lets write failures reach the caller.
    /// </summary>
    public static void Save(string installPath) { File.WriteAllText(RecordPath(), installPath, System.Text.Encoding.UTF8); }
    public static void Delete() { string path = RecordPath(); if (File.Exists(path)) File.Delete(path); }
  }
}
