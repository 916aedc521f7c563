/*
 * Describes how the PhysX, APEX and NvCloth libraries are built for Xbox One. The fixed properties
 * give static .lib outputs with .pdb debug files, no binaries and no dynamic library extension.
 * CMake gets a toolchain file and the DURANGO generator platform, and MSBuild runs with a command
 * line built from the solution, the configuration and any props files that are available.
 */
using System;
using Tools.DotNETCommon;
using UnrealBuildTool;

namespace AutomationScripts
{
	class BuildPhysX_XboxOne : BuildPhysX.MSBuildTargetPlatform
	{
		public override UnrealTargetPlatform Platform { get { return UnrealTargetPlatform.XboxOne; } }
		public override bool HasBinaries { get { return false; } }
		public override string DebugDatabaseExtension { get { return "pdb"; } }
		public override string DynamicLibraryExtension { get { return null; } }
		public override string StaticLibraryExtension { get { return "lib"; } }
		public override bool IsPlatformExtension { get { return false; } }
		public override bool UseResponseFiles { get { return false; } }

		public override string TargetBuildPlatform { get { return "xboxone"; } }

		public override bool UseMsBuild { get { return true; } }

		public BuildPhysX_XboxOne() : base("VS2015")
		{
		}

		public override string GetToolchainName(BuildPhysX.PhysXTargetLib TargetLib, string TargetConfiguration)
		{
			return "XboxOneToolchain.txt";
		}

		public override string GetAdditionalCMakeArguments(BuildPhysX.PhysXTargetLib TargetLib, string TargetConfiguration)
		{
			// Starts with a space so it can be appended straight after other CMake arguments.
			return " -DCMAKE_GENERATOR_PLATFORM=DURANGO";
		}

		public override bool SupportsTargetLib(BuildPhysX.PhysXTargetLib Library)
		{
			switch (Library)
			{
				case BuildPhysX.PhysXTargetLib.APEX:
					return true;
				case BuildPhysX.PhysXTargetLib.NvCloth:
					return true;
				case BuildPhysX.PhysXTargetLib.PhysX:
					return true;
				default:
					// Any other library is reported as unsupported.
					return false;
			}
		}

		public override string GetMsDevCommandArgs(string SolutionFile, string TargetConfiguration)
		{
			// Each extra property starts with a semicolon so it joins the /p: list after
			// Platform=Durango.
			string extraProperties = "";

			// The path to the forced import user props file in the temporary directory.      		
			string autoSDKUserPropsFile = Environment.GetEnvironmentVariable("XboxOneAutoSDKProp");
			
			// An unset or empty variable adds nothing.
			if (autoSDKUserPropsFile != null && autoSDKUserPropsFile.Length > 0)
			{
				extraProperties += String.Format(";CustomBeforeMicrosoftCommonProps={0}", autoSDKUserPropsFile);
			}

			// The path to the custom generated user props file in the engine.
			FileReference UserPropsFile = FileReference.Combine(PhysX3RootDirectory, "Externals/CMakeModules/XboxOne/Microsoft.Cpp.Durango.user.props");
			
			// The engine props file is forced in only when it exists on disk.
			if (FileReference.Exists(UserPropsFile))
			{
				extraProperties += String.Format(";ForceImportBeforeCppTargets={0}", UserPropsFile);
			}

			// For example, MySolution.sln built as Release with neither props file gives
			// "MySolution.sln" /t:build /p:Configuration=Release;Platform=Durango, with the
			// solution path in quotes.
			return String.Format("\"{0}\" /t:build /p:Configuration={1};Platform=Durango{2}", SolutionFile, TargetConfiguration, extraProperties);
		}
	}
}
