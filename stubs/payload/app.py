# Stand-in for the Star Writer program, which is not part of this repository.
APP_NAME = "Star Writer"
