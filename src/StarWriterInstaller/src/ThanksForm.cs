/*
 * Thanks the user after installation and offers a donation. Donate closes the dialog with Yes and
 * No Thanks closes it with No. Enter chooses Donate and Escape chooses No Thanks.
 */
using System.Drawing;
using System.Windows.Forms;

namespace StarWriterInstaller {
  public class ThanksForm : Form {
    public ThanksForm() {
      Text = "Thank You"; Width = 620; Height = 220;
      StartPosition = FormStartPosition.CenterParent; MinimizeBox = false; Program.ApplyWindowIcon(this);
      var label = new Label {
        Text = "Thank you for installing Star Writer!\r\n\r\nStar Writer is free to use. If you enjoy it, a donation helps keep it growing.",
        Left = 18, Top = 18, Width = 565, Height = 95, Font = new Font("Segoe UI", 10f)
      };
      var donate = new Button { Text = "Donate", Left = 170, Top = 130, Width = 120, Height = 36, DialogResult = DialogResult.Yes };
      var noThanks = new Button { Text = "No Thanks", Left = 320, Top = 130, Width = 120, Height = 36, DialogResult = DialogResult.No };
      Controls.Add(label); Controls.Add(donate); Controls.Add(noThanks); AcceptButton = donate; CancelButton = noThanks;
    }
  }
}
