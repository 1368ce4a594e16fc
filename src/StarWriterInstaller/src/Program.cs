/*
 * Starts the installer in one of two ways. With three arguments beginning with "--lifecycle-test",
 * it runs the automated lifecycle check and returns that exit code. Otherwise the user must accept
 * the license dialog before the main window opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StarWriterInstaller {
  internal static class Program {
    [STAThread]
    static int Main(string[] args) {
      if (args.Length == 3 && args[0] == "--lifecycle-test") return InstallerLifecycleAutomation.Run(args[1], args[2]);
      Application.EnableVisualStyles();
      using (var eula = new EulaForm()) { if (eula.ShowDialog() != DialogResult.OK) return 0; }
      Application.Run(new MainForm());
      return 0;
    }

    public static void ApplyWindowIcon(Form form) {
      // Any failure while extracting the icon is ignored, so the window simply keeps its default
      // icon.
      try { form.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch {}
    }
  }
}
