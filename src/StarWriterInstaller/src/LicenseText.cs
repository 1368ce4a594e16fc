/*
 * Holds the license agreement as one verbatim string and produces a display version with uniform
 * line breaks. DisplayValue reformats Value on every access. The formatting normalises every line
 * ending to "\n", removes spaces and tabs left before line breaks, and collapses runs of blank
 * lines into a single blank line. It then converts "\n" back to the platform newline, which is
 * what a multiline WinForms TextBox needs in order to break lines.
 */
using System;
using System.Text.RegularExpressions;

namespace StarWriterInstaller {
  internal static class LicenseText {
    public static string DisplayValue {
      get { return FormatForDisplay(Value); }
    }

    /// <summary>
    /// Null, empty or whitespace-only input returns an empty string.
    /// </summary>
    private static string FormatForDisplay(string text) {
      if (String.IsNullOrWhiteSpace(text)) return "";

      // A verbatim string takes its line endings from how the source file is saved, so "\r\n" and
      // lone "\r" are both reduced to "\n" first. Trim only affects the two ends of the text.
      text = text.Replace("\r\n", "\n").Replace("\r", "\n").Trim();
      // Example: "A \t\n\n\nB" becomes "A\n\n\nB" here, then "A\n\nB" on the next line, then
      // "A\r\n\r\nB" on Windows after the final newline conversion.
      text = Regex.Replace(text, @"[ \t]+\n", "\n");
      text = Regex.Replace(text, @"\n{2,}", "\n\n");

      text = text.Replace("\n", Environment.NewLine);
      return text;
    }

    /// <summary>
    /// Inside this verbatim literal each doubled quote stands for one quote character. The text is
    /// shown through DisplayValue rather than used directly.
    /// </summary>
    public static readonly string Value = @"USER LICENSE AGREEMENT

This User License Agreement governs the use of the Star Writer software program developed by Jordan Ellery.

By installing, copying, modifying, sharing, or using this software, you agree to the terms of this agreement.

Free-Use Software

Star Writer is provided as free-use software. It is powered in part by Qwen2.5-7B Q4_K_M, an open-source/open-weight artificial intelligence model released under the Apache License, Version 2.0.

Star Writer is intended to be freely available for personal, educational, creative, research, and other lawful uses.

Permission to Use, Modify, and Share

You may use, copy, modify, adapt, improve, and share Star Writer with others, provided that the Star Writer software itself remains free to use.

You may not sell Star Writer as a standalone software product, charge others for access to Star Writer itself, or distribute Star Writer as a paid product.

This restriction applies only to Star Writer as developed and distributed by Jordan Ellery. It does not limit or change any rights granted under the separate licenses of Qwen2.5-7B Q4_K_M or any other third-party components included with or used by the software.

Third-Party Components and Licenses

Star Writer may include or rely on third-party models, libraries, tools, or software components, including Qwen2.5-7B Q4_K_M.

Qwen2.5-7B Q4_K_M is licensed separately under the Apache License, Version 2.0. Any use, copying, modification, redistribution, or commercial use of Qwen2.5-7B Q4_K_M is governed by its own license terms, not by this agreement.

Nothing in this agreement is intended to restrict, override, or conflict with the rights granted under the Apache License, Version 2.0, or any other applicable third-party license.

Users and distributors are responsible for complying with all applicable third-party license requirements, including preserving copyright notices, license notices, attribution notices, and any required NOTICE files where applicable.

No Commercial Resale of Star Writer

Star Writer may not be sold, rented, leased, licensed, or otherwise distributed as a paid standalone software product.

This restriction is intended to preserve the free-use nature of Star Writer and does not apply to separate third-party components that are governed by their own licenses.

Lawful Use Only

Star Writer is intended only for lawful use. You agree not to use this software for any illegal, harmful, abusive, deceptive, infringing, or unauthorized purpose.

The developer is not responsible for any misuse of this software, its features, or any content created through its use.

User Responsibility

You are responsible for how you use Star Writer and for any content you create, edit, generate, distribute, or publish using the software.

You are also responsible for ensuring that your use of the software complies with applicable laws, regulations, platform rules, and third-party rights.

No Warranty

Star Writer is provided ""as is,"" without warranties of any kind, either express or implied. The developer makes no guarantees that the software will be error-free, uninterrupted, secure, accurate, or suitable for any particular purpose.

You use this software at your own risk.

Limitation of Liability

Jordan Ellery, the developer of Star Writer, shall not be held responsible for any damages, losses, legal claims, data loss, system problems, misuse, or other consequences that may result from the installation, use, modification, sharing, or distribution of this software.

Developer Contact

The developer of Star Writer is Jordan Ellery.

For questions or concerns regarding this software, you may contact:

jordan@ellery-software.example

Acceptance of Terms

By installing or using Star Writer, you acknowledge that you have read, understood, and agreed to this User License Agreement.

If you do not agree to these terms, do not install or use this software.";
  }
}
