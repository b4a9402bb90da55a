using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Solderex.Tools.SnmpDeviceSimulator.DataStructures;
using Xunit;

namespace SnmpDeviceSimulator.Tests
{
    public class SimulatorTests
    {
        /// <summary>
        /// The one user, sample dump and address that every test in both classes works with.
        /// </summary>
        public const string User = "Simulator";
        public const string Category = "Router";
        public const string Model = "Sample Router";
        public const string IP = "127.0.0.1";

        // A simulator over the data files beside the test exe, with the sample dump loaded fresh from the cache.
        public static DeviceSimulator NewSimulator()
        {
            // Loading copies a dump into this folder, so deleting it throws away earlier copies
            // and the next load comes from SNMP Dumps Cache.
            string userDumps = Path.Combine(Application.StartupPath, "Users", User, "SNMP Dumps");
            if (Directory.Exists(userDumps))
                Directory.Delete(userDumps, true);
            var simulator = new DeviceSimulator();
            // Fills the list of free addresses, which the first test expects to contain 127.0.0.1.
            simulator.GetIPAddresses();
            return simulator;
        }

        // Runs a net-snmp command against this machine and gives what it printed.
        public static string Snmp(string command, string arguments)
        {
            // -t 1 waits one second for a reply and -r 0 sends no retry, so a silent agent soon
            // yields a Timeout message; -On prints OIDs numerically with a leading dot, the form
            // the assertions match.
            var info = new ProcessStartInfo(command, "-t 1 -r 0 -On " + arguments)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                // Standard error is appended because net-snmp prints timeouts and errors there.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void SimulatorStartsWithUsersAddressesAndCategoriesAndManagesDumps()
        {
            DeviceSimulator simulator = NewSimulator();
            // The data files hold exactly one user, whose address list is just 127.0.0.1.
            Assert.Equal(new[] { User }, new ArrayList(simulator.Users.Keys).ToArray());
            Assert.Contains(IP, simulator.IPAddresses);
            Assert.Equal(new ArrayList { IP }, simulator.GetUserIPAddresses(User));
            Assert.Equal("SampleRouter.xml", simulator.GetFileName(Category, Model));

            // A second load of the same dump returns false; loaded dumps are keyed as
            // user|category|model, and loading copies the dump into the user's folder.
            Assert.True(simulator.LoadSNMPDump(User, Category, Model, true));
            Assert.False(simulator.LoadSNMPDump(User, Category, Model, true));
            Assert.Equal(new ArrayList { User + "|" + Category + "|" + Model }, simulator.GetLoadedSNMPDumps(User));
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "Users", User, "SNMP Dumps", "SampleRouter.xml")));
            simulator.UnloadSNMPDump(User, Category, Model);
            Assert.Empty(simulator.LoadedSNMPDumps);

            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string added = Path.Combine(folder, "AddedSwitch.xml");
            File.WriteAllText(added, "<JSSNMPDEVICE category=\"Switch\" model=\"Added Switch\"><V><JSOID value=\"1.3.6.1.2.1.1.1.0\" syntax=\"OCTETSTRING\"/><JSVALUE hexa=\"0\" value=\"sw\"/></V></JSSNMPDEVICE>");
            string wrong = Path.Combine(folder, "Wrong.xml");
            // Its root is not the JSSNMPDEVICE element of a real dump.
            File.WriteAllText(wrong, "<DEVICE category=\"Switch\" model=\"Other\"/>");
            string categories = Path.Combine(Application.StartupPath, "SNMP Dumps Cache", "Categories.xml");

            // Adding copies the file into the cache folder and records it in Categories.xml, so a
            // brand-new simulator can load it too.
            simulator.AddSNMPDump(added);
            Assert.True(File.Exists(Path.Combine(simulator.SNMPDumpsCacheFolder, "AddedSwitch.xml")));
            Assert.True(simulator.IsSNMPDumpAlreadyAdded("Switch", "Added Switch"));
            Assert.Contains("path=\"AddedSwitch.xml\"", File.ReadAllText(categories));
            Assert.True(new DeviceSimulator().LoadSNMPDump(User, "Switch", "Added Switch", true));
            // Both refusals are plain Exception objects carrying these messages.
            Assert.Equal("SNMP device already added.", Assert.Throws<Exception>(() => simulator.AddSNMPDump(added)).Message);
            Assert.Equal("Incorrect SNMP Device Configuration file format", Assert.Throws<Exception>(() => simulator.AddSNMPDump(wrong)).Message);

