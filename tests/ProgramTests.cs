using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GlacialComponents.Controls;
using Solderex.Tools.SnmpDeviceSimulator.UI;
using Xunit;

namespace SnmpDeviceSimulator.Tests
{
    // Drives the main window as a user would, through its own handlers; modal dialogs are answered by a timer.
    public class ProgramTests
    {
        /// <summary>
        /// Command name passed to SimulatorTests.Snmp; with UseShellExecute off, Process.Start
        /// looks it up on the PATH.
        /// </summary>
        const string Snmpget = "snmpget";
        /// <summary>
        /// Folder of the test executable; RecentOIDs, Statistics.xml and the Users folder checked
        /// below are all read from here.
        /// </summary>
        static readonly string Dir = Application.StartupPath;

        /// <summary>
        /// Reads a private instance field by name through reflection and casts it to T; a misspelt
        /// name makes GetField return null, and the GetValue call then throws
        /// NullReferenceException.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Invokes an instance method, public or not, by name; only the parameter count is matched,
        /// so among overloads with the same count the first one GetMethods returns is called.
        /// Exceptions from the method arrive wrapped in TargetInvocationException.
        /// </summary>
        static object Call(object owner, string name, params object[] args)
        {
            MethodInfo method = owner.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(owner, args);
        }

        /// <summary>
        /// Calls a handler of the usual (sender, EventArgs) shape with a null sender, as a click on
        /// its control would.
        /// </summary>
        static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }

