// Lets the tests, and only them, end the Windows Phone store stand-in's trial.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("tests")]