            // Removing the only Switch model also removes the Switch category from memory and from
            // Categories.xml.
            simulator.RemoveSNMPDump("Switch", "Added Switch");
            Assert.False(simulator.IsSNMPDumpAlreadyAdded("Switch", "Added Switch"));
            Assert.False(simulator.SNMPDumpCategories.ContainsKey("Switch"));
            Assert.DoesNotContain("Added Switch", File.ReadAllText(categories));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DeviceAnswersNetSnmpAsTheDumpSays()
        {
            DeviceSimulator simulator = NewSimulator();
            Assert.True(simulator.LoadSNMPDump(User, Category, Model, true));
            // The bool pair enables v1 and v2c in that order, as the later {false, true} update
            // shows; the address leaves the free list while a device uses it.
            Assert.True(simulator.AddDevice(User, IP, Category, Model, "public", new[] { true, true }));
            Assert.DoesNotContain(IP, simulator.IPAddresses);
            try
            {
                // The user's Configuration.xml records the device under its address.
                simulator.SaveUserConfiguration(User);
                Assert.Contains("IPAddress=\"127.0.0.1\"", File.ReadAllText(Path.Combine(Application.StartupPath, "Users", User, "Configuration.xml")));
                Assert.True(simulator.StartSimulation(IP));
                Assert.Contains("STRING: \"Sample router, simulated\"", Snmp("snmpget", "-v1 -c public 127.0.0.1 1.3.6.1.2.1.1.1.0"));
                Assert.Contains("OID: .1.3.6.1.4.1.9999.1.1", Snmp("snmpget", "-v2c -c public 127.0.0.1 1.3.6.1.2.1.1.2.0"));
                // getnext from sysName lands on .1.3.6.1.2.1.1.7.0, so the dump has no variable
                // between the two.
                Assert.Contains(".1.3.6.1.2.1.1.7.0 = INTEGER: 72", Snmp("snmpgetnext", "-v2c -c public 127.0.0.1 1.3.6.1.2.1.1.5.0"));
                string walk = Snmp("snmpwalk", "-v2c -c public 127.0.0.1 1.3.6.1.2.1");
                Assert.Contains("STRING: \"admin\"", walk);
                Assert.Contains(".1.3.6.1.2.1.2.2.1.5.1 = Gauge32: 100000000", walk);
                Assert.Contains(".1.3.6.1.2.1.2.2.1.10.1 = Counter32:", walk);
                Assert.Contains(".1.3.6.1.2.1.4.20.1.1.127.0.0.1 = IpAddress: 127.0.0.1", walk);
                // The walk must come back in increasing order and end after ten lines; empty
                // entries are dropped before counting.
                Assert.DoesNotContain("not increasing", walk);
                Assert.Equal(10, walk.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);

                // A wrong community gets no reply at all, hence a timeout rather than an error.
                Assert.Contains("Timeout", Snmp("snmpget", "-v2c -c wrong 127.0.0.1 1.3.6.1.2.1.1.1.0"));
                // In v1 one unknown OID fails the whole request with noSuchName and names it; v2c
                // answers per variable with No Such Object, and getnext past the last OID reports
                // the end of the view.
                string refused = Snmp("snmpget", "-v1 -c public 127.0.0.1 1.3.6.1.2.1.1.1.0 1.3.6.1.2.1.9.9.0");
                Assert.Contains("noSuchName", refused);
                Assert.Contains("Failed object: .1.3.6.1.2.1.9.9.0", refused);
                Assert.Contains("No Such Object", Snmp("snmpget", "-v2c -c public 127.0.0.1 1.3.6.1.2.1.9.9.0"));
                Assert.Contains("No more variables left in this MIB View", Snmp("snmpgetnext", "-v2c -c public 127.0.0.1 1.3.6.1.2.1.9"));

                // Turning v1 off makes v1 requests time out while the device keeps running.
                Assert.True(simulator.UpdateDeviceSettings(User, IP, "public", new[] { false, true }));
                Assert.Contains("Timeout", Snmp("snmpget", "-v1 -c public 127.0.0.1 1.3.6.1.2.1.1.1.0"));

                SnmpDeviceProperties counted = simulator.GetDeviceProperties(IP);
                Assert.Equal("RUNNING", counted.Status);
                // The statistics Total is the sum of the two counters, 5 + 12 = 17.
                Assert.Equal(5, counted.GetCount);
                Assert.Equal(12, counted.GetNextCount);
                XmlElement listed = (XmlElement)simulator.GetStatistics().DocumentElement.FirstChild;
                Assert.Equal(IP, listed.GetAttribute("IP"));
                Assert.Equal("17", listed.GetAttribute("Total"));
                simulator.ResetDeviceCounters(IP);
                Assert.Equal(0, simulator.GetDeviceProperties(IP).GetCount + simulator.GetDeviceProperties(IP).GetNextCount);

                Assert.True(simulator.StopSimulation(IP));
                Assert.Contains("Timeout", Snmp("snmpget", "-v2c -c public 127.0.0.1 1.3.6.1.2.1.1.1.0"));
                Assert.Equal("STOPPED", simulator.GetDeviceProperties(IP).Status);
            }
            finally
            {
                simulator.RemoveDevice(IP);
            }
            Assert.Contains(IP, simulator.IPAddresses);
            Assert.Null(simulator.GetDeviceProperties(IP));
        }
    
