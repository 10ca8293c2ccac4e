using System.Reflection;

// The company names the data folder that the tool uploads the diagnostics from
// (<common application data>/SELDAVIK/Perception/Diagnostics), as the program's Folders.Diagnostics does.
[assembly: AssemblyTitle("Cloud Upload Tool")]
[assembly: AssemblyCompany("SELDAVIK")]
[assembly: AssemblyProduct("Perception")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
