/*
 * Declares the assembly CLS-compliant and holds the shared major-minor version prefix.
 */
using System;
using System.Runtime.CompilerServices;

[assembly: CLSCompliant(true)]

internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
