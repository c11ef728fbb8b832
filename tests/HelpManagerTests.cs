/*
 * Checks that every HelpTopics value has the page that HelpManager.OpenTopic opens, built from the
 * same path parts.
 */
using System;
using System.IO;

using BelveNex.Utilities.v11;
using Xunit;

namespace BelveNex.BPAServer.ConfigEditor.Tests
{
    public class HelpManagerTests
    {
        [Fact]
        public void EveryTopicHasItsPageBesideTheProgram()
        {
            // Enum.GetValues covers topics added later as well.
            foreach (HelpTopics topic in Enum.GetValues(typeof(HelpTopics)))
                Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", topic + ".htm")), topic.ToString());
        }
    }
}
