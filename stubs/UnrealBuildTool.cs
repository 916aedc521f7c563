// Stand-in for the UnrealBuildTool library: only what this program names.
namespace UnrealBuildTool
{
	public enum UnrealTargetPlatform
	{
		XboxOne,
	}
}
