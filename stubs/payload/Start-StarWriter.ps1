# Stand-in for the Star Writer program's PowerShell launcher.
