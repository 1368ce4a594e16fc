/*
 * Asks whether uninstalling should also delete the story memory. The caller reads the answer from
 * DialogResult: Keep Memory gives No, Remove Memory gives Yes, and Cancel gives Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace StarWriterInstaller {
  public class RemoveMemoryForm : Form {
    public RemoveMemoryForm() {
      Text = "Remove Star Writer"; Width = 620; Height = 220;
      StartPosition = FormStartPosition.CenterParent; MinimizeBox = false; Program.ApplyWindowIcon(this);
      var label = new Label {
        Text = "Star Writer keeps your story memory in the Star Writer Database folder.\r\n\r\nChoose Keep Memory to remove only the program, Remove Memory to delete the story memory too, or Cancel to stop.",
        Left = 18, Top = 18, Width = 565, Height = 95, Font = new Font("Segoe UI", 10f)
      };
      var keep = new Button { Text = "Keep Memory", Left = 95, Top = 130, Width = 130, Height = 36, DialogResult = DialogResult.No };
      var remove = new Button { Text = "Remove Memory", Left = 240, Top = 130, Width = 130, Height = 36, DialogResult = DialogResult.Yes };
      var cancel = new Button { Text = "Cancel", Left = 385, Top = 130, Width = 130, Height = 36, DialogResult = DialogResult.Cancel };
      // Enter picks the non-destructive Keep Memory choice and Escape cancels, so neither key
      // alone deletes the memory.
      Controls.Add(label); Controls.Add(keep); Controls.Add(remove); Controls.Add(cancel); AcceptButton = keep; CancelButton = cancel;
    }
  }
}
