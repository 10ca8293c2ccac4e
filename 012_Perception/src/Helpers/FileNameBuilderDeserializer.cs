using System;
using System.Reflection;
using Perception.Core.FileSystem;

namespace Perception.Helpers
{
	/// <summary>
	/// Workbenches and script actions of earlier versions name the file name builder under another
	/// namespace (Perception.Controls.FileNameBuilder). Registered once at start, a type that the
	/// runtime can't find and whose name ends in ".FileNameBuilder" is read as the current
	/// Perception.Core.FileSystem.FileNameBuilder.
	/// </summary>
	internal static class FileNameBuilderDeserializer
	{
		private static bool s_Registered;

		public static void RegisterCustomDeserializationActions()
		{
			if (s_Registered) return;
			s_Registered = true;
			AppDomain.CurrentDomain.TypeResolve += TypeResolve;
		}

		private static Assembly TypeResolve(object sender, ResolveEventArgs args)
		{
			return args.Name != null && args.Name.EndsWith("." + typeof(FileNameBuilder).Name, StringComparison.Ordinal)
				? typeof(FileNameBuilder).Assembly
				: null;
		}
	}
}