        // Runs a step while each modal dialog it opens is handed to answer (once); message boxes are
        // answered with reply and their texts returned.
        static List<string> Answering(Action step, DialogResult reply = DialogResult.OK, Action<Form> answer = null)
        {
            var texts = new List<string>();
            var answered = new HashSet<Form>();
            // The Windows Forms timer ticks on the UI thread, so it fires only while the step is
            // pumping messages, which is exactly when a modal dialog is running its own loop; it
            // checks every 50 ms.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // HashSet.Add returns false for a form already seen, so each dialog is handled on
                // the first tick that finds it; ToList takes a snapshot before any dialog starts
                // closing.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && answered.Add(f)).ToList())
                {
                    if (dialog.GetType().Name == "MessageBoxForm")
                    {
                        // The message box keeps its text in a private field; setting DialogResult
                        // on a modal form ends its ShowDialog loop with that result.
                        texts.Add(Field<string>(dialog, "msgbox_text"));
                        dialog.DialogResult = reply;
                    }
                    else
                        dialog.BeginInvoke(new Action(() => answer(dialog)));
                }
            };
            timer.Start();
            // The timer is stopped even when the step throws, so it cannot answer dialogs opened
            // by later steps.
            try { step(); }
            finally { timer.Stop(); }
            return texts;
        }

        /// <summary>
        /// NewSimulator clears the user's copied dumps and RecentOIDs is deleted, so every window
        /// starts from the cached sample dump and an empty OID history. The saved-configuration
        /// test relies on ConfigFile being assigned before Show, so that the window comes up with
        /// the file's devices.
        /// </summary>
        static FormMain Open(string configFile = "")
        {
            SimulatorTests.NewSimulator();
            File.Delete(Path.Combine(Dir, "RecentOIDs"));
            var form = new FormMain();
            form.ConfigFile = configFile;
            form.Show();
            return form;
        }

        /// <summary>
        /// Removing all devices first keeps the running-devices question from being asked; any
        /// remaining closing question is answered No, and Dispose follows whether or not the window
        /// actually closed.
        /// </summary>
        static void Close(FormMain form)
        {
            Click(form, "ButtonRemoveAll_Click");
            Answering(form.Close, DialogResult.No);
            form.Dispose();
        }

        /// <summary>
        /// Selects exactly one row of a GlacialList by setting Selected on every item of its inner
        /// ListView; a row of -1 matches no index and so clears the selection.
        /// </summary>
        static void Select(GlacialList list, int row)
        {
            foreach (ListViewItem item in Field<ListView>(list, "View").Items)
                item.Selected = item.Index == row;
        }

        static GlacialList Devices(FormMain form) { return Field<GlacialList>(form, "ListViewDevices"); }

        // Loads the sample dump as the Load button does and simulates a device of it on 127.0.0.1.
        static void LoadAndSimulate(FormMain form)
        {
            // Called directly, so the loaded-dumps grid is already filled when it returns and row
            // 0 can be selected at once, unlike the button path, which the repository test has to
            // poll.
            Call(form, "LoadSNMPDump", SimulatorTests.Category, SimulatorTests.Model);
            Select(Field<GlacialList>(form, "ListViewLoadedDumps"), 0);
            Answering(() => Click(form, "MenuItemSimulateDevice_Click"), answer: dialog =>
            {
                foreach (ListViewItem item in Field<ListView>(dialog, "ListViewIPAddresses").Items)
                    item.Checked = item.Text == SimulatorTests.IP;
                Field<Button>(dialog, "ButtonAccept").PerformClick();
            });
            // Row 0 of the devices grid is selected so that the Start, Propagate and Remove
            // buttons act on the new device.
            Select(Devices(form), 0);
        }

        /// <summary>
        /// Every request from these tests goes out as SNMP v2c; v1 is exercised only in
        /// SimulatorTests.
        /// </summary>
        static string Get(string community, string oid)
        {
            return SimulatorTests.Snmp(Snmpget, "-v2c -c " + community + " 127.0.0.1 " + oid);
        }

        [Fact]
        public void StartShowsRepositoryRecentOidsAndLogLevel()
        {
            var form = Open();
            // The reset simulator offers only the sample category and model, and the log level
            // starts at 3.
            Assert.Equal(new object[] { SimulatorTests.Category }, Field<ComboBox>(form, "ComboBoxCategory").Items.Cast<object>());
            Assert.Equal(new object[] { SimulatorTests.Model }, Field<ListBox>(form, "ListBoxModels").Items.Cast<object>());
            Assert.Equal(3, Field<NumericUpDown>(form, "NumericUpDownLogLevel").Value);
            // An OID put into the history combo must be written to RecentOIDs when the window
            // closes.
            Field<ComboBox>(form, "ComboBoxOID").Items.Add("1.3.6.1.2.1.1.1.0");
            Close(form);
            Assert.Contains("1.3.6.1.2.1.1.1.0", File.ReadAllText(Path.Combine(Dir, "RecentOIDs")));

            // Built without Open, so RecentOIDs survives, and the new window must read the OID
            // back into its history.
            var again = new FormMain();
            again.Show();
            Assert.Equal(new object[] { "1.3.6.1.2.1.1.1.0" }, Field<ComboBox>(again, "ComboBoxOID").Items.Cast<object>());
            Close(again);
        }
    
        [Fact]
        public void RepositoryAddsLoadsUnloadsAndRemovesDumps()
        {
            var form = Open();
            string added = Path.Combine(Path.GetTempPath(), "FormSwitch.xml");
            // A one-variable dump whose category, Switch, is not in the repository yet.
            File.WriteAllText(added, "<JSSNMPDEVICE category=\"Switch\" model=\"Form Switch\"><V><JSOID value=\"1.3.6.1.2.1.1.1.0\" syntax=\"OCTETSTRING\"/><JSVALUE hexa=\"0\" value=\"sw\"/></V></JSSNMPDEVICE>");
            var categories = Field<ComboBox>(form, "ComboBoxCategory");
            var models = Field<ListBox>(form, "ListBoxModels");
            Call(form, "AddSNMPDump", added);
            Assert.Contains("Switch", categories.Items.Cast<string>());
            // Adding the same file again is reported in a message box rather than thrown;
            // Answering returns its text.
            Assert.Equal(new[] { "The SNMP device dump addition was fail due:\nSNMP device already added." }, Answering(() => Call(form, "AddSNMPDump", added)));

            categories.SelectedItem = "Switch";
            // Removing the only Switch dump also drops the category from the combo.
            Click(form, "ButtonRemoveDeviceDump_Click");
            Assert.DoesNotContain("Switch", categories.Items.Cast<string>());

            categories.SelectedItem = SimulatorTests.Category;
            models.SelectedIndex = 0;
            var loaded = Field<GlacialList>(form, "ListViewLoadedDumps");
            Click(form, "ButtonLoadDump_Click");
            // Loading through the button finishes later, so messages are pumped for up to 100
            // rounds of 20 ms, about two seconds, until a row appears.
            for (int i = 0; i < 100 && loaded.Items.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.Equal(1, loaded.Items.Count);
            // Column 1 of the loaded-dumps grid holds the model name.
            Assert.Equal(SimulatorTests.Model, loaded.Items[0].SubItems[1].Text);

            Select(loaded, 0);
            Click(form, "ButtonUnloadDump_Click");
            Assert.Equal(0, loaded.Items.Count);
            Close(form);
        }

        [Fact]
        public void SimulateDeviceDialogMakesDevicesAndRefusesMissingAddresses()
        {
            var dialog = new FormIPAddressSelector();
            dialog.Show();
            // With nothing chosen, Accept gives the first message; picking the single-address
            // option without typing an address gives the second.
            Assert.Equal(new[] { "Please select at least one IP Address" }, Answering(() => Click(dialog, "ButtonAccept_Click")));
            Field<RadioButton>(dialog, "RadioButtonIPAddress").Checked = true;
            Assert.Equal(new[] { "Please enter an IP Address" }, Answering(() => Click(dialog, "ButtonAccept_Click")));
            dialog.Close();

            var form = Open();
            LoadAndSimulate(form);
            GlacialList devices = Devices(form);
            Assert.Equal(1, devices.Items.Count);
            // Grid columns are model, address, status and community; a new device starts stopped
            // with community public.
            Assert.Equal(new[] { SimulatorTests.Model, SimulatorTests.IP, "STOPPED", "public" }, devices.Items[0].SubItems.Select(c => c.Text));
            // Unloading a dump that a device still uses is refused.
            Assert.Equal(new[] { "The selected SNMP Dump is in use   by one or more SNMP devices.\r" +
                "Please remove all devices before unload the SNMP Dump." }, Answering(() => Click(form, "ButtonUnloadDump_Click")));
            Close(form);
        }

        [Fact]
        public void SimulationTabStartsStopsEditsAndCountsDevices()
        {
            var form = Open();
            LoadAndSimulate(form);
            // The status cell is kept so that Start and Stop All can both be checked on the same
            // object.
            GLSubItem status = Devices(form).Items[0].SubItems[2];
            Click(form, "ButtonStart_Click");
            Assert.Equal("RUNNING", status.Text);
            Assert.Contains("Sample router, simulated", Get("public", "1.3.6.1.2.1.1.1.0"));

            Field<TextBox>(form, "TextBoxCommunityString").Text = "private";
            Click(form, "ButtonPropagate_Click");
            Assert.Equal("private", Devices(form).Items[0].SubItems[3].Text);
            // Propagate copies the community box to the selected device: the old community now
            // gets no reply and the new one does.
            Assert.Contains("Timeout", Get("public", "1.3.6.1.2.1.1.1.0"));
            Assert.Contains("Sample router, simulated", Get("private", "1.3.6.1.2.1.1.1.0"));
            // Clearing the V2 check box makes the device ignore v2c requests, as the timeout
            // shows.
            Field<CheckBox>(form, "V2checkBox").Checked = false;
            Assert.Contains("Timeout", Get("private", "1.3.6.1.2.1.1.1.0"));

            // The refresh timer's handler is called directly; of the four gets sent so far, two
            // were answered, and the panel shows 2.
            Call(form, "TimerUpdate_Elapsed", null, null);
            Assert.Equal("Get Count: 2", Field<StatusBarPanel>(form, "StatusBarPanelGetCount").Text);
            Click(form, "MenuItemSaveStatistics_Click");
            Assert.Contains("GetCount=\"2\"", File.ReadAllText(Path.Combine(Dir, "Statistics.xml")));
            // Reset All puts the counters back to zero, which the next refresh shows.
            Click(form, "MenuItemResetAll_Click");
            Call(form, "TimerUpdate_Elapsed", null, null);
            Assert.Equal("Get Count: 0", Field<StatusBarPanel>(form, "StatusBarPanelGetCount").Text);

            Click(form, "ButtonStopAll_Click");
            Assert.Equal("STOPPED", status.Text);
            // After Stop All the device does not answer, even with v2c enabled again and the right
            // community.
            Field<CheckBox>(form, "V2checkBox").Checked = true;
            Assert.Contains("Timeout", Get("private", "1.3.6.1.2.1.1.1.0"));
            Click(form, "ButtonRemove_Click");
            Assert.Equal(0, Devices(form).Items.Count);
            Close(form);
        }
    
        [Fact]
        public void VariableTabEditsWhatTheDeviceAnswers()
        {
            var form = Open();
            LoadAndSimulate(form);
            Click(form, "ButtonStart_Click");
            // Tab 1 holds the variable editor.
            Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
            var oid = Field<ComboBox>(form, "ComboBoxOID");
            oid.Text = "1.3.6.1.2.1.9.9.0";
            // An OID missing from the dump and a malformed one each give their own message box.
            Assert.Equal(new[] { "OID: 1.3.6.1.2.1.9.9.0\nNot found." }, Answering(() => Click(form, "ButtonEdit_Click")));
            oid.Text = "1.3..6";
            Assert.Equal(new[] { "Invalid OID format." }, Answering(() => Click(form, "ButtonEdit_Click")));

            // A leading dot is accepted; the history keeps the OID without it, as the check on
            // oid.Items[0] shows.
            oid.Text = ".1.3.6.1.2.1.1.5.0";
            Click(form, "ButtonEdit_Click");
            Assert.Equal("VALUE SET", Field<ComboBox>(form, "ComboBoxValueType").Text);
            var values = Field<ListView>(form, "ListViewValueSetValues");
            Assert.Equal(new[] { "router-a", "router-b" }, values.Items.Cast<ListViewItem>().Select(i => i.Text));
            Field<CheckBox>(form, "CheckBoxProbabilistic").CheckState = CheckState.Checked;	// as a click does (Mono raises CheckStateChanged for it only)
            // Apply stays disabled after router-c (weight 60) is added and becomes enabled once
            // router-d brings the added weights to 60 + 40 = 100.
            foreach (var added in new[] { new { Value = "router-c", Weight = 60 }, new { Value = "router-d", Weight = 40 } })
            {
                Assert.False(Field<Button>(form, "ButtonApply").Enabled);
                Answering(() => Click(form, "ButtonAddValue_Click"), answer: edit =>
                {
                    ((FormValueEdition)edit).Value = added.Value;
                    ((FormValueEdition)edit).Weight = added.Weight;
                    edit.DialogResult = DialogResult.OK;
                });
            }
            Assert.True(Field<Button>(form, "ButtonApply").Enabled);
            // Each pass removes row 0, so the two passes drop router-a and then router-b, which
            // has moved up.
            for (int i = 0; i < 2; i++)
            {
                values.Items[0].Selected = true;
                Click(form, "ButtonRemoveValue_Click");
            }
            Click(form, "ButtonApply_Click");
            // Only router-c and router-d remain, so each of five answers from the running device
            // must be one of them.
            for (int i = 0; i < 5; i++)
                Assert.Matches("STRING: \"router-[cd]\"", Get("public", "1.3.6.1.2.1.1.5.0"));
            Assert.Equal("1.3.6.1.2.1.1.5.0", oid.Items[0]);

            // The Validating handler is called directly: with MayBeHexa false, 12a disables Accept
            // and 12 enables it again.
            var edition = new FormValueEdition { MayBeHexa = false };
            edition.Show();
            var text = Field<TextBox>(edition, "TextBoxValue");
            text.Text = "12a";
            Call(edition, "TextBoxValue_Validating", text, new System.ComponentModel.CancelEventArgs());
            Assert.False(Field<Button>(edition, "ButtonAccept").Enabled);
            text.Text = "12";
            Call(edition, "TextBoxValue_Validating", text, new System.ComponentModel.CancelEventArgs());
            Assert.True(Field<Button>(edition, "ButtonAccept").Enabled);
            edition.Close();

            Select(Field<GlacialList>(form, "ListViewLoadedDumps"), 0);
            // Saving writes the user's copy of the dump under Users, which now holds the added
            // value.
            Click(form, "ButtonSaveDump_Click");
            Assert.Contains("router-c", File.ReadAllText(Path.Combine(Dir, "Users", SimulatorTests.User, "SNMP Dumps", "SampleRouter.xml")));
            Close(form);
        }

        [Fact]
        public void SavedConfigurationBringsBackRunningDevices()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var form = Open();
            LoadAndSimulate(form);
            Click(form, "ButtonStart_Click");
            Call(form, "SaveConfiguration", file);
            Close(form);
            // Closing removed the device, so nothing answers until the saved configuration is
            // opened.
            Assert.Contains("Timeout", Get("public", "1.3.6.1.2.1.1.1.0"));

            var again = Open(file);
            // The device comes back running, not just listed.
            Assert.Equal("RUNNING", Devices(again).Items[0].SubItems[2].Text);
            Assert.Contains("Sample router, simulated", Get("public", "1.3.6.1.2.1.1.1.0"));
            Close(again);
            File.Delete(file);
        }

        [Fact]
        public void LogLevelChangesTheLogAndStaysForTheNextStart()
        {
            var form = Open();
            var level = Field<NumericUpDown>(form, "NumericUpDownLogLevel");
            try
            {
                // After the change, a line written with a [5] prefix reaches the log file named
                // after the executable.
                level.Value = 5;
                Console.Out.WriteLine("[5]kept at level five");
                Assert.Contains("kept at level five", File.ReadAllText(Application.ExecutablePath + ".log"));
                // read at the next start (this process keeps the settings it read)
                Assert.Contains("<add key=\"LogLevel\" value=\"5\" />", File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
            }
            finally
            {
                // Reset to 3 because the start-up test expects that value, and the setting is kept
                // in the configuration file.
                Field<NumericUpDown>(form, "NumericUpDownLogLevel").Value = 3;
                Close(form);
            }
        }

        [Fact]
        public void ClosingAsksAboutModifiedDumpsAndDevicesAndTheTrayIconShowsTheWindow()
        {
            var form = Open();
            LoadAndSimulate(form);
            form.Hide();	// as minimizing does: with no window manager under Xvfb a window cannot be minimized
            // Double-clicking the tray icon shows the window again in the normal state.
            Click(form, "_notifyIcon_DoubleClick");
            Assert.True(form.Visible);
            Assert.Equal(FormWindowState.Normal, form.WindowState);

            // Editing and applying a new value marks the sample dump as modified.
            Field<ComboBox>(form, "ComboBoxOID").Text = "1.3.6.1.2.1.1.7.0";
            Click(form, "ButtonEdit_Click");
            Field<TextBox>(form, "TextBoxValue").Text = "12";
            Click(form, "ButtonApply_Click");
            // Closing asks two questions in no fixed order, so they are sorted by first character;
            // answering No leaves the window and its tray icon visible.
            List<string> asked = Answering(form.Close, DialogResult.No);
            Assert.Equal(new[] { "Actually there are devices running.\nAre you sure you want close the application?",
                "Sample Router was modified,\nDo you want to save the modifications?." }, asked.OrderBy(t => t[0]));
            Assert.True(form.Visible);
            var trayIcon = Field<NotifyIcon>(form, "_notifyIcon");
            Assert.True(trayIcon.Visible);

            // Saved on Yes though no dump is selected
            Select(Field<GlacialList>(form, "ListViewLoadedDumps"), -1);
            // With the devices gone, only the modified-dump question remains; Yes saves the dump
            // and lets the window close.
            Click(form, "ButtonRemoveAll_Click");
            Assert.Equal(new[] { "Sample Router was modified,\nDo you want to save the modifications?." }, Answering(form.Close, DialogResult.Yes));
            form.Dispose();
            Assert.Contains("value=\"12\"", File.ReadAllText(Path.Combine(Dir, "Users", SimulatorTests.User, "SNMP Dumps", "SampleRouter.xml")));
            Assert.False(trayIcon.Visible);	// left visible, its finalizer hangs the ending process under Mono
        }
    }
}
