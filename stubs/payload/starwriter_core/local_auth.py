# Stand-in for the Star Writer program's local sign-in module.
