using System.Reflection;

[assembly: AssemblyTitle("GarnoNex")]
[assembly: AssemblyProduct("GarnoNex")]
// App.MagiCreateVersion is this version; App.DatabaseVersionId (2026010) is made from it and
// written into the .qpd files this build saves.
[assembly: AssemblyVersion("2026.1.0.0")]
[assembly: AssemblyFileVersion("2026.1.0.0")]
