using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AutomationTool
{
    /// <summary>
    /// Contains definition for a MultiServer game instance.
    /// </summary>
    class MultiServerDefinition
    {
        /// <summary>
        /// String identifier for this instance.
        /// </summary>
        public string LocalId = "0";

        /// <summary>
        /// The port the game server instance will listen for incoming connections. If <=0, the next available port is assigned at server runtime.
        /// </summary>
        public int ListenPort;

        public override string ToString()
        {
            // LocalId is wrapped in quotes so an empty or space-padded identifier still shows up
            // in logs. ListenPort is printed as configured, so a value of 0 or less appears as-is
            // rather than as the port actually chosen at runtime.
            return "MultiServerDefinition: LocalId \"" + LocalId + "\", ListenPort " + ListenPort.ToString();
        }
    }

    /// <summary>
    /// Contains runtime data for a MultiServer game instance.
    /// </summary>
    class MultiServerInstanceInfo
    {
        /// <summary>
        /// GameListenPort stays 0 until it is set after startup, and a null definition is accepted
        /// without a check.
        /// </summary>
        public MultiServerInstanceInfo(MultiServerDefinition definition)
        {
            Definition = definition;
        }

        /// <summary>
        /// The MultiServerDefinition that defines this instance.
        /// </summary>
        public MultiServerDefinition Definition;

        /// <summary>
        /// The port the game server instance is listening for incoming connections. This is either the Port from the MultiServerDefinition, or
        /// if the Port was <=0 that means it was queried from the server during startup.
        /// </summary>
        public int GameListenPort;
    }
}
