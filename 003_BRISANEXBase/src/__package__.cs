using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;

// General Information

[assembly: AssemblyTitle("BRISANEX.Base")]
[assembly: AssemblyDescription("Application Library for the BRISANEX Solution")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Vendor")]
[assembly: AssemblyProduct("BRISANEX")]
[assembly: AssemblyCopyright("Copyright © 2012 Example Vendor Ltd.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// Version information
[assembly: AssemblyVersion("1.0.5177.22901")]
[assembly: AssemblyFileVersion("1.0.5177.22901")]
[assembly: System.Reflection.AssemblyInformationalVersion("1.0.5177.22901")]
