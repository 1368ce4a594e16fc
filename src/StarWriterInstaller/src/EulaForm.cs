/*
 * Builds the license window, with the formatted agreement text in a read-only, scrolling,
 * word-wrapped box that fills the form. Agree closes a modal showing with DialogResult.OK and
 * Disagree with DialogResult.Cancel, so the caller reads the choice from the ShowDialog result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace StarWriterInstaller {
  public class EulaForm : Form {
    public EulaForm() {
      Text = "Star Writer User License Agreement";
      Width = 760; Height = 620; StartPosition = FormStartPosition.CenterScreen; MinimizeBox = false; Program.ApplyWindowIcon(this);
      var box = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, ReadOnly = true, WordWrap = true, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 10f), Text = LicenseText.DisplayValue };
      var accept = new Button { Text = "Agree", Width = 120, Height = 34, DialogResult = DialogResult.OK };
      var reject = new Button { Text = "Disagree", Width = 120, Height = 34, DialogResult = DialogResult.Cancel };
      // Right-to-left flow puts the first control added, Agree, at the far right, with Disagree to
      // its left.
      var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 52, Padding = new Padding(10), Controls = { accept, reject } };
      // Enter triggers Agree and Escape triggers Disagree.
      Controls.Add(box); Controls.Add(bar); AcceptButton = accept; CancelButton = reject;
    }
  }
}
