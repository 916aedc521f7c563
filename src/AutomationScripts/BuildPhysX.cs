/*
 * Builds the PhysX, APEX and NvCloth libraries from `-Name=Value` arguments. Every concrete
 * MSBuildTargetPlatform subclass in the assembly is found by reflection. For each selected
 * platform, library and configuration, CMake generates a Visual Studio 2015 solution, which
 * msbuild or devenv then builds. Execute sets the shared root directory on each platform before
 * any of that platform's methods are called. An unknown name, an unsupported Visual Studio version
 * or a failing tool throws and stops all remaining builds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Tools.DotNETCommon;
using UnrealBuildTool;

namespace AutomationScripts
{
	/// <summary>
	/// Generates the PhysX, APEX and NvCloth libraries with CMake and builds them for each target platform.
	/// </summary>
	class BuildPhysX
	{
		/// <summary>
		/// Each value's name is also the source folder under the root and the name of the generated
		/// solution file.
		/// </summary>
		public enum PhysXTargetLib
		{
			PhysX,
			APEX,
			NvCloth,
		}

		/// <summary>
		/// Execute creates subclasses with Activator.CreateInstance, so each one needs a
		/// parameterless constructor that passes a Visual Studio version to this base.
		/// </summary>
		public abstract class MSBuildTargetPlatform
		{
			public readonly string VisualStudioVersion;
			/// <summary>
			/// This is null until Execute assigns it, just before the platform's library checks and
			/// command building.
			/// </summary>
			public DirectoryReference PhysX3RootDirectory;

			public MSBuildTargetPlatform(string VisualStudioVersion)
			{
				this.VisualStudioVersion = VisualStudioVersion;
			}

			/// <summary>
			/// Its ToString names the folder under Externals/CMakeModules and is what
			/// -TargetPlatforms is matched against, case-insensitively.
			/// </summary>
			public abstract UnrealTargetPlatform Platform { get; }
			public abstract bool HasBinaries { get; }
			public abstract string DebugDatabaseExtension { get; }
			public abstract string DynamicLibraryExtension { get; }
			public abstract string StaticLibraryExtension { get; }
			public abstract bool IsPlatformExtension { get; }
			public abstract bool UseResponseFiles { get; }
			public abstract string TargetBuildPlatform { get; }
			public abstract bool UseMsBuild { get; }
			public abstract string GetToolchainName(PhysXTargetLib TargetLib, string TargetConfiguration);
			/// <summary>
			/// The result is pasted straight after the quoted toolchain path with no separator, so
			/// it must be empty or start with a space, as in " -DCMAKE_GENERATOR_PLATFORM=DURANGO".
			/// </summary>
			public abstract string GetAdditionalCMakeArguments(PhysXTargetLib TargetLib, string TargetConfiguration);
			public abstract bool SupportsTargetLib(PhysXTargetLib Library);
			public abstract string GetMsDevCommandArgs(string SolutionFile, string TargetConfiguration);
		}

		public void Execute(string[] Params)
		{
			DirectoryReference PhysX3Root = new DirectoryReference(ParseParamValue(Params, "PhysX3Root", Directory.GetCurrentDirectory()));
			// A subclass without a parameterless constructor makes CreateInstance throw here,
			// before anything is built.
			List<MSBuildTargetPlatform> AllPlatforms = typeof(BuildPhysX).Assembly.GetTypes()
				.Where(Type => Type.IsSubclassOf(typeof(MSBuildTargetPlatform)) && !Type.IsAbstract)
				.Select(Type => (MSBuildTargetPlatform)Activator.CreateInstance(Type)).ToList();

			// If -TargetPlatforms is omitted, the default joins every platform's name with "+", so
			// all of them are selected.
			List<MSBuildTargetPlatform> TargetPlatforms = FindByName(Params, "TargetPlatforms", AllPlatforms, Platform => Platform.Platform);
			List<PhysXTargetLib> TargetLibs = FindByName(Params, "TargetLibs", Enum.GetValues<PhysXTargetLib>(), TargetLib => TargetLib);
			// For example, "-TargetConfigs=profile" gives ["profile"]. Each configuration string
			// is passed unchanged into folder names and tool arguments.
			string[] TargetConfigs = ParseParamValue(Params, "TargetConfigs", "debug+checked+profile+release").Split('+');

			foreach (MSBuildTargetPlatform TargetPlatform in TargetPlatforms)
			{
				// This check runs per platform, so platforms earlier in the list may already have
				// been built when it throws.
				if (TargetPlatform.VisualStudioVersion != "VS2015")
				{
					throw new Exception("Unsupported Visual Studio version " + TargetPlatform.VisualStudioVersion);
				}
				TargetPlatform.PhysX3RootDirectory = PhysX3Root;
				foreach (PhysXTargetLib TargetLib in TargetLibs)
				{
					if (!TargetPlatform.SupportsTargetLib(TargetLib))
					{
						// An unsupported library is skipped with a message, not treated as an
						// error.
						Console.WriteLine("{0} is not supported for {1}", TargetLib, TargetPlatform.Platform);
						continue;
					}
					foreach (string TargetConfiguration in TargetConfigs)
					{
						// For example, root /r, TargetBuildPlatform xboxone, PhysX and profile
						// give /r/Intermediate/xboxone/PhysX/profile.
						string BuildDirectory = String.Format("{0}/Intermediate/{1}/{2}/{3}", PhysX3Root, TargetPlatform.TargetBuildPlatform, TargetLib, TargetConfiguration);
						Run("cmake", String.Format("-G \"Visual Studio 14 2015\" -DCMAKE_TOOLCHAIN_FILE=\"{0}/Externals/CMakeModules/{1}/{2}\"{3} -S \"{0}/{4}\" -B \"{5}\"",
							PhysX3Root, TargetPlatform.Platform, TargetPlatform.GetToolchainName(TargetLib, TargetConfiguration),
							TargetPlatform.GetAdditionalCMakeArguments(TargetLib, TargetConfiguration), TargetLib, BuildDirectory));
						// The solution is expected in the build directory, named after the
						// library, for example PhysX.sln.
						Run(TargetPlatform.UseMsBuild ? "msbuild" : "devenv", TargetPlatform.GetMsDevCommandArgs(String.Format("{0}/{1}.sln", BuildDirectory, TargetLib), TargetConfiguration));
					}
				}
			}
		}

		/// <summary>
		/// Names are matched case-insensitively and the first matching argument wins. "-Name=" with
		/// nothing after it gives an empty string, not the default.
		/// </summary>
		static string ParseParamValue(string[] Params, string Name, string Default)
		{
			string Prefix = "-" + Name + "=";
			string Param = Params.FirstOrDefault(Arg => Arg.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase));
			return Param == null ? Default : Param.Substring(Prefix.Length);
		}

		/// <summary>
		/// Each "+"-separated name must match at least one item's ToString, ignoring case. A
		/// repeated name such as "PhysX+physx" adds the item twice, so it is built twice.
		/// </summary>
		static List<T> FindByName<T>(string[] Params, string Name, IEnumerable<T> Items, Func<T, object> NameOf)
		{
			List<T> Found = new List<T>();
			foreach (string ItemName in ParseParamValue(Params, Name, String.Join("+", Items.Select(NameOf))).Split('+'))
			{
				List<T> Matches = Items.Where(Item => String.Equals(NameOf(Item).ToString(), ItemName, StringComparison.OrdinalIgnoreCase)).ToList();
				if (Matches.Count == 0)
				{
					throw new Exception(String.Format("Unknown name '{0}' in -{1}", ItemName, Name));
				}
				Found.AddRange(Matches);
			}
			return Found;
		}

		static void Run(string Tool, string Arguments)
		{
			Console.WriteLine("{0} {1}", Tool, Arguments);
			// The command line is printed before the process starts, so it appears even if the
			// tool then fails.
			using (Process ToolProcess = Process.Start(Tool, Arguments))
			{
				// Waiting keeps CMake generation ahead of the build that needs its solution. A
				// nonzero exit code aborts every later build.
				ToolProcess.WaitForExit();
				if (ToolProcess.ExitCode != 0)
				{
					throw new Exception(String.Format("{0} failed with exit code {1}", Tool, ToolProcess.ExitCode));
				}
			}
		}
	}
}
