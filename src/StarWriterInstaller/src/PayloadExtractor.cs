/*
 * Copies the installer's embedded zip resource into a new, uniquely named file in the temp folder,
 * reading 1 MiB at a time and reporting bytes copied against the resource length through an
 * optional callback. It returns the new file's path. IsTemporaryPayload recognizes paths that
 * start with the same temp-folder prefix, so callers can tell these extracted copies apart from
 * other zip files.
 */
using System;
using System.IO;

namespace StarWriterInstaller {
  internal static class PayloadExtractor {
    private const string ResourceName = "StarWriterPayload.zip";
    private const string TempPrefix = "StarWriterPayload-";

    public static string ExtractPayloadZip(Action<string, long, long> progress) {
      using (Stream input = typeof(PayloadExtractor).Assembly.GetManifestResourceStream(ResourceName)) {
        if (input == null) throw new FileNotFoundException("This installer does not carry the Star Writer program files.");
        // The GUID makes each name unique, and CreateNew throws rather than overwrite if a file
        // with that name already exists.
        string path = Path.Combine(Path.GetTempPath(), TempPrefix + Guid.NewGuid().ToString("N") + ".zip");
        using (var output = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None)) {
          byte[] buffer = new byte[1048576];
          long done = 0;
          int read;
          while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
            output.Write(buffer, 0, read); done += read;
            if (progress != null) progress("Preparing installer files...", done, input.Length);
          }
        }
        return path;
      }
    }

    public static bool IsTemporaryPayload(string path) {
      // The path is resolved to its full form before the comparison. The comparison ignores case.
      // Null or whitespace input returns false rather than throwing.
      return !String.IsNullOrWhiteSpace(path) && Path.GetFullPath(path).StartsWith(Path.Combine(Path.GetTempPath(), TempPrefix), StringComparison.OrdinalIgnoreCase);
    }
  }
}
