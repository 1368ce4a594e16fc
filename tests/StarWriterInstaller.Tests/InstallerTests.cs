/*
 * Tests the installer's private MainForm methods and its command-line entry point through
 * reflection. Each test works inside its own scratch folder under the temp directory and uses a
 * fresh form, and Dispose removes both. The tests cover install and repair results, the path,
 * zip-entry and free-space guards, license formatting, and which folders removal may delete.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using StarWriterInstaller;
using Xunit;

public class InstallerTests : IDisposable {
  const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
  /// <summary>
  /// The files and folders a complete install must contain, relative to the install target; the
  /// paths are built with Path.Combine.
  /// </summary>
  static readonly string[] RequiredFiles = { "app.py", "Start-StarWriter.ps1", "Start-StarWriter.vbs", Path.Combine("templates", "index.html"), Path.Combine("starwriter_core", "local_auth.py"), "update_public_key.pem" };
  readonly string work = Path.Combine(Path.GetTempPath(), "StarWriterInstallerTests-" + Guid.NewGuid().ToString("N"));
  readonly MainForm form = new MainForm();

  public InstallerTests() { Directory.CreateDirectory(work); }
  public void Dispose() { form.Dispose(); if (Directory.Exists(work)) Directory.Delete(work, true); }

  object Call(string method, params object[] args) {
    // Invoke wraps thrown exceptions in TargetInvocationException. Rethrowing the inner exception,
    // with its stack trace kept, lets Assert.Throws see the real exception type. The plain throw
    // after it only satisfies the compiler.
    try { return typeof(MainForm).GetMethod(method, Private).Invoke(form, args); }
    catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
  }

  static int RunProgram(params string[] args) {
    // Calls Main through the assembly's entry point, so exit codes match a real launch of the
    // program.
    return (int)typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
  }

  [Fact]
  public void LifecycleTestInstallsRepairsAndRemovesADisposableFolder() {
    string target = Path.Combine(work, "StarWriter-Installer-Test-" + Guid.NewGuid().ToString("N"));
    string results = Path.Combine(work, "results.txt");
    Assert.Equal(0, RunProgram("--lifecycle-test", target, results));
    Assert.EndsWith("RESULT: PASS", File.ReadAllText(results).TrimEnd());
    Assert.False(Directory.Exists(target));
  }

  [Fact]
  public void LifecycleTestRefusesAFolderNotNamedForIt() {
    string results = Path.Combine(work, "results.txt");
    // A target folder whose name lacks the test prefix must be refused, with exit code 1 and a
    // FAIL line in the results file.
    Assert.Equal(1, RunProgram("--lifecycle-test", Path.Combine(work, "Documents"), results));
    Assert.EndsWith("RESULT: FAIL", File.ReadAllText(results).TrimEnd());
  }

  [Fact]
  public void LicenseTextDropsTrailingBlanksAndFoldsBlankLines() {
    MethodInfo format = typeof(MainForm).Assembly.GetType("StarWriterInstaller.LicenseText").GetMethod("FormatForDisplay", Private);
    // Traced through: "Title  " loses its trailing spaces, the four line breaks fold into one
    // blank line, the tab after "Body" is dropped, and the lone \n becomes Environment.NewLine.
    string shown = (string)format.Invoke(null, new object[] { "Title  \r\n\r\n\r\n\r\nBody\t\nEnd" });
    Assert.Equal("Title" + Environment.NewLine + Environment.NewLine + "Body" + Environment.NewLine + "End", shown);
  }

  [Fact]
  public void InstallPutsTheProgramAndMarkerInAnEmptyFolder() {
    string target = Path.Combine(work, "Star Writer");
    Call("InstallPayload", target, false);
    foreach (string file in RequiredFiles) Assert.True(File.Exists(Path.Combine(target, file)), file);
    Assert.True(File.Exists(Path.Combine(target, ".starwriter_install")));
    Assert.True((bool)Call("SameProgramExistsAtTarget", target));
  }

  [Fact]
  public void RepairRestoresADamagedProgramFile() {
    string target = Path.Combine(work, "Star Writer");
    Call("InstallPayload", target, false);
    string app = Path.Combine(target, "app.py");
    string original = File.ReadAllText(app);
    File.WriteAllText(app, "damaged");
    Call("InstallPayload", target, true);
    Assert.Equal(original, File.ReadAllText(app));

    form.Show();
    Button close = form.Controls.OfType<Button>().First(button => button.Text == "Close");
    Call("SetBusy", "Repairing Star Writer...");
    // The queued click only runs once the message loop is pumped while the repair is underway. The
    // test then checks that pressing Close during busy work does not dispose the form.
    form.BeginInvoke(new Action(close.PerformClick));
    Call("InstallPayload", target, true);
    Assert.False(form.IsDisposed);
  }

  [Fact]
  public void InstallRulesGuardTheTargetAndTheDrive() {
    string root = Path.GetPathRoot(work);
    // A bare drive root is turned into a "Star Writer" folder on that root.
    Assert.Equal(Path.Combine(root, "Star Writer"), Call("NormalizeInstallPath", root));

    string zip = Path.Combine(work, "unsafe.zip");
    using (var archive = new ZipArchive(File.Create(zip), ZipArchiveMode.Create))
    using (var writer = new StreamWriter(archive.CreateEntry("../escape.txt").Open())) writer.Write("outside");
    Assert.Throws<InvalidDataException>(() => Call("ExtractZip", zip, Path.Combine(work, "target")));
    Assert.False(File.Exists(Path.Combine(work, "escape.txt")));

    // No drive has long.MaxValue bytes free, so the check must fail, and its message must name the
    // drive.
    var ex = Assert.Throws<IOException>(() => Call("RequireFreeSpace", root, long.MaxValue));
    Assert.Contains("drive " + root, ex.Message);
  }

  [Fact]
  public void RemoveDeletesStoryMemoryAndOnlyAMarkedInstall() {
    string target = Path.Combine(work, "Star Writer");
    string memory = Path.Combine(work, "memory");
    Directory.CreateDirectory(Path.Combine(memory, "Star Writer Database"));
    Directory.CreateDirectory(target);
    File.WriteAllText(Path.Combine(target, ".starwriter_install"), "Star Writer installation");
    File.WriteAllText(Path.Combine(target, "config.json"), "{\"memory_root\": \"" + memory.Replace("\\", "\\\\") + "\"}");
    Call("RemoveStoryMemory", target);
    Assert.False(Directory.Exists(Path.Combine(memory, "Star Writer Database")));
    Call("DeleteInstallDirectory", target);
    Assert.False(Directory.Exists(target));

    // The memory folder has no .starwriter_install marker, so deleting it as an install must throw
    // and leave it in place.
    Assert.Throws<InvalidOperationException>(() => Call("DeleteInstallDirectory", memory));
    Assert.True(Directory.Exists(memory));

    string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    Environment.SetEnvironmentVariable("XDG_DATA_HOME", work); // under Mono: no install record here, so Remove takes the typed folder
    File.WriteAllText(Path.Combine(memory, "config.json"), "{\"memory_root\": \"" + memory.Replace("\\", "\\\\") + "\"}");
    Directory.CreateDirectory(Path.Combine(memory, "Star Writer Database"));
    ((TextBox)typeof(MainForm).GetField("installPath", Private).GetValue(form)).Text = memory;
    using (var answer = new Timer { Interval = 50, Enabled = true }) {
      // Every 50 ms, this answers any open modal dialog: Yes for the memory prompt, OK for
      // everything else. Without it, Remove would block waiting for the user.
      answer.Tick += delegate { foreach (Form open in Application.OpenForms.OfType<Form>().ToArray()) if (open.Modal) open.DialogResult = open is RemoveMemoryForm ? DialogResult.Yes : DialogResult.OK; };
      // The environment variable is restored even if Remove throws, so later tests see the
      // original value.
      try { Call("Remove"); } finally { Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome); }
    }
    // Even with Remove Memory answered, the database in a typed folder without the install marker
    // is expected to survive.
    Assert.True(Directory.Exists(Path.Combine(memory, "Star Writer Database")));
  }
}
