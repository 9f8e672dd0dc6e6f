/*
 * Caches the paths of per-user and all-users Start menu, Programs, Startup and desktop folders and
 * of both Program Files folders in static fields, which the static constructor fills and read-only
 * static properties return. Nothing writes the fields afterward, so folders moved while the
 * program runs are not reflected.
 */
using System;
using Microsoft.Win32;
using System.Security.Principal;

namespace IOSystem
{
	public class IOSpecialFolderInfo
	{
		private static string MyStartMenu;

		private static string MyStartMenuPrograms;

		private static string MyStartup;

		private static string MyDesktop;

		private static string MyCommonStartMenu;

		private static string MyCommonStartMenuPrograms;

		private static string MyCommonStartup;

		private static string MyCommonDesktop;

		private static string MyProgramFilesX64;

		private static string MyProgramFilesX86;

		// The paths are asked for once, on first use.
		static IOSpecialFolderInfo()
		{
			// GetFolderPath returns an empty string for a folder not defined on this system, so
			// any property here may return empty rather than null.
			MyStartMenu = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
			MyStartMenuPrograms = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
			MyStartup = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
			// DesktopDirectory gives the file-system folder behind the desktop, not the virtual
			// shell Desktop item.
			MyDesktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			// The Common folders are shared by all users rather than belonging to the current
			// user.
			MyCommonStartMenu = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
			MyCommonStartMenuPrograms = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
			MyCommonStartup = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup);
			MyCommonDesktop = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
			// In a 32-bit process on 64-bit Windows, ProgramFiles resolves to the x86 folder, so
			// both Program Files properties then hold the same path.
			MyProgramFilesX64 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			MyProgramFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
		}

		public static string ProgramFilesX86
		{
			get
			{
                return MyProgramFilesX86;
			}
		}

		public static string ProgramFilesX64
		{
			get
			{
                return MyProgramFilesX64;
			}
		}

		public static string StartMenu
		{
			get
			{
                return MyStartMenu;
			}
		}

		public static string StartMenuPrograms
		{
			get
			{
                return MyStartMenuPrograms;
			}
		}

		public static string Startup
		{
			get
			{
                return MyStartup;
			}
		}

		public static string Desktop
		{
			get
			{
                return MyDesktop;
			}
		}

		public static string CommonStartMenu
		{
			get
			{
                return MyCommonStartMenu;
			}
		}

		public static string CommonStartMenuPrograms
		{
			get
			{
                return MyCommonStartMenuPrograms;
			}
		}

		public static string CommonStartup
		{
			get
			{
                return MyCommonStartup;
			}
		}

		public static string CommonDesktop
		{
			get
			{
                return MyCommonDesktop;
			}
		}
	}
}
