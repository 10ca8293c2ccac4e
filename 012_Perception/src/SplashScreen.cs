/*
 * Keeps one native splash handle in a static field. Init creates it only once, SetText does
 * nothing without a handle, and Exit closes it and clears the field so that Init can create it
 * again.
 */
using Perception.Win32;

namespace Perception
{
	internal abstract class Splashscreen
	{
		private static System.IntPtr m_Splash = System.IntPtr.Zero;

		public static void Init(System.IntPtr Handle, string ComponentId, Perception.Common.PlatformType hwPlatform)
		{
			if (Splashscreen.m_Splash != System.IntPtr.Zero)
			{
				return;
			}

			Splashscreen.m_Splash = TorterioUI.torterioSplashInit(Handle, "SPLASH", ComponentId);
		}

		public static void Exit()
		{
			if (Splashscreen.m_Splash != System.IntPtr.Zero)
			{
				TorterioUI.torterioSplashExit(Splashscreen.m_Splash);
				Splashscreen.m_Splash = System.IntPtr.Zero;
			}
		}

		public static void SetText(int Id, string Text)
		{
			if (Splashscreen.m_Splash == System.IntPtr.Zero)
			{
				return;
			}

			TorterioUI.torterioSplashSetText(Splashscreen.m_Splash, Id, Text);
		}
	}
}
