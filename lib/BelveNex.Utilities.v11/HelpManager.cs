using System;
using System.Diagnostics;
using System.IO;

namespace BelveNex.Utilities.v11
{
    /// <summary>
    /// The help pages, each in Help/ beside the program as TOPIC.htm.
    /// </summary>
    public enum HelpTopics
    {
        ConfigurationEditor,
        BPAServer
    }

    /// <summary>
    /// Opens help pages.
    /// </summary>
    public static class HelpManager
    {
        /// <summary>
        /// Opens the topic's page with the system's viewer for it.
        /// </summary>
        public static void OpenTopic(HelpTopics topic)
        {
            Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", topic + ".htm"));
        }
    }
}
