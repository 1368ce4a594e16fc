/*
 * Asks whether to install over an existing installation, and shows the target path it is given
 * inside the message text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace StarWriterInstaller {
  public class ExistingInstallForm : Form {
    public ExistingInstallForm(string target) {
      Text = "Existing Star Writer Installation"; Width = 620; Height = 220;
      StartPosition = FormStartPosition.CenterParent; MinimizeBox = false; Program.ApplyWindowIcon(this);
      var label = new Label {
        Text = "A Star Writer installation already exists in this folder:\r\n\r\n" + target + "\r\n\r\nChoose Override to install over the old files, or Cancel to stop the installer.",
        Left = 18, Top = 18, Width = 565, Height = 95, Font = new Font("Segoe UI", 10f)
      };
      // When the form is shown modally, Override ends it with DialogResult.OK and Cancel with
      // DialogResult.Cancel. Enter and Escape pick the same results through AcceptButton and
      // CancelButton.
      var over = new Button { Text = "Override", Left = 170, Top = 130, Width = 120, Height = 36, DialogResult = DialogResult.OK };
      var cancel = new Button { Text = "Cancel", Left = 320, Top = 130, Width = 120, Height = 36, DialogResult = DialogResult.Cancel };
      Controls.Add(label); Controls.Add(over); Controls.Add(cancel); AcceptButton = over; CancelButton = cancel;
    }
  }
}
