/*
 * xUnit tests that run Execute for XboxOne, PhysX and profile in a temporary root. They check the
 * cmake and msbuild command lines echoed to the console, with and without the AutoSDK property and
 * the props file, and that an unknown platform name is rejected.
 */
using System;
using System.IO;
using AutomationScripts;
using AutomationTool;
using Xunit;

public class BuildPhysXTests
{
	/// <summary>
	/// This changes process-wide state: the environment variable and Console.Out both stay set
	/// after it returns.
	/// </summary>
	static string BuildXboxOne(string Root, string AutoSDKProp)
	{
		Environment.SetEnvironmentVariable("XboxOneAutoSDKProp", AutoSDKProp);
		StringWriter Output = new StringWriter();
		Console.SetOut(Output);
		new BuildPhysX().Execute(new[] { "-TargetPlatforms=xboxone", "-TargetLibs=PhysX", "-TargetConfigs=profile", "-PhysX3Root=" + Root });
		return Output.ToString();
	}

	[Fact]
	public void BuildsWithToolchainAndBothProps()
	{
		string Root = Directory.CreateTempSubdirectory().FullName;
		// The props file has to exist at this path for ForceImportBeforeCppTargets to appear in
		// the expected msbuild line.
		string Props = Directory.CreateDirectory(Root + "/Externals/CMakeModules/XboxOne").FullName + "/Microsoft.Cpp.Durango.user.props";
		File.WriteAllText(Props, "");
		// The intermediate folder uses lowercase "xboxone", while the toolchain folder uses the
		// enum name XboxOne.
		string Build = Root + "/Intermediate/xboxone/PhysX/profile";

		string Output = BuildXboxOne(Root, "/sdk.props");

		Assert.Contains($"cmake -G \"Visual Studio 14 2015\" -DCMAKE_TOOLCHAIN_FILE=\"{Root}/Externals/CMakeModules/XboxOne/XboxOneToolchain.txt\" -DCMAKE_GENERATOR_PLATFORM=DURANGO -S \"{Root}/PhysX\" -B \"{Build}\"\n", Output);
		Assert.Contains($"msbuild \"{Build}/PhysX.sln\" /t:build /p:Configuration=profile;Platform=Durango;CustomBeforeMicrosoftCommonProps=/sdk.props;ForceImportBeforeCppTargets={Props}\n", Output);
	}

	[Fact]
	public void LeavesOutMissingProps()
	{
		// With an empty AutoSDK variable and no props file, neither property is appended after
		// Platform.
		Assert.EndsWith("Platform=Durango\n", BuildXboxOne(Directory.CreateTempSubdirectory().FullName, ""));
	}

	[Fact]
	public void RefusesUnknownPlatform()
	{
		// "Xbox" equals no platform name even ignoring case, so FindByName throws before any tool
		// runs.
		Assert.Throws<Exception>(() => new BuildPhysX().Execute(new[] { "-TargetPlatforms=Xbox" }));
	}

	[Fact]
	public void DescribesMultiServerDefinition()
	{
		Assert.Equal("MultiServerDefinition: LocalId \"0\", ListenPort 0", new MultiServerDefinition().ToString());
	}
}
