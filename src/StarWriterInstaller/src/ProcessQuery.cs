/*
 * Looks up one process's command line through a WMI Win32_Process query. It returns the first
 * match, or an empty string when nothing matches or the value is null.
 */
using System.Management;

namespace StarWriterInstaller {
  internal static class ProcessQuery {
    public static string GetCommandLine(int processId) {
      using (var searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + processId))
      using (var results = searcher.Get()) {
        foreach (ManagementBaseObject process in results) return process["CommandLine"] as string ?? "";
      }
      return "";
    }
  }
}
