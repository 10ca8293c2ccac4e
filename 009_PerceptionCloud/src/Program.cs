using System;
using System.IO;
using System.Windows.Forms;
using Perception.Cloud.GUI;

namespace Perception.Cloud
{
	/// <summary>
	/// The Cloud Upload Tool's entry point.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// With an argument file (written by the program), runs the wizard with its arguments; started beside
		/// an offline dataset (CloudDataset.zip), offers to upload it; else runs the wizard with the default
		/// arguments.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			string toolFolder = AppDomain.CurrentDomain.BaseDirectory;
			string dataset = Path.Combine(toolFolder, ReportSaver.DatasetName);
			if (args.Length > 0)
			{
				new UserInterface(ToolArguments.Deserialize(File.ReadAllText(args[0]))).StartUI(null);
			}
			else if (File.Exists(dataset))
			{
				// The dataset's arguments (CloudDataset.xml) are read from the working folder.
				Environment.CurrentDirectory = toolFolder;
				new UserInterface(null).RetryUpload(dataset);
			}
			else
			{
				new UserInterface(null).StartUI(null);
			}
		}
	}
}