        [Fact]
        public void EditedVariablesAreSavedInTheUsersCopyOfTheDump()
        {
            DeviceSimulator simulator = NewSimulator();
            Assert.True(simulator.LoadSNMPDump(User, Category, Model, true));
            // An OID missing from the dump gives null.
            Assert.Null(simulator.GetSnmpVar(User, Category, Model, "1.3.6.1.2.1.9.9.0"));
            SerializableSnmpVar uptime = simulator.GetSnmpVar(User, Category, Model, "1.3.6.1.2.1.1.3.0");
            Assert.Equal(RangeType.RANDOMINCREMENTAL, uptime.RangeType);
            // The uptime variable is switched from an incremental to a random range.
            uptime.RangeType = RangeType.RANDOM;
            uptime.Average = 5000;
            uptime.Variation = 20;
            Assert.True(simulator.SetVarValue(User, Category, Model, "1.3.6.1.2.1.1.3.0", uptime));

            // Weights 0 and 100 with weighted drawing mean the device always gives the second
            // value, whose quotes, angle brackets and ampersand must survive saving as XML.
            var name = new SerializableSnmpVar { Syntax = SyntaxType.OCTETSTRING, Type = SnmpVarValueType.VALUESET, Probabilistic = true };
            name.Values.Add(new SNMPVarValue { StringValue = "never", Weight = 0 });
            name.Values.Add(new SNMPVarValue { StringValue = "always <\"on\"> & on", Weight = 100 });
            Assert.True(simulator.SetVarValue(User, Category, Model, "1.3.6.1.2.1.1.5.0", name));
            // SetVarValue marks the dump as modified until SaveDump writes it.
            Assert.True(simulator.IsDumpModified(User, Category, Model));
            simulator.SaveDump(User, Category, Model);
            Assert.False(simulator.IsDumpModified(User, Category, Model));

            // A new simulator reads the saved user copy; lookup with a leading dot works too.
            var reloaded = new DeviceSimulator();
            Assert.True(reloaded.LoadSNMPDump(User, Category, Model, true));
            SerializableSnmpVar savedUptime = reloaded.GetSnmpVar(User, Category, Model, ".1.3.6.1.2.1.1.3.0");
            Assert.Equal(SnmpVarValueType.VALUERANGE, savedUptime.Type);
            Assert.Equal(RangeType.RANDOM, savedUptime.RangeType);
            Assert.Equal(5000, savedUptime.Average);
            Assert.Equal(1000, savedUptime.Low);
            Assert.Equal(100000, savedUptime.High);
            SerializableSnmpVar savedName = reloaded.GetSnmpVar(User, Category, Model, "1.3.6.1.2.1.1.5.0");
            Assert.True(savedName.Probabilistic);
            Assert.Equal(new[] { 0, 100 }, new[] { ((SNMPVarValue)savedName.Values[0]).Weight, ((SNMPVarValue)savedName.Values[1]).Weight });
            Assert.Equal("always <\"on\"> & on", ((SnmpDump)reloaded.SNMPDumps[User + "|" + Category + "|" + Model]).GetVar("1.3.6.1.2.1.1.5.0").Get.ToString());
            // Deletes the edited user copy so other tests load the original dump.
            NewSimulator();
        }
    }
}
