/*
 * Runs BuildPhysX only when the first argument is exactly "BuildPhysX", compared case-sensitively
 * unlike the options. It passes the remaining arguments to Execute and returns 0 on success, or 1
 * after printing usage or an exception's message.
 */
using System;
using AutomationScripts;

namespace AutomationTool
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0 || args[0] != "BuildPhysX")
            {
                Console.WriteLine("Usage: AutomationTool BuildPhysX [-TargetPlatforms=] [-TargetLibs=] [-TargetConfigs=] [-PhysX3Root=]");
                return 1;
            }
            try
            {
                new BuildPhysX().Execute(args[1..]);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR: " + ex.Message);
                return 1;
            }
        }
    }
}
