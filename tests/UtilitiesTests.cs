/*
 * Tests two utilities by driving them and checking their visible effects. A log writer is fed
 * through Console.Out, and its output file is read back after each write. A form-settings helper
 * stores a form's location and size under a per-form registry key, and a second form is loaded
 * from that key.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Solderex.Tools.SnmpDeviceSimulator.Utilities;
using Solderex.Tools.UIComponents;
using Xunit;

namespace SnmpDeviceSimulator.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void LogKeepsLinesUpToItsLevelAndMovesToBakPastItsSize()
        {
            // A fresh GUID file name per run keeps this test from reading another run's log or a
            // leftover .bak file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            var log = new LogFileWriter(file, 3, 0);
            try
            {
                // A line tagged [n] is kept when n is at most the level, so [3] passes at level 3
                // and [4] is dropped; an untagged line is kept as well.
                Console.Out.WriteLine("[3]kept at the level");
                Console.Out.WriteLine("[4]dropped above the level");
                Console.Out.WriteLine("untagged lines are kept");
                string text = File.ReadAllText(file);
                Assert.Contains("kept at the level", text);
                Assert.Contains("untagged lines are kept", text);
                Assert.DoesNotContain("dropped", text);

                // The raised level applies to the very next write, with no reopening of the
                // writer.
                log.LogLevel = 4;
                Console.Out.WriteLine("[4]kept once the level is raised");
                Assert.Contains("kept once the level is raised", File.ReadAllText(file));

                // The 1100-character line pushes the file past its size, so the next write moves
                // the old content to the .bak file and starts the log afresh.
                Console.Out.WriteLine("[1]" + new string('x', 1100));
                Console.Out.WriteLine("[1]first line of the new log");
                Assert.True(File.Exists(file + ".bak"));
                Assert.Contains("kept at the level", File.ReadAllText(file + ".bak"));
                Assert.DoesNotContain("kept at the level", File.ReadAllText(file));
                Assert.Contains("first line of the new log", File.ReadAllText(file));
            }
            finally
            {
                // The writer is closed before the deletes, so both files are removed only after
                // the writer is done with them.
                log.Close();
                File.Delete(file);
                File.Delete(file + ".bak");
            }
        }

        static Form NewForm(RestoreFormSettings settings)
        {
            var form = new Form { Name = "RestoreFormSettingsTest", StartPosition = FormStartPosition.Manual, Location = new Point(10, 10), Size = new Size(200, 150) };
            settings.RegistryRoot = Registry_Root.HKEY_CURRENT_USER;
            // A new GUID-named key for each form keeps one settings object from reading values
            // that another form or run wrote.
            settings.RegistryPath = @"Software\SnmpDeviceSimulatorTests\" + Guid.NewGuid().ToString("N");
            settings.SetRestoreLocation(form, true);
            return form;
        }

        [Fact]
        public void FormSettingsAreSavedOnClosingAndRestoredOnLoad()
        {
            var settings = new RestoreFormSettings();
            Form form = NewForm(settings);
            string path = settings.RegistryPath;
            form.Show();
            form.Location = new Point(123, 77);
            form.Size = new Size(321, 234);
            var restored = new RestoreFormSettings();	// another form's, with its own path, made while the first is open
            Form again = NewForm(restored);
            // Closing the first form writes its moved location and new size under its own key.
            form.Close();

            // The key is switched before Show, so the second form's load reads the values the
            // first form saved.
            restored.RegistryPath = path;
            again.Show();
            Assert.Equal(new Point(123, 77), again.Location);
            Assert.Equal(new Size(321, 234), again.Size);
            again.Close();
        }
    }
}
