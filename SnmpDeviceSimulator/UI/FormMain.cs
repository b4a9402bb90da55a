/*
 * Main window of an SNMP device simulator, built around one shared DeviceSimulator that every
 * handler queries and changes. At start, Main checks for other running copies and reads the
 * command-line flags, then runs the form; FormMain_Load reads the user name and log level from the
 * application settings, fills the repository lists, restores recent OIDs and applies any
 * configuration file given. From the repository, dumps are loaded per user under the key
 * "user|category|model", simulated devices are created on chosen IP addresses, and single OIDs are
 * edited and written back to the selected dump. On closing, modified dumps can be saved and the
 * recent OID list is written to disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GlacialComponents.Controls;
using Solderex.Tools.UIComponents;
using Solderex.Tools.SnmpDeviceSimulator.DataStructures;
using Solderex.Tools.SnmpDeviceSimulator.UI;
using Solderex.Tools.SnmpDeviceSimulator.Utilities;
using Solderex.Tools.SnmpDeviceSimulator.Properties;

namespace Solderex.Tools.SnmpDeviceSimulator.UI
{
	/// <summary>
	/// Main window of the SNMP device simulator.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cap checked by MaxNumDevicesReached against the simulator's SimulatedDevices count, and
		/// only while VerifyMaxDevices is true; with 15, no device is added once 15 exist.
		/// </summary>
		private const int		MAX_NUM_DEVICES			= 15;
		private const string	MAX_DEVICES_REACHED_MSG	= "Maximun number of devices reached";
		/// <summary>
		/// Texts shown in the Status column; RUNNING is also compared with the Status attribute
		/// read back by LoadConfiguration.
		/// </summary>
		private const string	RUNNING					= "RUNNING";
		private const string	STOPPED					= "STOPPED";

		/// <summary>
		/// Set by Main from the arguments before the form is created, so every handler sees the
		/// final value; the argument "not_verify_max_devices" turns the cap off.
		/// </summary>
		public static bool VerifyMaxDevices = true;

		/// <summary>
		/// Used by LoadDump to place the progress bar into a grid cell through Invoke when the
		/// caller is not on the list's thread.
		/// </summary>
		protected delegate void AddProgressBarToListViewDelegate( ProgressBar progressBar, GLItem lvi );
		/// <summary>
		/// Lets LoadSNMPDumpThreadSafe marshal the parameterless LoadSNMPDump onto the UI thread.
		/// </summary>
		private delegate void LoadSNMPDumpCallback();

		private SplitContainer _splitContainer;
		private Panel PanelDumpManagement;
		private GroupBox GroupBoxLoadedDumps;
		private GroupBox GroupBoxRepository;
		private GroupBox GroupBoxModels;
		private ListBox ListBoxModels;
		private Button ButtonAddDeviceDump;
		private ProgressBar ProgressBarLoadDevice;
		private GroupBox GroupBoxCategory;
		private Button ButtonSaveDump;
		private Button ButtonUnloadDump;
		private Button ButtonLoadDump;
		private Panel PanelLogControl;
		private Label label1;
		private NumericUpDown NumericUpDownLogLevel;
		private StatusBar statusBar1;
		private StatusBarPanel StatusBarPanelIP;
		private StatusBarPanel StatusBarPanelGetCount;
		private StatusBarPanel StatusBarPanelGetNextCount;
		private StatusBarPanel StatusBarPanelTotal;
		private TabControl tabControl1;
		private TabPage TabPageConfiguration;
		private Panel PanelControls;
		private Button ButtonPropagate;
		private Button ButtonRemoveAll;
		private Button ButtonRemove;
		private Button ButtonStopAll;
		private Button ButtonStartAll;
		private Button ButtonExportGets;
		private Label label2;
		private CheckBox V2checkBox;
		private CheckBox V1checkBox;
		private TextBox TextBoxCommunityString;
		private Label LabelCommunityString;
		private Button ButtonStop;
		private Button ButtonStart;
		private TabPage TabPageVariableEdition;
		private GroupBox GroupBoxBrowse;
		private GroupBox GroupBoxEdit;
		private Panel PanelBottomEdit;
		private Button ButtonClose;
		private Button ButtonApply;
		private GroupBox GroupBoxSetupValueSet;
		private ListView ListViewValueSetValues;
		private Panel PanelProbabilistic;
		private CheckBox CheckBoxProbabilistic;
		private Panel panel1;
		private Button ButtonAddValue;
		private Button ButtonEditValue;
		private Button ButtonRemoveValue;
		private GroupBox GroupBoxSetupValueRange;
		private TextBox TextBoxVariation;
		private TextBox TextBoxCountAverage;
		private TextBox TextBoxLow;
		private CheckBox CheckBoxIncremental;
		private TextBox TextBoxHigh;
		private Label LabelVariation;
		private Label LabelCountAverage;
		private Label LabelLow;
		private Label LabelHigh;
		private GroupBox GroupBoxSetupValue;
		private TextBox TextBoxValue;
		private CheckBox CheckBoxValueHexa;
		private GroupBox GroupBoxTop;
		private Label LabelValueType;
		private Label LabelSyntax;
		private GroupBox GroupBoxSearch;
		private Panel PanelEditDisable;
		private Button ButtonDisable;
		private Button ButtonEdit;
		private ColumnHeader ColumnHeaderValue;
		private ColumnHeader ColumnHeaderWeight;
		private ColumnHeader ColumnHeaderHexa;
		/// <summary>
		/// Column 0 holds the category and column 1 the model; handlers read SubItems[0] and
		/// SubItems[1] as the category and model that, with UserName, identify a loaded dump.
		/// </summary>
		private GlacialList ListViewLoadedDumps;
		private FlatComboBox ComboBoxOID;
		private FlatComboBox ComboBoxCategory;
		private FlatComboBox ComboBoxValueType;
		private FlatComboBox ComboBoxSyntax;
		private OpenFileDialog _openFileDialogAddDevice;
		private ContextMenu ContextMenuSNMPDumps;
		private MenuItem MenuItemSimulateDevice;
		private MenuItem menuItem2;
		private MenuItem MenuItemUnloadSNMPDump;
		private ContextMenu ContextMenuDevices;
		private MenuItem MenuItemStart;
		private MenuItem MenuItemStartAll;
		private MenuItem MenuItemStop;
		private MenuItem MenuItemStopAll;
		private MenuItem menuItem3;
		private MenuItem MenuItemRemove;
		private MenuItem MenuItemRemoveAll;
		private MenuItem MenuItemExportGets;
		private MenuItem menuItem9;
		private MenuItem MenuItemReset;
		private MenuItem MenuItemResetAll;
		private MenuItem menuItem1;
		private MenuItem MenuItemSaveStatistics;
		private MenuItem MenuItemSeparator;
		/// <summary>
		/// Columns are model, IP address, status and community; SubItems[1], the IP, is the key
		/// passed to every simulator call for a device.
		/// </summary>
		private GlacialList ListViewDevices;
		/// <summary>
		/// SynchronizingObject is the form, so Elapsed is raised on the UI thread and may touch
		/// controls directly; the interval is left at the default of this timer type.
		/// </summary>
		private System.Timers.Timer TimerUpdate;
		private Button _btnSaveConfiguration;
		private Button _btnLoadConfiguration;
		private SaveFileDialog _saveFileDialog;
		private NotifyIcon _notifyIcon;
		private Panel _pnlLogo;
		private PictureBox _pictureBox;
		private Panel _pnlAddRemDump;
		private Button ButtonRemoveDeviceDump;
		private IContainer components;
		/// <summary>
		/// Filled from the "confFile=" argument by Main; FormMain_Load loads it only when it is not
		/// empty.
		/// </summary>
		private string _configFile;
		private PictureBox _picBoxHelp;

		public string ConfigFile
		{
			get { return _configFile; }
			set { _configFile = value; }
		}

		/// <summary>
		/// Its LogLevel is set from the application settings on load and from the log-level control
		/// afterwards.
		/// </summary>
		LogFileWriter	MyLog			= new LogFileWriter(1,5);
		/// <summary>
		/// Set to the current directory on load, not the executable's folder; the RecentOIDs file,
		/// Statistics.xml and the help file are all resolved against it.
		/// </summary>
		string			ApplicationPath	= "";
		/// <summary>
		/// The single simulator instance that holds dumps, devices and request counters for this
		/// window.
		/// </summary>
		DeviceSimulator TheSnmpDeviceSimulator = new DeviceSimulator();

		/// <summary>
		/// Set by ButtonEdit_Click, with any leading dot already removed; ButtonApply_Click writes
		/// to this OID whatever the OID box holds at that moment.
		/// </summary>
		string	CurrentEditingOID	= "";
		/// <summary>
		/// Read from the UserName application setting; it selects which loaded dumps and devices
		/// are shown and forms the first part of each dump key.
		/// </summary>
		string	UserName			= "";

		public FormMain()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds and lays out the controls and wires their events. Several controls share a
		/// handler: the V1 and V2 boxes and the community text box all call
		/// V1checkBox_CheckedChanged, so typing a community string updates the selected devices at
		/// once; the syntax and value-type combos both call ComboBoxValueType_SelectedIndexChanged;
		/// the context menu items reuse the button handlers. Both Closing and FormClosing are
		/// subscribed, to FormMain_Closing and FormMain_FormClosing.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			GLColumn glColumn1 = new GLColumn();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
			GLColumn glColumn2 = new GLColumn();
			GLColumn glColumn3 = new GLColumn();
			GLColumn glColumn4 = new GLColumn();
			GLColumn glColumn5 = new GLColumn();
			GLColumn glColumn6 = new GLColumn();
			_splitContainer = new SplitContainer();
			PanelDumpManagement = new Panel();
			GroupBoxLoadedDumps = new GroupBox();
			ListViewLoadedDumps = new GlacialList();
			ContextMenuSNMPDumps = new ContextMenu();
			MenuItemSimulateDevice = new MenuItem();
			menuItem2 = new MenuItem();
			MenuItemUnloadSNMPDump = new MenuItem();
			_pnlLogo = new Panel();
			_pictureBox = new PictureBox();
			GroupBoxRepository = new GroupBox();
			GroupBoxModels = new GroupBox();
			ListBoxModels = new ListBox();
			_pnlAddRemDump = new Panel();
			ButtonRemoveDeviceDump = new Button();
			ButtonAddDeviceDump = new Button();
			ProgressBarLoadDevice = new ProgressBar();
			GroupBoxCategory = new GroupBox();
			ComboBoxCategory = new FlatComboBox();
			ButtonSaveDump = new Button();
			ButtonUnloadDump = new Button();
			ButtonLoadDump = new Button();
			tabControl1 = new TabControl();
			TabPageConfiguration = new TabPage();
			ListViewDevices = new GlacialList();
			ContextMenuDevices = new ContextMenu();
			MenuItemStart = new MenuItem();
			MenuItemStartAll = new MenuItem();
			MenuItemStop = new MenuItem();
			MenuItemStopAll = new MenuItem();
			menuItem3 = new MenuItem();
			MenuItemRemove = new MenuItem();
			MenuItemRemoveAll = new MenuItem();
			menuItem9 = new MenuItem();
			MenuItemReset = new MenuItem();
			MenuItemResetAll = new MenuItem();
			menuItem1 = new MenuItem();
			MenuItemSaveStatistics = new MenuItem();
			MenuItemSeparator = new MenuItem();
			MenuItemExportGets = new MenuItem();
			PanelControls = new Panel();
			ButtonPropagate = new Button();
			ButtonRemoveAll = new Button();
			ButtonExportGets = new Button();
			ButtonRemove = new Button();
			ButtonStopAll = new Button();
			ButtonStartAll = new Button();
			label2 = new Label();
			V2checkBox = new CheckBox();
			V1checkBox = new CheckBox();
			TextBoxCommunityString = new TextBox();
			LabelCommunityString = new Label();
			ButtonStop = new Button();
			ButtonStart = new Button();
			TabPageVariableEdition = new TabPage();
			GroupBoxBrowse = new GroupBox();
			GroupBoxEdit = new GroupBox();
			PanelBottomEdit = new Panel();
			ButtonClose = new Button();
			ButtonApply = new Button();
			GroupBoxSetupValueSet = new GroupBox();
			ListViewValueSetValues = new ListView();
			ColumnHeaderValue = new ColumnHeader();
			ColumnHeaderWeight = new ColumnHeader();
			ColumnHeaderHexa = new ColumnHeader();
			PanelProbabilistic = new Panel();
			CheckBoxProbabilistic = new CheckBox();
			panel1 = new Panel();
			ButtonAddValue = new Button();
			ButtonEditValue = new Button();
			ButtonRemoveValue = new Button();
			GroupBoxSetupValueRange = new GroupBox();
			TextBoxVariation = new TextBox();
			TextBoxCountAverage = new TextBox();
			TextBoxLow = new TextBox();
			CheckBoxIncremental = new CheckBox();
			TextBoxHigh = new TextBox();
			LabelVariation = new Label();
			LabelCountAverage = new Label();
			LabelLow = new Label();
			LabelHigh = new Label();
			GroupBoxSetupValue = new GroupBox();
			TextBoxValue = new TextBox();
			CheckBoxValueHexa = new CheckBox();
			GroupBoxTop = new GroupBox();
			ComboBoxSyntax = new FlatComboBox();
			ComboBoxValueType = new FlatComboBox();
			LabelValueType = new Label();
			LabelSyntax = new Label();
			GroupBoxSearch = new GroupBox();
			PanelEditDisable = new Panel();
			ComboBoxOID = new FlatComboBox();
			ButtonDisable = new Button();
			ButtonEdit = new Button();
			PanelLogControl = new Panel();
			_picBoxHelp = new PictureBox();
			_btnSaveConfiguration = new Button();
			_btnLoadConfiguration = new Button();
			label1 = new Label();
			NumericUpDownLogLevel = new NumericUpDown();
			statusBar1 = new StatusBar();
			StatusBarPanelIP = new StatusBarPanel();
			StatusBarPanelGetCount = new StatusBarPanel();
			StatusBarPanelGetNextCount = new StatusBarPanel();
			StatusBarPanelTotal = new StatusBarPanel();
			_openFileDialogAddDevice = new OpenFileDialog();
			TimerUpdate = new System.Timers.Timer();
			_saveFileDialog = new SaveFileDialog();
			_notifyIcon = new NotifyIcon(components);
			_splitContainer.Panel1.SuspendLayout();
			_splitContainer.Panel2.SuspendLayout();
			_splitContainer.SuspendLayout();
			PanelDumpManagement.SuspendLayout();
			GroupBoxLoadedDumps.SuspendLayout();
			_pnlLogo.SuspendLayout();
			((ISupportInitialize)_pictureBox).BeginInit();
			GroupBoxRepository.SuspendLayout();
			GroupBoxModels.SuspendLayout();
			_pnlAddRemDump.SuspendLayout();
			GroupBoxCategory.SuspendLayout();
			tabControl1.SuspendLayout();
			TabPageConfiguration.SuspendLayout();
			PanelControls.SuspendLayout();
			TabPageVariableEdition.SuspendLayout();
			GroupBoxEdit.SuspendLayout();
			PanelBottomEdit.SuspendLayout();
			GroupBoxSetupValueSet.SuspendLayout();
			PanelProbabilistic.SuspendLayout();
			panel1.SuspendLayout();
			GroupBoxSetupValueRange.SuspendLayout();
			GroupBoxSetupValue.SuspendLayout();
			GroupBoxTop.SuspendLayout();
			GroupBoxSearch.SuspendLayout();
			PanelEditDisable.SuspendLayout();
			PanelLogControl.SuspendLayout();
			((ISupportInitialize)_picBoxHelp).BeginInit();
			((ISupportInitialize)NumericUpDownLogLevel).BeginInit();
			((ISupportInitialize)StatusBarPanelIP).BeginInit();
			((ISupportInitialize)StatusBarPanelGetCount).BeginInit();
			((ISupportInitialize)StatusBarPanelGetNextCount).BeginInit();
			((ISupportInitialize)StatusBarPanelTotal).BeginInit();
			((ISupportInitialize)TimerUpdate).BeginInit();
			this.SuspendLayout();
			//
			// _splitContainer
			//
			_splitContainer.Dock = DockStyle.Fill;
			_splitContainer.FixedPanel = FixedPanel.Panel1;
			_splitContainer.IsSplitterFixed = true;
			_splitContainer.Location = new Point(0, 0);
			_splitContainer.Name = "_splitContainer";
			_splitContainer.Panel1.Controls.Add(PanelDumpManagement);
			_splitContainer.Panel2.Controls.Add(tabControl1);
			_splitContainer.Panel2.Controls.Add(PanelLogControl);
			_splitContainer.Size = new Size(792, 644);
			_splitContainer.SplitterDistance = 277;
			_splitContainer.TabIndex = 0;
			//
			// PanelDumpManagement
			//
			PanelDumpManagement.Controls.Add(GroupBoxLoadedDumps);
			PanelDumpManagement.Controls.Add(_pnlLogo);
			PanelDumpManagement.Controls.Add(GroupBoxRepository);
			PanelDumpManagement.Dock = DockStyle.Fill;
			PanelDumpManagement.Location = new Point(0, 0);
			PanelDumpManagement.Name = "PanelDumpManagement";
			PanelDumpManagement.Size = new Size(277, 644);
			PanelDumpManagement.TabIndex = 5;
			//
			// GroupBoxLoadedDumps
			//
			GroupBoxLoadedDumps.Controls.Add(ListViewLoadedDumps);
			GroupBoxLoadedDumps.Dock = DockStyle.Fill;
			GroupBoxLoadedDumps.Location = new Point(0, 105);
			GroupBoxLoadedDumps.Name = "GroupBoxLoadedDumps";
			GroupBoxLoadedDumps.Size = new Size(277, 315);
			GroupBoxLoadedDumps.TabIndex = 1;
			GroupBoxLoadedDumps.TabStop = false;
			GroupBoxLoadedDumps.Text = "Loaded dumps";
			//
			// ListViewLoadedDumps
			//
			ListViewLoadedDumps.AllowColumnResize = true;
			ListViewLoadedDumps.AllowMultiselect = false;
			ListViewLoadedDumps.AlternateBackground = Color.DarkGreen;
			ListViewLoadedDumps.AlternatingColors = false;
			ListViewLoadedDumps.AutoHeight = true;
			ListViewLoadedDumps.AutoSort = true;
			ListViewLoadedDumps.BackColor = SystemColors.ControlLightLight;
			glColumn1.ActiveControlItems = (ArrayList)resources.GetObject("glColumn1.ActiveControlItems");
			glColumn1.ControlType = ColumnControlTypes.None;
			glColumn1.ImageIndex = -1;
			glColumn1.LastSortState = ColumnSortState.Ascending;
			glColumn1.Name = "ColumnDumpCategory";
			glColumn1.Text = "Category";
			glColumn1.TextAlignment = ContentAlignment.MiddleLeft;
			glColumn1.Width = 108;
			glColumn2.ActiveControlItems = (ArrayList)resources.GetObject("glColumn2.ActiveControlItems");
			glColumn2.ControlType = ColumnControlTypes.None;
			glColumn2.ImageIndex = -1;
			glColumn2.LastSortState = ColumnSortState.Ascending;
			glColumn2.Name = "ColumnDumpModel";
			glColumn2.Text = "Model";
			glColumn2.TextAlignment = ContentAlignment.MiddleLeft;
			glColumn2.Width = 158;
			ListViewLoadedDumps.Columns.AddRange(new GLColumn[] { glColumn1, glColumn2 });
			ListViewLoadedDumps.ContextMenu = ContextMenuSNMPDumps;
			ListViewLoadedDumps.Dock = DockStyle.Fill;
			ListViewLoadedDumps.FocusedItem = null;
			ListViewLoadedDumps.FullRowSelect = true;
			ListViewLoadedDumps.GLGridLines = GLGridStyles.gridSolid;
			ListViewLoadedDumps.GridColor = Color.Gray;
			ListViewLoadedDumps.HeaderHeight = 18;
			ListViewLoadedDumps.HeaderStyle = GLHeaderStyles.Normal;
			ListViewLoadedDumps.HeaderVisible = true;
			ListViewLoadedDumps.HeaderWordWrap = false;
			ListViewLoadedDumps.HotColumnIndex = -1;
			ListViewLoadedDumps.HotItemIndex = -1;
			ListViewLoadedDumps.HotTracking = false;
			ListViewLoadedDumps.HotTrackingColor = Color.LightGray;
			ListViewLoadedDumps.ImageList = null;
			ListViewLoadedDumps.ItemHeight = 17;
			ListViewLoadedDumps.ItemWordWrap = false;
			ListViewLoadedDumps.Location = new Point(3, 16);
			ListViewLoadedDumps.MaxHeight = 17;
			ListViewLoadedDumps.Name = "ListViewLoadedDumps";
			ListViewLoadedDumps.SelectedTextColor = Color.White;
			ListViewLoadedDumps.SelectionColor = SystemColors.Highlight;
			ListViewLoadedDumps.ShowBorder = true;
			ListViewLoadedDumps.ShowFocusRect = false;
			ListViewLoadedDumps.Size = new Size(271, 296);
			ListViewLoadedDumps.SortIndex = 0;
			ListViewLoadedDumps.SuperFlatHeaderColor = Color.White;
			ListViewLoadedDumps.TabIndex = 0;
			ListViewLoadedDumps.Text = "glacialList1";
			//
			// ContextMenuSNMPDumps
			//
			ContextMenuSNMPDumps.MenuItems.AddRange(new MenuItem[] {
				MenuItemSimulateDevice,
				menuItem2,
				MenuItemUnloadSNMPDump});
			ContextMenuSNMPDumps.Popup += new EventHandler(ContextMenuSNMPDumps_Popup);
			//
			// MenuItemSimulateDevice
			//
			MenuItemSimulateDevice.Index = 0;
			MenuItemSimulateDevice.Text = "Simulate Device ...";
			MenuItemSimulateDevice.Click += new EventHandler(MenuItemSimulateDevice_Click);
			//
			// menuItem2
			//
			menuItem2.Index = 1;
			menuItem2.Text = "-";
			//
			// MenuItemUnloadSNMPDump
			//
			MenuItemUnloadSNMPDump.Index = 2;
			MenuItemUnloadSNMPDump.Text = "Unload SNMP Dump";
			MenuItemUnloadSNMPDump.Click += new EventHandler(ButtonUnloadDump_Click);
			//
			// _pnlLogo
			//
			_pnlLogo.Controls.Add(_pictureBox);
			_pnlLogo.Dock = DockStyle.Top;
			_pnlLogo.Location = new Point(0, 0);
			_pnlLogo.Name = "_pnlLogo";
			_pnlLogo.Size = new Size(277, 105);
			_pnlLogo.TabIndex = 3;
			//
			// _pictureBox
			//
			_pictureBox.BorderStyle = BorderStyle.Fixed3D;
			_pictureBox.Cursor = Cursors.Hand;
			_pictureBox.Dock = DockStyle.Fill;
			_pictureBox.Image = Resources.logo1;
			_pictureBox.Location = new Point(0, 0);
			_pictureBox.Name = "_pictureBox";
			_pictureBox.Size = new Size(277, 105);
			_pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			_pictureBox.TabIndex = 0;
			_pictureBox.TabStop = false;
			_pictureBox.Click += new EventHandler(_pictureBox_Click);
			//
			// GroupBoxRepository
			//
			GroupBoxRepository.Controls.Add(GroupBoxModels);
			GroupBoxRepository.Controls.Add(ProgressBarLoadDevice);
			GroupBoxRepository.Controls.Add(GroupBoxCategory);
			GroupBoxRepository.Dock = DockStyle.Bottom;
			GroupBoxRepository.Location = new Point(0, 420);
			GroupBoxRepository.Name = "GroupBoxRepository";
			GroupBoxRepository.Size = new Size(277, 224);
			GroupBoxRepository.TabIndex = 2;
			GroupBoxRepository.TabStop = false;
			GroupBoxRepository.Text = "Repository";
			//
			// GroupBoxModels
			//
			GroupBoxModels.Controls.Add(ListBoxModels);
			GroupBoxModels.Controls.Add(_pnlAddRemDump);
			GroupBoxModels.Dock = DockStyle.Fill;
			GroupBoxModels.Location = new Point(3, 88);
			GroupBoxModels.Name = "GroupBoxModels";
			GroupBoxModels.Size = new Size(271, 133);
			GroupBoxModels.TabIndex = 1;
			GroupBoxModels.TabStop = false;
			GroupBoxModels.Text = "Models";
			//
			// ListBoxModels
			//
			ListBoxModels.BorderStyle = BorderStyle.FixedSingle;
			ListBoxModels.Dock = DockStyle.Fill;
			ListBoxModels.Location = new Point(3, 16);
			ListBoxModels.Name = "ListBoxModels";
			ListBoxModels.Size = new Size(265, 80);
			ListBoxModels.TabIndex = 2;
			//
			// _pnlAddRemDump
			//
			_pnlAddRemDump.Controls.Add(ButtonRemoveDeviceDump);
			_pnlAddRemDump.Controls.Add(ButtonAddDeviceDump);
			_pnlAddRemDump.Dock = DockStyle.Bottom;
			_pnlAddRemDump.Location = new Point(3, 101);
			_pnlAddRemDump.Name = "_pnlAddRemDump";
			_pnlAddRemDump.Size = new Size(265, 29);
			_pnlAddRemDump.TabIndex = 3;
			//
			// ButtonRemoveDeviceDump
			//
			ButtonRemoveDeviceDump.FlatStyle = FlatStyle.Popup;
			ButtonRemoveDeviceDump.Location = new Point(127, 6);
			ButtonRemoveDeviceDump.Name = "ButtonRemoveDeviceDump";
			ButtonRemoveDeviceDump.Size = new Size(135, 20);
			ButtonRemoveDeviceDump.TabIndex = 2;
			ButtonRemoveDeviceDump.Text = "Remove Device Dump...";
			ButtonRemoveDeviceDump.Click += new EventHandler(ButtonRemoveDeviceDump_Click);
			//
			// ButtonAddDeviceDump
			//
			ButtonAddDeviceDump.FlatStyle = FlatStyle.Popup;
			ButtonAddDeviceDump.Location = new Point(3, 6);
			ButtonAddDeviceDump.Name = "ButtonAddDeviceDump";
			ButtonAddDeviceDump.Size = new Size(116, 20);
			ButtonAddDeviceDump.TabIndex = 1;
			ButtonAddDeviceDump.Text = "Add Device Dump...";
			ButtonAddDeviceDump.Click += new EventHandler(ButtonAddDeviceDump_Click);
			//
			// ProgressBarLoadDevice
			//
			ProgressBarLoadDevice.Dock = DockStyle.Top;
			ProgressBarLoadDevice.Location = new Point(3, 80);
			ProgressBarLoadDevice.Name = "ProgressBarLoadDevice";
			ProgressBarLoadDevice.Size = new Size(271, 8);
			ProgressBarLoadDevice.TabIndex = 2;
			//
			// GroupBoxCategory
			//
			GroupBoxCategory.Controls.Add(ComboBoxCategory);
			GroupBoxCategory.Controls.Add(ButtonSaveDump);
			GroupBoxCategory.Controls.Add(ButtonUnloadDump);
			GroupBoxCategory.Controls.Add(ButtonLoadDump);
			GroupBoxCategory.Dock = DockStyle.Top;
			GroupBoxCategory.Location = new Point(3, 16);
			GroupBoxCategory.Name = "GroupBoxCategory";
			GroupBoxCategory.Size = new Size(271, 64);
			GroupBoxCategory.TabIndex = 0;
			GroupBoxCategory.TabStop = false;
			GroupBoxCategory.Text = "Category:";
			//
			// ComboBoxCategory
			//
			ComboBoxCategory.Dock = DockStyle.Bottom;
			ComboBoxCategory.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBoxCategory.Location = new Point(3, 40);
			ComboBoxCategory.Name = "ComboBoxCategory";
			ComboBoxCategory.Size = new Size(265, 21);
			ComboBoxCategory.TabIndex = 4;
			ComboBoxCategory.SelectedIndexChanged += new EventHandler(ComboBoxCategory_SelectedIndexChanged);
			//
			// ButtonSaveDump
			//
			ButtonSaveDump.FlatStyle = FlatStyle.Popup;
			ButtonSaveDump.Location = new Point(153, 16);
			ButtonSaveDump.Name = "ButtonSaveDump";
			ButtonSaveDump.Size = new Size(64, 21);
			ButtonSaveDump.TabIndex = 2;
			ButtonSaveDump.Text = "Save";
			ButtonSaveDump.Click += new EventHandler(ButtonSaveDump_Click);
			//
			// ButtonUnloadDump
			//
			ButtonUnloadDump.Enabled = false;
			ButtonUnloadDump.FlatStyle = FlatStyle.Popup;
			ButtonUnloadDump.Location = new Point(81, 16);
			ButtonUnloadDump.Name = "ButtonUnloadDump";
			ButtonUnloadDump.Size = new Size(64, 21);
			ButtonUnloadDump.TabIndex = 1;
			ButtonUnloadDump.Text = "Unload";
			ButtonUnloadDump.Click += new EventHandler(ButtonUnloadDump_Click);
			//
			// ButtonLoadDump
			//
			ButtonLoadDump.FlatStyle = FlatStyle.Popup;
			ButtonLoadDump.Location = new Point(9, 16);
			ButtonLoadDump.Name = "ButtonLoadDump";
			ButtonLoadDump.Size = new Size(64, 21);
			ButtonLoadDump.TabIndex = 0;
			ButtonLoadDump.Text = "Load";
			ButtonLoadDump.Click += new EventHandler(ButtonLoadDump_Click);
			//
			// tabControl1
			//
			tabControl1.Controls.Add(TabPageConfiguration);
			tabControl1.Controls.Add(TabPageVariableEdition);
			tabControl1.Dock = DockStyle.Fill;
			tabControl1.Location = new Point(0, 24);
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			tabControl1.Size = new Size(511, 620);
			tabControl1.TabIndex = 8;
			//
			// TabPageConfiguration
			//
			TabPageConfiguration.Controls.Add(ListViewDevices);
			TabPageConfiguration.Controls.Add(PanelControls);
			TabPageConfiguration.Location = new Point(4, 22);
			TabPageConfiguration.Name = "TabPageConfiguration";
			TabPageConfiguration.Size = new Size(503, 594);
			TabPageConfiguration.TabIndex = 1;
			TabPageConfiguration.Text = "Simulation";
			//
			// ListViewDevices
			//
			ListViewDevices.AllowColumnResize = true;
			ListViewDevices.AllowMultiselect = true;
			ListViewDevices.AlternateBackground = Color.DarkGreen;
			ListViewDevices.AlternatingColors = false;
			ListViewDevices.AutoHeight = true;
			ListViewDevices.AutoSort = true;
			ListViewDevices.BackColor = SystemColors.ControlLightLight;
			glColumn3.ActiveControlItems = (ArrayList)resources.GetObject("glColumn3.ActiveControlItems");
			glColumn3.ControlType = ColumnControlTypes.None;
			glColumn3.ImageIndex = -1;
			glColumn3.LastSortState = ColumnSortState.Ascending;
			glColumn3.Name = "ColumnDeviceModel";
			glColumn3.Text = "Model";
			glColumn3.TextAlignment = ContentAlignment.MiddleLeft;
			glColumn3.Width = 130;
			glColumn4.ActiveControlItems = (ArrayList)resources.GetObject("glColumn4.ActiveControlItems");
			glColumn4.ControlType = ColumnControlTypes.None;
			glColumn4.ImageIndex = -1;
			glColumn4.LastSortState = ColumnSortState.Ascending;
			glColumn4.Name = "ColumnDeviceIPAddress";
			glColumn4.Text = "IP Address";
			glColumn4.TextAlignment = ContentAlignment.MiddleLeft;
			glColumn4.Width = 85;
			glColumn5.ActiveControlItems = (ArrayList)resources.GetObject("glColumn5.ActiveControlItems");
			glColumn5.ControlType = ColumnControlTypes.None;
			glColumn5.ImageIndex = -1;
			glColumn5.LastSortState = ColumnSortState.Ascending;
			glColumn5.Name = "ColumnDeviceStatus";
			glColumn5.Text = "Status";
			glColumn5.TextAlignment = ContentAlignment.MiddleLeft;
			glColumn5.Width = 65;
			glColumn6.ActiveControlItems = (ArrayList)resources.GetObject("glColumn6.ActiveControlItems");
			glColumn6.ControlType = ColumnControlTypes.None;
			glColumn6.ImageIndex = -1;
			glColumn6.LastSortState = ColumnSortState.Ascending;
			glColumn6.Name = "ColumnDeviceComunityString";
			glColumn6.Text = "Comunity String";
			glColumn6.TextAlignment = ContentAlignment.MiddleLeft;
			glColumn6.Width = 90;
			ListViewDevices.Columns.AddRange(new GLColumn[] { glColumn3, glColumn4, glColumn5, glColumn6 });
			ListViewDevices.ContextMenu = ContextMenuDevices;
			ListViewDevices.Dock = DockStyle.Fill;
			ListViewDevices.FocusedItem = null;
			ListViewDevices.FullRowSelect = true;
			ListViewDevices.GLGridLines = GLGridStyles.gridSolid;
			ListViewDevices.GridColor = Color.Gray;
			ListViewDevices.HeaderHeight = 18;
			ListViewDevices.HeaderStyle = GLHeaderStyles.Normal;
			ListViewDevices.HeaderVisible = true;
			ListViewDevices.HeaderWordWrap = false;
			ListViewDevices.HotColumnIndex = -1;
			ListViewDevices.HotItemIndex = -1;
			ListViewDevices.HotTracking = false;
			ListViewDevices.HotTrackingColor = Color.LightGray;
			ListViewDevices.ImageList = null;
			ListViewDevices.ItemHeight = 17;
			ListViewDevices.ItemWordWrap = false;
			ListViewDevices.Location = new Point(0, 0);
			ListViewDevices.MaxHeight = 17;
			ListViewDevices.Name = "ListViewDevices";
			ListViewDevices.SelectedTextColor = Color.White;
			ListViewDevices.SelectionColor = SystemColors.Highlight;
			ListViewDevices.ShowBorder = true;
			ListViewDevices.ShowFocusRect = false;
			ListViewDevices.Size = new Size(503, 506);
			ListViewDevices.SortIndex = 0;
			ListViewDevices.SuperFlatHeaderColor = Color.White;
			ListViewDevices.TabIndex = 4;
			ListViewDevices.Text = "glacialList2";
			ListViewDevices.ItemChangedEvent += new GlacialList.ChangedEventHandler(ListViewDevices_ItemChangedEvent);
			//
			// ContextMenuDevices
			//
			ContextMenuDevices.MenuItems.AddRange(new MenuItem[] {
				MenuItemStart,
				MenuItemStartAll,
				MenuItemStop,
				MenuItemStopAll,
				menuItem3,
				MenuItemRemove,
				MenuItemRemoveAll,
				menuItem9,
				MenuItemReset,
				MenuItemResetAll,
				menuItem1,
				MenuItemSaveStatistics,
				MenuItemSeparator,
				MenuItemExportGets});
			ContextMenuDevices.Popup += new EventHandler(ContextMenuDevices_Popup);
			//
			// MenuItemStart
			//
			MenuItemStart.Index = 0;
			MenuItemStart.Text = "Start";
			MenuItemStart.Click += new EventHandler(ButtonStart_Click);
			//
			// MenuItemStartAll
			//
			MenuItemStartAll.Index = 1;
			MenuItemStartAll.Text = "Start all";
			MenuItemStartAll.Click += new EventHandler(ButtonStartAll_Click);
			//
			// MenuItemStop
			//
			MenuItemStop.Index = 2;
			MenuItemStop.Text = "Stop";
			MenuItemStop.Click += new EventHandler(ButtonStop_Click);
			//
			// MenuItemStopAll
			//
			MenuItemStopAll.Index = 3;
			MenuItemStopAll.Text = "Stop all";
			MenuItemStopAll.Click += new EventHandler(ButtonStopAll_Click);
			//
			// menuItem3
			//
			menuItem3.Index = 4;
			menuItem3.Text = "-";
			//
			// MenuItemRemove
			//
			MenuItemRemove.Index = 5;
			MenuItemRemove.Text = "Remove";
			MenuItemRemove.Click += new EventHandler(ButtonRemove_Click);
			//
			// MenuItemRemoveAll
			//
			MenuItemRemoveAll.Index = 6;
			MenuItemRemoveAll.Text = "Remove all";
			MenuItemRemoveAll.Click += new EventHandler(ButtonRemoveAll_Click);
			//
			// menuItem9
			//
			menuItem9.Index = 7;
			menuItem9.Text = "-";
			//
			// MenuItemReset
			//
			MenuItemReset.Index = 8;
			MenuItemReset.Text = "Reset counters";
			MenuItemReset.Click += new EventHandler(MenuItemReset_Click);
			//
			// MenuItemResetAll
			//
			MenuItemResetAll.Index = 9;
			MenuItemResetAll.Text = "Reset all counters";
			MenuItemResetAll.Click += new EventHandler(MenuItemResetAll_Click);
			//
			// menuItem1
			//
			menuItem1.Index = 10;
			menuItem1.Text = "-";
			//
			// MenuItemSaveStatistics
			//
			MenuItemSaveStatistics.Index = 11;
			MenuItemSaveStatistics.Text = "Save statistics";
			MenuItemSaveStatistics.Click += new EventHandler(MenuItemSaveStatistics_Click);
			//
			// MenuItemSeparator
			//
			MenuItemSeparator.Index = 12;
			MenuItemSeparator.Text = "-";
			//
			// MenuItemExportGets
			//
			MenuItemExportGets.Index = 13;
			MenuItemExportGets.Text = "Expot SNMP Gets";
			MenuItemExportGets.Click += new EventHandler(ButtonExportGets_Click);
			//
			// PanelControls
			//
			PanelControls.BorderStyle = BorderStyle.FixedSingle;
			PanelControls.Controls.Add(ButtonPropagate);
			PanelControls.Controls.Add(ButtonRemoveAll);
			PanelControls.Controls.Add(ButtonExportGets);
			PanelControls.Controls.Add(ButtonRemove);
			PanelControls.Controls.Add(ButtonStopAll);
			PanelControls.Controls.Add(ButtonStartAll);
			PanelControls.Controls.Add(label2);
			PanelControls.Controls.Add(V2checkBox);
			PanelControls.Controls.Add(V1checkBox);
			PanelControls.Controls.Add(TextBoxCommunityString);
			PanelControls.Controls.Add(LabelCommunityString);
			PanelControls.Controls.Add(ButtonStop);
			PanelControls.Controls.Add(ButtonStart);
			PanelControls.Dock = DockStyle.Bottom;
			PanelControls.Location = new Point(0, 506);
			PanelControls.Name = "PanelControls";
			PanelControls.Size = new Size(503, 88);
			PanelControls.TabIndex = 3;
			//
			// ButtonPropagate
			//
			ButtonPropagate.FlatStyle = FlatStyle.Popup;
			ButtonPropagate.Location = new Point(240, 24);
			ButtonPropagate.Name = "ButtonPropagate";
			ButtonPropagate.Size = new Size(112, 20);
			ButtonPropagate.TabIndex = 20;
			ButtonPropagate.Text = "Propagate settings";
			ButtonPropagate.Click += new EventHandler(ButtonPropagate_Click);
			//
			// ButtonRemoveAll
			//
			ButtonRemoveAll.FlatStyle = FlatStyle.Popup;
			ButtonRemoveAll.Location = new Point(280, 56);
			ButtonRemoveAll.Name = "ButtonRemoveAll";
			ButtonRemoveAll.Size = new Size(72, 20);
			ButtonRemoveAll.TabIndex = 18;
			ButtonRemoveAll.Text = "Remove All";
			ButtonRemoveAll.Click += new EventHandler(ButtonRemoveAll_Click);
			//
			// ButtonExportGets
			//
			ButtonExportGets.FlatStyle = FlatStyle.Popup;
			ButtonExportGets.Location = new Point(352, 56);
			ButtonExportGets.Name = "ButtonExportGets";
			ButtonExportGets.Size = new Size(105, 20);
			ButtonExportGets.TabIndex = 19;
			ButtonExportGets.Text = "Export SNMP gets";
			ButtonExportGets.Click += new EventHandler(ButtonExportGets_Click);
			//
			// ButtonRemove
			//
			ButtonRemove.FlatStyle = FlatStyle.Popup;
			ButtonRemove.Location = new Point(224, 56);
			ButtonRemove.Name = "ButtonRemove";
			ButtonRemove.Size = new Size(56, 20);
			ButtonRemove.TabIndex = 17;
			ButtonRemove.Text = "Remove";
			ButtonRemove.Click += new EventHandler(ButtonRemove_Click);
			//
			// ButtonStopAll
			//
			ButtonStopAll.FlatStyle = FlatStyle.Popup;
			ButtonStopAll.Location = new Point(168, 56);
			ButtonStopAll.Name = "ButtonStopAll";
			ButtonStopAll.Size = new Size(56, 20);
			ButtonStopAll.TabIndex = 16;
			ButtonStopAll.Text = "Stop All";
			ButtonStopAll.Click += new EventHandler(ButtonStopAll_Click);
			//
			// ButtonStartAll
			//
			ButtonStartAll.FlatStyle = FlatStyle.Popup;
			ButtonStartAll.Location = new Point(112, 56);
			ButtonStartAll.Name = "ButtonStartAll";
			ButtonStartAll.Size = new Size(56, 20);
			ButtonStartAll.TabIndex = 15;
			ButtonStartAll.Text = "Start All";
			ButtonStartAll.Click += new EventHandler(ButtonStartAll_Click);
			//
			// label2
			//
			label2.Location = new Point(160, 8);
			label2.Name = "label2";
			label2.Size = new Size(96, 16);
			label2.TabIndex = 14;
			label2.Text = "SNMP Version:";
			//
			// V2checkBox
			//
			V2checkBox.Checked = true;
			V2checkBox.CheckState = CheckState.Checked;
			V2checkBox.Location = new Point(312, 8);
			V2checkBox.Name = "V2checkBox";
			V2checkBox.Size = new Size(40, 14);
			V2checkBox.TabIndex = 12;
			V2checkBox.Text = "V2";
			V2checkBox.CheckedChanged += new EventHandler(V1checkBox_CheckedChanged);
			//
			// V1checkBox
			//
			V1checkBox.Checked = true;
			V1checkBox.CheckState = CheckState.Checked;
			V1checkBox.Location = new Point(264, 8);
			V1checkBox.Name = "V1checkBox";
			V1checkBox.Size = new Size(40, 14);
			V1checkBox.TabIndex = 11;
			V1checkBox.Text = "V1";
			V1checkBox.CheckedChanged += new EventHandler(V1checkBox_CheckedChanged);
			//
			// TextBoxCommunityString
			//
			TextBoxCommunityString.BorderStyle = BorderStyle.FixedSingle;
			TextBoxCommunityString.Location = new Point(8, 24);
			TextBoxCommunityString.Name = "TextBoxCommunityString";
			TextBoxCommunityString.Size = new Size(224, 20);
			TextBoxCommunityString.TabIndex = 1;
			TextBoxCommunityString.Text = "public";
			TextBoxCommunityString.TextChanged += new EventHandler(V1checkBox_CheckedChanged);
			//
			// LabelCommunityString
			//
			LabelCommunityString.Location = new Point(0, 8);
			LabelCommunityString.Name = "LabelCommunityString";
			LabelCommunityString.Size = new Size(96, 15);
			LabelCommunityString.TabIndex = 0;
			LabelCommunityString.Text = "Community String";
			//
			// ButtonStop
			//
			ButtonStop.FlatStyle = FlatStyle.Popup;
			ButtonStop.Location = new Point(56, 56);
			ButtonStop.Name = "ButtonStop";
			ButtonStop.Size = new Size(56, 20);
			ButtonStop.TabIndex = 3;
			ButtonStop.Text = "Stop";
			ButtonStop.Click += new EventHandler(ButtonStop_Click);
			//
			// ButtonStart
			//
			ButtonStart.FlatStyle = FlatStyle.Popup;
			ButtonStart.Location = new Point(0, 56);
			ButtonStart.Name = "ButtonStart";
			ButtonStart.Size = new Size(56, 20);
			ButtonStart.TabIndex = 2;
			ButtonStart.Text = "Start";
			ButtonStart.Click += new EventHandler(ButtonStart_Click);
			//
			// TabPageVariableEdition
			//
			TabPageVariableEdition.Controls.Add(GroupBoxBrowse);
			TabPageVariableEdition.Controls.Add(GroupBoxEdit);
			TabPageVariableEdition.Controls.Add(GroupBoxSearch);
			TabPageVariableEdition.Location = new Point(4, 22);
			TabPageVariableEdition.Name = "TabPageVariableEdition";
			TabPageVariableEdition.Size = new Size(503, 594);
			TabPageVariableEdition.TabIndex = 0;
			TabPageVariableEdition.Text = "Variable";
			TabPageVariableEdition.Visible = false;
			//
			// GroupBoxBrowse
			//
			GroupBoxBrowse.Dock = DockStyle.Fill;
			GroupBoxBrowse.Location = new Point(0, 520);
			GroupBoxBrowse.Name = "GroupBoxBrowse";
			GroupBoxBrowse.Size = new Size(503, 74);
			GroupBoxBrowse.TabIndex = 6;
			GroupBoxBrowse.TabStop = false;
			GroupBoxBrowse.Text = "Browse";
			//
			// GroupBoxEdit
			//
			GroupBoxEdit.Controls.Add(PanelBottomEdit);
			GroupBoxEdit.Controls.Add(GroupBoxSetupValueSet);
			GroupBoxEdit.Controls.Add(GroupBoxSetupValueRange);
			GroupBoxEdit.Controls.Add(GroupBoxSetupValue);
			GroupBoxEdit.Controls.Add(GroupBoxTop);
			GroupBoxEdit.Dock = DockStyle.Top;
			GroupBoxEdit.Location = new Point(0, 64);
			GroupBoxEdit.Name = "GroupBoxEdit";
			GroupBoxEdit.Size = new Size(503, 456);
			GroupBoxEdit.TabIndex = 4;
			GroupBoxEdit.TabStop = false;
			GroupBoxEdit.Text = "Edit";
			GroupBoxEdit.Visible = false;
			//
			// PanelBottomEdit
			//
			PanelBottomEdit.Controls.Add(ButtonClose);
			PanelBottomEdit.Controls.Add(ButtonApply);
			PanelBottomEdit.Dock = DockStyle.Top;
			PanelBottomEdit.Location = new Point(3, 416);
			PanelBottomEdit.Name = "PanelBottomEdit";
			PanelBottomEdit.Size = new Size(497, 32);
			PanelBottomEdit.TabIndex = 4;
			//
			// ButtonClose
			//
			ButtonClose.FlatStyle = FlatStyle.Popup;
			ButtonClose.Location = new Point(182, 6);
			ButtonClose.Name = "ButtonClose";
			ButtonClose.Size = new Size(95, 20);
			ButtonClose.TabIndex = 7;
			ButtonClose.Text = "Close";
			ButtonClose.Click += new EventHandler(ButtonClose_Click);
			//
			// ButtonApply
			//
			ButtonApply.FlatStyle = FlatStyle.Popup;
			ButtonApply.Location = new Point(78, 6);
			ButtonApply.Name = "ButtonApply";
			ButtonApply.Size = new Size(95, 20);
			ButtonApply.TabIndex = 6;
			ButtonApply.Text = "Apply";
			ButtonApply.Click += new EventHandler(ButtonApply_Click);
			//
			// GroupBoxSetupValueSet
			//
			GroupBoxSetupValueSet.Controls.Add(ListViewValueSetValues);
			GroupBoxSetupValueSet.Controls.Add(PanelProbabilistic);
			GroupBoxSetupValueSet.Controls.Add(panel1);
			GroupBoxSetupValueSet.Dock = DockStyle.Top;
			GroupBoxSetupValueSet.Location = new Point(3, 245);
			GroupBoxSetupValueSet.Name = "GroupBoxSetupValueSet";
			GroupBoxSetupValueSet.Size = new Size(497, 171);
			GroupBoxSetupValueSet.TabIndex = 3;
			GroupBoxSetupValueSet.TabStop = false;
			GroupBoxSetupValueSet.Text = "Values";
			GroupBoxSetupValueSet.Visible = false;
			//
			// ListViewValueSetValues
			//
			ListViewValueSetValues.AllowColumnReorder = true;
			ListViewValueSetValues.AutoArrange = false;
			ListViewValueSetValues.BorderStyle = BorderStyle.FixedSingle;
			ListViewValueSetValues.Columns.AddRange(new ColumnHeader[] {
				ColumnHeaderValue,
				ColumnHeaderWeight,
				ColumnHeaderHexa});
			ListViewValueSetValues.Dock = DockStyle.Fill;
			ListViewValueSetValues.FullRowSelect = true;
			ListViewValueSetValues.GridLines = true;
			ListViewValueSetValues.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			ListViewValueSetValues.Location = new Point(3, 32);
			ListViewValueSetValues.MultiSelect = false;
			ListViewValueSetValues.Name = "ListViewValueSetValues";
			ListViewValueSetValues.Size = new Size(491, 104);
			ListViewValueSetValues.TabIndex = 1;
			ListViewValueSetValues.UseCompatibleStateImageBehavior = false;
			ListViewValueSetValues.View = View.Details;
			ListViewValueSetValues.Validating += new CancelEventHandler(ListViewValueSetValues_Validating);
			ListViewValueSetValues.DoubleClick += new EventHandler(ButtonEditValue_Click);
			//
			// ColumnHeaderValue
			//
			ColumnHeaderValue.Text = "Value";
			ColumnHeaderValue.Width = 220;
			//
			// ColumnHeaderWeight
			//
			ColumnHeaderWeight.Text = "Weight";
			ColumnHeaderWeight.Width = 70;
			//
			// ColumnHeaderHexa
			//
			ColumnHeaderHexa.Text = "Hexa";
			ColumnHeaderHexa.Width = 55;
			//
			// PanelProbabilistic
			//
			PanelProbabilistic.Controls.Add(CheckBoxProbabilistic);
			PanelProbabilistic.Dock = DockStyle.Top;
			PanelProbabilistic.Location = new Point(3, 16);
			PanelProbabilistic.Name = "PanelProbabilistic";
			PanelProbabilistic.Size = new Size(491, 16);
			PanelProbabilistic.TabIndex = 0;
			//
			// CheckBoxProbabilistic
			//
			CheckBoxProbabilistic.Checked = true;
			CheckBoxProbabilistic.CheckState = CheckState.Checked;
			CheckBoxProbabilistic.Dock = DockStyle.Fill;
			CheckBoxProbabilistic.Location = new Point(0, 0);
			CheckBoxProbabilistic.Name = "CheckBoxProbabilistic";
			CheckBoxProbabilistic.Size = new Size(491, 16);
			CheckBoxProbabilistic.TabIndex = 1;
			CheckBoxProbabilistic.Text = "Probabilistic";
			CheckBoxProbabilistic.CheckStateChanged += new EventHandler(CheckBoxProbabilistic_CheckStateChanged);
			//
			// panel1
			//
			panel1.BorderStyle = BorderStyle.FixedSingle;
			panel1.Controls.Add(ButtonAddValue);
			panel1.Controls.Add(ButtonEditValue);
			panel1.Controls.Add(ButtonRemoveValue);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new Point(3, 136);
			panel1.Name = "panel1";
			panel1.Size = new Size(491, 32);
			panel1.TabIndex = 5;
			//
			// ButtonAddValue
			//
			ButtonAddValue.FlatStyle = FlatStyle.Popup;
			ButtonAddValue.Location = new Point(141, 5);
			ButtonAddValue.Name = "ButtonAddValue";
			ButtonAddValue.Size = new Size(64, 20);
			ButtonAddValue.TabIndex = 3;
			ButtonAddValue.Text = "Add...";
			ButtonAddValue.Click += new EventHandler(ButtonAddValue_Click);
			//
			// ButtonEditValue
			//
			ButtonEditValue.FlatStyle = FlatStyle.Popup;
			ButtonEditValue.Location = new Point(69, 5);
			ButtonEditValue.Name = "ButtonEditValue";
			ButtonEditValue.Size = new Size(64, 20);
			ButtonEditValue.TabIndex = 2;
			ButtonEditValue.Text = "Edit...";
			ButtonEditValue.Click += new EventHandler(ButtonEditValue_Click);
			//
			// ButtonRemoveValue
			//
			ButtonRemoveValue.FlatStyle = FlatStyle.Popup;
			ButtonRemoveValue.Location = new Point(213, 5);
			ButtonRemoveValue.Name = "ButtonRemoveValue";
			ButtonRemoveValue.Size = new Size(64, 20);
			ButtonRemoveValue.TabIndex = 4;
			ButtonRemoveValue.Text = "Remove";
			ButtonRemoveValue.Click += new EventHandler(ButtonRemoveValue_Click);
			//
			// GroupBoxSetupValueRange
			//
			GroupBoxSetupValueRange.Controls.Add(TextBoxVariation);
			GroupBoxSetupValueRange.Controls.Add(TextBoxCountAverage);
			GroupBoxSetupValueRange.Controls.Add(TextBoxLow);
			GroupBoxSetupValueRange.Controls.Add(CheckBoxIncremental);
			GroupBoxSetupValueRange.Controls.Add(TextBoxHigh);
			GroupBoxSetupValueRange.Controls.Add(LabelVariation);
			GroupBoxSetupValueRange.Controls.Add(LabelCountAverage);
			GroupBoxSetupValueRange.Controls.Add(LabelLow);
			GroupBoxSetupValueRange.Controls.Add(LabelHigh);
			GroupBoxSetupValueRange.Dock = DockStyle.Top;
			GroupBoxSetupValueRange.Location = new Point(3, 130);
			GroupBoxSetupValueRange.Name = "GroupBoxSetupValueRange";
			GroupBoxSetupValueRange.Size = new Size(497, 115);
			GroupBoxSetupValueRange.TabIndex = 2;
			GroupBoxSetupValueRange.TabStop = false;
			GroupBoxSetupValueRange.Visible = false;
			//
			// TextBoxVariation
			//
			TextBoxVariation.BorderStyle = BorderStyle.FixedSingle;
			TextBoxVariation.Location = new Point(185, 91);
			TextBoxVariation.Name = "TextBoxVariation";
			TextBoxVariation.Size = new Size(159, 20);
			TextBoxVariation.TabIndex = 8;
			//
			// TextBoxCountAverage
			//
			TextBoxCountAverage.BorderStyle = BorderStyle.FixedSingle;
			TextBoxCountAverage.Location = new Point(8, 91);
			TextBoxCountAverage.Name = "TextBoxCountAverage";
			TextBoxCountAverage.Size = new Size(160, 20);
			TextBoxCountAverage.TabIndex = 7;
			//
			// TextBoxLow
			//
			TextBoxLow.BorderStyle = BorderStyle.FixedSingle;
			TextBoxLow.Location = new Point(8, 51);
			TextBoxLow.Name = "TextBoxLow";
			TextBoxLow.Size = new Size(160, 20);
			TextBoxLow.TabIndex = 5;
			//
			// CheckBoxIncremental
			//
			CheckBoxIncremental.CheckAlign = ContentAlignment.TopLeft;
			CheckBoxIncremental.Checked = true;
			CheckBoxIncremental.CheckState = CheckState.Checked;
			CheckBoxIncremental.Dock = DockStyle.Top;
			CheckBoxIncremental.Location = new Point(3, 16);
			CheckBoxIncremental.Name = "CheckBoxIncremental";
			CheckBoxIncremental.Size = new Size(491, 16);
			CheckBoxIncremental.TabIndex = 0;
			CheckBoxIncremental.Text = "Incremental";
			//
			// TextBoxHigh
			//
			TextBoxHigh.BorderStyle = BorderStyle.FixedSingle;
			TextBoxHigh.Location = new Point(185, 51);
			TextBoxHigh.Name = "TextBoxHigh";
			TextBoxHigh.Size = new Size(159, 20);
			TextBoxHigh.TabIndex = 6;
			//
			// LabelVariation
			//
			LabelVariation.Location = new Point(185, 75);
			LabelVariation.Name = "LabelVariation";
			LabelVariation.Size = new Size(100, 16);
			LabelVariation.TabIndex = 4;
			LabelVariation.Text = "Variation";
			//
			// LabelCountAverage
			//
			LabelCountAverage.Location = new Point(8, 75);
			LabelCountAverage.Name = "LabelCountAverage";
			LabelCountAverage.Size = new Size(100, 16);
			LabelCountAverage.TabIndex = 3;
			LabelCountAverage.Text = "Count";
			//
			// LabelLow
			//
			LabelLow.Location = new Point(8, 35);
			LabelLow.Name = "LabelLow";
			LabelLow.Size = new Size(100, 16);
			LabelLow.TabIndex = 1;
			LabelLow.Text = "Low";
			//
			// LabelHigh
			//
			LabelHigh.Location = new Point(185, 35);
			LabelHigh.Name = "LabelHigh";
			LabelHigh.Size = new Size(100, 16);
			LabelHigh.TabIndex = 2;
			LabelHigh.Text = "High";
			//
			// GroupBoxSetupValue
			//
			GroupBoxSetupValue.Controls.Add(TextBoxValue);
			GroupBoxSetupValue.Controls.Add(CheckBoxValueHexa);
			GroupBoxSetupValue.Dock = DockStyle.Top;
			GroupBoxSetupValue.Location = new Point(3, 72);
			GroupBoxSetupValue.Name = "GroupBoxSetupValue";
			GroupBoxSetupValue.Size = new Size(497, 58);
			GroupBoxSetupValue.TabIndex = 2;
			GroupBoxSetupValue.TabStop = false;
			GroupBoxSetupValue.Text = "Value";
			//
			// TextBoxValue
			//
			TextBoxValue.BorderStyle = BorderStyle.FixedSingle;
			TextBoxValue.Dock = DockStyle.Top;
			TextBoxValue.Location = new Point(3, 32);
			TextBoxValue.Name = "TextBoxValue";
			TextBoxValue.Size = new Size(491, 20);
			TextBoxValue.TabIndex = 0;
			//
			// CheckBoxValueHexa
			//
			CheckBoxValueHexa.Dock = DockStyle.Top;
			CheckBoxValueHexa.Location = new Point(3, 16);
			CheckBoxValueHexa.Name = "CheckBoxValueHexa";
			CheckBoxValueHexa.Size = new Size(491, 16);
			CheckBoxValueHexa.TabIndex = 1;
			CheckBoxValueHexa.Text = "Hexa";
			//
			// GroupBoxTop
			//
			GroupBoxTop.Controls.Add(ComboBoxSyntax);
			GroupBoxTop.Controls.Add(ComboBoxValueType);
			GroupBoxTop.Controls.Add(LabelValueType);
			GroupBoxTop.Controls.Add(LabelSyntax);
			GroupBoxTop.Dock = DockStyle.Top;
			GroupBoxTop.Location = new Point(3, 16);
			GroupBoxTop.Name = "GroupBoxTop";
			GroupBoxTop.Size = new Size(497, 56);
			GroupBoxTop.TabIndex = 1;
			GroupBoxTop.TabStop = false;
			//
			// ComboBoxSyntax
			//
			ComboBoxSyntax.Items.AddRange(new object[] {
				"OCTETSTRING",
				"OBJECTIDENTIFIER",
				"TIMETICKS",
				"INTEGER",
				"IPADDRESS",
				"GAUGE",
				"COUNTER",
				"COUNTER64",
				"OPAQUE",
				"NULL"});
			ComboBoxSyntax.Location = new Point(80, 32);
			ComboBoxSyntax.Name = "ComboBoxSyntax";
			ComboBoxSyntax.Size = new Size(272, 21);
			ComboBoxSyntax.TabIndex = 10;
			ComboBoxSyntax.SelectedIndexChanged += new EventHandler(ComboBoxValueType_SelectedIndexChanged);
			//
			// ComboBoxValueType
			//
			ComboBoxValueType.Items.AddRange(new object[] {
				"SINGLE VALUE",
				"VALUE SET",
				"VALUE RANGE"});
			ComboBoxValueType.Location = new Point(80, 8);
			ComboBoxValueType.Name = "ComboBoxValueType";
			ComboBoxValueType.Size = new Size(272, 21);
			ComboBoxValueType.TabIndex = 9;
			ComboBoxValueType.SelectedIndexChanged += new EventHandler(ComboBoxValueType_SelectedIndexChanged);
			//
			// LabelValueType
			//
			LabelValueType.Location = new Point(8, 8);
			LabelValueType.Name = "LabelValueType";
			LabelValueType.Size = new Size(72, 16);
			LabelValueType.TabIndex = 5;
			LabelValueType.Text = "Value Type:";
			//
			// LabelSyntax
			//
			LabelSyntax.Location = new Point(8, 34);
			LabelSyntax.Name = "LabelSyntax";
			LabelSyntax.Size = new Size(48, 16);
			LabelSyntax.TabIndex = 6;
			LabelSyntax.Text = "Syntax:";
			//
			// GroupBoxSearch
			//
			GroupBoxSearch.Controls.Add(PanelEditDisable);
			GroupBoxSearch.Dock = DockStyle.Top;
			GroupBoxSearch.Location = new Point(0, 0);
			GroupBoxSearch.Name = "GroupBoxSearch";
			GroupBoxSearch.Size = new Size(503, 64);
			GroupBoxSearch.TabIndex = 3;
			GroupBoxSearch.TabStop = false;
			GroupBoxSearch.Text = "Find OID";
			//
			// PanelEditDisable
			//
			PanelEditDisable.Controls.Add(ComboBoxOID);
			PanelEditDisable.Controls.Add(ButtonDisable);
			PanelEditDisable.Controls.Add(ButtonEdit);
			PanelEditDisable.Dock = DockStyle.Fill;
			PanelEditDisable.Location = new Point(3, 16);
			PanelEditDisable.Name = "PanelEditDisable";
			PanelEditDisable.Size = new Size(497, 45);
			PanelEditDisable.TabIndex = 4;
			//
			// ComboBoxOID
			//
			ComboBoxOID.Dock = DockStyle.Top;
			ComboBoxOID.Location = new Point(0, 0);
			ComboBoxOID.Name = "ComboBoxOID";
			ComboBoxOID.Size = new Size(497, 21);
			ComboBoxOID.TabIndex = 7;
			ComboBoxOID.KeyUp += new KeyEventHandler(ComboBoxOID_KeyUp);
			//
			// ButtonDisable
			//
			ButtonDisable.FlatStyle = FlatStyle.Popup;
			ButtonDisable.Location = new Point(184, 24);
			ButtonDisable.Name = "ButtonDisable";
			ButtonDisable.Size = new Size(75, 20);
			ButtonDisable.TabIndex = 4;
			ButtonDisable.Text = "Disable";
			//
			// ButtonEdit
			//
			ButtonEdit.FlatStyle = FlatStyle.Popup;
			ButtonEdit.Location = new Point(96, 24);
			ButtonEdit.Name = "ButtonEdit";
			ButtonEdit.Size = new Size(75, 20);
			ButtonEdit.TabIndex = 3;
			ButtonEdit.Text = "Edit...";
			ButtonEdit.Click += new EventHandler(ButtonEdit_Click);
			//
			// PanelLogControl
			//
			PanelLogControl.Controls.Add(_picBoxHelp);
			PanelLogControl.Controls.Add(_btnSaveConfiguration);
			PanelLogControl.Controls.Add(_btnLoadConfiguration);
			PanelLogControl.Controls.Add(label1);
			PanelLogControl.Controls.Add(NumericUpDownLogLevel);
			PanelLogControl.Dock = DockStyle.Top;
			PanelLogControl.Location = new Point(0, 0);
			PanelLogControl.Name = "PanelLogControl";
			PanelLogControl.Size = new Size(511, 24);
			PanelLogControl.TabIndex = 6;
			//
			// _picBoxHelp
			//
			_picBoxHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_picBoxHelp.Cursor = Cursors.Hand;
			_picBoxHelp.Image = Resources.Help;
			_picBoxHelp.Location = new Point(487, 2);
			_picBoxHelp.Name = "_picBoxHelp";
			_picBoxHelp.Size = new Size(20, 20);
			_picBoxHelp.SizeMode = PictureBoxSizeMode.StretchImage;
			_picBoxHelp.TabIndex = 20;
			_picBoxHelp.TabStop = false;
			_picBoxHelp.Click += new EventHandler(_picBoxHelp_Click);
			//
			// _btnSaveConfiguration
			//
			_btnSaveConfiguration.FlatStyle = FlatStyle.Popup;
			_btnSaveConfiguration.Location = new Point(243, 1);
			_btnSaveConfiguration.Name = "_btnSaveConfiguration";
			_btnSaveConfiguration.Size = new Size(111, 20);
			_btnSaveConfiguration.TabIndex = 19;
			_btnSaveConfiguration.Text = "Save Configuration";
			_btnSaveConfiguration.Click += new EventHandler(_btnSaveConfiguration_Click);
			//
			// _btnLoadConfiguration
			//
			_btnLoadConfiguration.FlatStyle = FlatStyle.Popup;
			_btnLoadConfiguration.Location = new Point(126, 1);
			_btnLoadConfiguration.Name = "_btnLoadConfiguration";
			_btnLoadConfiguration.Size = new Size(111, 20);
			_btnLoadConfiguration.TabIndex = 18;
			_btnLoadConfiguration.Text = "Load Configuration";
			_btnLoadConfiguration.Click += new EventHandler(_btnLoadConfiguration_Click);
			//
			// label1
			//
			label1.Location = new Point(8, 0);
			label1.Name = "label1";
			label1.Size = new Size(56, 20);
			label1.TabIndex = 10;
			label1.Text = "Log level:";
			label1.TextAlign = ContentAlignment.MiddleLeft;
			//
			// NumericUpDownLogLevel
			//
			NumericUpDownLogLevel.Location = new Point(64, 0);
			NumericUpDownLogLevel.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			NumericUpDownLogLevel.Name = "NumericUpDownLogLevel";
			NumericUpDownLogLevel.Size = new Size(56, 20);
			NumericUpDownLogLevel.TabIndex = 9;
			NumericUpDownLogLevel.TextAlign = HorizontalAlignment.Center;
			NumericUpDownLogLevel.Value = new decimal(new int[] { 1, 0, 0, 0 });
			NumericUpDownLogLevel.ValueChanged += new EventHandler(NumericUpDownLogLevel_ValueChanged);
			//
			// statusBar1
			//
			statusBar1.Location = new Point(0, 644);
			statusBar1.Name = "statusBar1";
			statusBar1.Panels.AddRange(new StatusBarPanel[] {
				StatusBarPanelIP,
				StatusBarPanelGetCount,
				StatusBarPanelGetNextCount,
				StatusBarPanelTotal});
			statusBar1.ShowPanels = true;
			statusBar1.Size = new Size(792, 22);
			statusBar1.TabIndex = 7;
			statusBar1.Text = "statusBar1";
			//
			// StatusBarPanelIP
			//
			StatusBarPanelIP.Name = "StatusBarPanelIP";
			StatusBarPanelIP.Text = "IP:";
			//
			// StatusBarPanelGetCount
			//
			StatusBarPanelGetCount.Name = "StatusBarPanelGetCount";
			StatusBarPanelGetCount.Text = "Get Count:";
			StatusBarPanelGetCount.Width = 150;
			//
			// StatusBarPanelGetNextCount
			//
			StatusBarPanelGetNextCount.Name = "StatusBarPanelGetNextCount";
			StatusBarPanelGetNextCount.Text = "GetNext Count";
			StatusBarPanelGetNextCount.Width = 175;
			//
			// StatusBarPanelTotal
			//
			StatusBarPanelTotal.AutoSize = StatusBarPanelAutoSize.Spring;
			StatusBarPanelTotal.Name = "StatusBarPanelTotal";
			StatusBarPanelTotal.Text = "Total:";
			StatusBarPanelTotal.Width = 350;
			//
			// _openFileDialogAddDevice
			//
			_openFileDialogAddDevice.Filter = "*.xml|*.xml";
			//
			// TimerUpdate
			//
			TimerUpdate.Enabled = true;
			TimerUpdate.SynchronizingObject = this;
			TimerUpdate.Elapsed += new System.Timers.ElapsedEventHandler(TimerUpdate_Elapsed);
			//
			// _notifyIcon
			//
			_notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
			_notifyIcon.Icon = (Icon)resources.GetObject("_notifyIcon.Icon");
			_notifyIcon.Text = "Solderex SNMP Device Simulator";
			_notifyIcon.Visible = true;
			_notifyIcon.DoubleClick += new EventHandler(_notifyIcon_DoubleClick);
			//
			// FormMain
			//
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(792, 666);
			this.Controls.Add(_splitContainer);
			this.Controls.Add(statusBar1);
			Icon = (Icon)resources.GetObject("$this.Icon");
			this.Name = "FormMain";
			this.Text = "Solderex SNMP Device Simulator  2.8";
			Load += new EventHandler(FormMain_Load);
			Closing += new CancelEventHandler(FormMain_Closing);
			FormClosing += new FormClosingEventHandler(FormMain_FormClosing);
			this.Resize += new EventHandler(FormMain_Resize);
			_splitContainer.Panel1.ResumeLayout(false);
			_splitContainer.Panel2.ResumeLayout(false);
			_splitContainer.ResumeLayout(false);
			PanelDumpManagement.ResumeLayout(false);
			GroupBoxLoadedDumps.ResumeLayout(false);
			_pnlLogo.ResumeLayout(false);
			((ISupportInitialize)_pictureBox).EndInit();
			GroupBoxRepository.ResumeLayout(false);
			GroupBoxModels.ResumeLayout(false);
			_pnlAddRemDump.ResumeLayout(false);
			GroupBoxCategory.ResumeLayout(false);
			tabControl1.ResumeLayout(false);
			TabPageConfiguration.ResumeLayout(false);
			PanelControls.ResumeLayout(false);
			PanelControls.PerformLayout();
			TabPageVariableEdition.ResumeLayout(false);
			GroupBoxEdit.ResumeLayout(false);
			PanelBottomEdit.ResumeLayout(false);
			GroupBoxSetupValueSet.ResumeLayout(false);
			PanelProbabilistic.ResumeLayout(false);
			panel1.ResumeLayout(false);
			GroupBoxSetupValueRange.ResumeLayout(false);
			GroupBoxSetupValueRange.PerformLayout();
			GroupBoxSetupValue.ResumeLayout(false);
			GroupBoxSetupValue.PerformLayout();
			GroupBoxTop.ResumeLayout(false);
			GroupBoxSearch.ResumeLayout(false);
			PanelEditDisable.ResumeLayout(false);
			PanelLogControl.ResumeLayout(false);
			((ISupportInitialize)_picBoxHelp).EndInit();
			((ISupportInitialize)NumericUpDownLogLevel).EndInit();
			((ISupportInitialize)StatusBarPanelIP).EndInit();
			((ISupportInitialize)StatusBarPanelGetCount).EndInit();
			((ISupportInitialize)StatusBarPanelGetNextCount).EndInit();
			((ISupportInitialize)StatusBarPanelTotal).EndInit();
			((ISupportInitialize)TimerUpdate).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		// The main entry point for the application.
		[STAThread]
		static void Main( string[] args )
		{
			// Other copies are counted by process name; the list includes this process, so a
			// length above one means at least one other copy.
			string current = Process.GetCurrentProcess().ProcessName;
			Process[] processes = Process.GetProcessesByName( current );
			// Mono names the other instances after itself ("mono-sgen"), and may name this one so: take the mono
			// processes whose command line runs this exe, and no other mono program
			List<Process> instances = new List<Process>( current.StartsWith( "mono" ) ? new Process[0] : processes );
			foreach ( Process other in Process.GetProcesses() )
				if ( other.ProcessName.StartsWith( "mono" ) && RunsThisExe( other.Id ) )
					instances.Add( other );
			processes = instances.ToArray();
			// EnforceSingleInstance is true unless "enforce_many_instances" is passed, so that
			// argument lets a second copy start.
			if (  processes.Length > 1 && EnforceSingleInstance( args ) )
			{
				MessageBox.Show("You cannot have more than one Solderex Xian SNMP Device Simulator running simultaneously.",
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
			else
			{
				// Exceptions raised outside this try block, for example on other threads, reach
				// currentDomain_UnhandledException.
				AppDomain currentDomain = AppDomain.CurrentDomain;
				currentDomain.UnhandledException += new UnhandledExceptionEventHandler(currentDomain_UnhandledException);
				try
				{
					// Both values must be in place before Application.Run, because FormMain_Load
					// reads ConfigFile and the device handlers read VerifyMaxDevices.
					VerifyMaxDevices = NeedVerifyMaxDevices( args );
					FormMain formMain = new FormMain();
                    formMain.ConfigFile = GetConfFile(args);
					System.Windows.Forms.Application.Run( formMain );					
				}
				catch ( Exception ex )
				{
					// An exception that escapes the message loop is only written to the console,
					// with the same bracketed prefix style used by the other console messages.
					Console.Out.WriteLine( "[1]" + ex.ToString() );
				}
			}
		}

        /// <summary>
        /// Looks for the "confFile" string in the arguments of the application.
        /// And gets his value
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string GetConfFile(string[] args)
        {
            // The first argument starting with "confFile" wins, and the text between the first and
            // second '=' is returned: "confFile=devices.xml" gives "devices.xml", "confFile=a=b"
            // gives "a". A bare "confFile" makes index 1 fail, which the empty catch turns into an
            // empty result, as does having no such argument.
            string strFileName = string.Empty;
            try
            {
                foreach (string str in args)
                {
                    if (str.StartsWith("confFile"))
                    {
                        strFileName = str.Split('=')[1];
                        break;
                    }
                }
            }
            catch
            {
            }
            return strFileName;
        }

        /// <summary>
        /// Writes the exception to the console and to the Windows event log under its own source,
        /// creating the source and log the first time.
        /// </summary>
        private static void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = (Exception)e.ExceptionObject;
            Console.WriteLine(exception);
            if (!EventLog.SourceExists("SNMP Device Simulator"))
            {
                EventLog.CreateEventSource("SNMP Device Simulator", "SNMP Device Simulator Log");
            }
            EventLog eventLog = new EventLog();
            eventLog.Source = "SNMP Device Simulator";
            eventLog.WriteEntry(exception.ToString());
        }

		static bool RunsThisExe( int processId )
		{
			try
			{
				// Reads the Linux procfs command line of the process and looks for this
				// executable's file name in it; any failure, such as no /proc on Windows or a
				// process that has exited, counts as not running this program.
				return File.ReadAllText( "/proc/" + processId + "/cmdline" ).Contains( Path.GetFileName( Application.ExecutablePath ) );
			}
			catch ( Exception )
			{
				return false;
			}
		}

		static bool NeedVerifyMaxDevices( string[] args )
		{
			// True unless the exact argument "not_verify_max_devices" is present.
			return ( Array.IndexOf(args, "not_verify_max_devices") < 0 );
		}

		static bool EnforceSingleInstance( string[] args )
		{
			return ( Array.IndexOf(args, "enforce_many_instances") < 0 );
		}

		static bool Find( string[] args, string value )
		{
			// Exact, case-sensitive comparison; stops at the first match.
			bool result = false;
			foreach ( string param in args )
			{
				if (param == value)
				{
					result = true;
					break;
				}
			}
			return result;			
		}

		protected void ProcessAddProgressBarToListView( ProgressBar progressBar, GLItem lvi )
		{
			// Column 1 is the Model column, so the bar occupies the model cell while the dump's
			// variables are created.
			lvi.SubItems[ 1 ].Control = progressBar;
		}

		/// <summary>
		/// This method check if the string is an ObjectIdentifier
		/// </summary>
		/// <param name="OID"></param>
		/// <returns></returns>
		bool IsOID(string OID)
		{
			// Accepts only digit groups separated by single dots. isValid is true after a digit
			// and reset by a dot, so a dot is allowed only right after a digit and the string must
			// end on a digit: "1.3.6" passes, "1..3", ".1", "1." and "" fail.
			bool isValid = false;
			for(int i=0;i<OID.Length;i++)
			{
				if(!char.IsDigit(OID[i]))
				{
					if(isValid)
					{
						if(OID[i]=='.')
							isValid = false;
						else
							return false;
					}
					else
					return false;
				}
				else
					isValid = true;
			}
			return isValid;
		}

		void RefreshLoadedDumpsList()
		{
			// Entries have the form "user|category|model"; only those whose user part equals
			// UserName are listed.
			ArrayList Dumps = TheSnmpDeviceSimulator.LoadedSNMPDumps;
			ListViewLoadedDumps.Items.Clear();
			foreach(string Dump in Dumps)
			{
				string[] User_Category_Model = Dump.Split('|');
				if(User_Category_Model[0]==UserName)
				{
					GLItem temp				 = ListViewLoadedDumps.Items.Add(User_Category_Model[1]);
					temp.SubItems[1].Text	 = User_Category_Model[2];
				}
			}
		}

		//Re charge the list of Device avialable
		void RefreshAvailableDumpsList()
		{
			// SNMPDumpCategories maps each category to a table whose keys are model names. The
			// model list is filled with the models of every category, but selecting index 0
			// afterwards fires ComboBoxCategory_SelectedIndexChanged, which replaces it with the
			// models of that first category; Hashtable order decides which category that is.
			Hashtable Dumps = TheSnmpDeviceSimulator.SNMPDumpCategories;
			ComboBoxCategory.Items.Clear();
			ListBoxModels.Items.Clear();
			foreach(string Category in Dumps.Keys)
			{
				ComboBoxCategory.Items.Add(Category);
				Hashtable Models = (Hashtable)Dumps[Category];
				foreach(string Model in Models.Keys)
				{
					ListBoxModels.Items.Add(Model);
				}
			}
			// Clearing the items leaves the index at -1, so setting 0 always raises the change
			// event when at least one category exists.
			if(ComboBoxCategory.Items.Count>0)
			{
				ComboBoxCategory.SelectedIndex = 0;
			}
		}

		void RefreshLoadedDevicesList()
		{
			// Rebuilds the device grid from the simulator for the current user, in the same column
			// order AddDevice uses.
			ArrayList Devices = TheSnmpDeviceSimulator.GetSimulatedDevices(UserName);
			ListViewDevices.Items.Clear();
			foreach(SnmpDeviceProperties Device in Devices)
			{
				GLItem temp				     = ListViewDevices.Items.Add(Device.Model);
				temp.SubItems[1].Text	     = Device.IpAddress;
				temp.SubItems[2].Text	     = Device.Status;
				temp.SubItems[3].Text	     = Device.CommunityString;
			}
		}

		/// <summary>
		/// Shows the request counters of the given device in the status bar
		/// </summary>
		/// <param name="DeviceIPAddress"></param>
		void RefreshStatusVar(string DeviceIPAddress)
		{
			// Does nothing without a selected row or when the simulator knows no such IP. With 10
			// Gets and 5 GetNexts, the total panel reads "Total: 15".
			if(ListViewDevices.SelectedItems.Count>0)
			{
				SnmpDeviceProperties DeviceProperties = TheSnmpDeviceSimulator.GetDeviceProperties(DeviceIPAddress);
				if(DeviceProperties!=null)
				{
					StatusBarPanelIP.Text			= "IP: "+DeviceIPAddress;
					StatusBarPanelGetCount.Text		= "Get Count: "+DeviceProperties.GetCount;
					StatusBarPanelGetNextCount.Text = "GetNext Count: "+DeviceProperties.GetNextCount;
					StatusBarPanelTotal.Text		= "Total: "+(DeviceProperties.GetCount+DeviceProperties.GetNextCount);
				}
			}
		}

		void LoadSNMPDump()
		{
			// Reached through LoadSNMPDumpThreadSafe, so it runs on the UI thread.
			Console.Out.WriteLine( "[3]Loading SNMP device dump." );

			try
			{
				// With no category or model selected, index -1 throws; the catch below turns that
				// into a message box.
				string aCategory = (string)ComboBoxCategory.Items[ComboBoxCategory.SelectedIndex];
				string aModel    = (string)ListBoxModels.Items[ListBoxModels.SelectedIndex];
				LoadDump(aCategory, aModel);
			}
			catch(Exception error)
			{
				MessageBox.Show(error.Message);
			}
			
			Console.Out.WriteLine( "[3]SNMP Device Dump load complete." );
			// The Unload button is enabled after the attempt whether or not it succeeded.
			ButtonUnloadDump.Enabled = true;
		}

		void LoadDump(string Category, string Model)
		{
			// Loading the same user, category and model twice is refused before the simulator is
			// asked.
			if(TheSnmpDeviceSimulator.IsAlreadyLoaded(UserName, Category, Model))
			{
				MessageBox.Show("The Dump is already loaded");
				return;
			}
			if(TheSnmpDeviceSimulator.LoadSNMPDump(UserName, Category, Model, false))
			{
				Hashtable SNMPDumps = TheSnmpDeviceSimulator.SNMPDumps;
				// LoadSNMPDump registers the dump under "user|category|model", the same key built
				// here to fetch it back.
				SnmpDump TheDump  = (SnmpDump)SNMPDumps[UserName+"|"+Category+"|"+Model];
				GLItem temp       = ListViewLoadedDumps.Items.Add(TheDump.Category);
				ProgressBar pb    = new ProgressBar();
				// The row is added first so the bar has a cell to live in; Invoke is used only
				// when this code runs off the list's thread.
				if (ListViewLoadedDumps.InvokeRequired)
				{
					ListViewLoadedDumps.Invoke(new AddProgressBarToListViewDelegate(ProcessAddProgressBarToListView), new object[] { pb, temp });
				}
				else
				{
					temp.SubItems[ 1 ].Control = pb;
				}

				temp.SubItems[1].Text = TheDump.Model;

				// Force GUI drawing
				Application.DoEvents();

				#region progress bar
				// Creates the dump's variables one index at a time, from 0 to FileOIDsCount - 1,
				// moving the bar after each. With 3 OIDs, CreateSNMPVar runs for 0, 1 and 2 and
				// Value ends at 3. A false return stops the loop early, leaving later variables
				// uncreated.
				pb.Maximum   = TheDump.FileOIDsCount;
				pb.Value     = 0;
				while(pb.Value<pb.Maximum)
				{
					if(!TheDump.CreateSNMPVar(pb.Value))
						break;
					pb.Value++;
				}
				// The bar is emptied and ForceText set on the model cell once creation ends,
				// whether it ran to the end or stopped early.
				pb.Value = 0; 
				temp.SubItems[1].ForceText = true;
				#endregion
			}
		}

		/// <summary>
		/// Overload used by LoadConfiguration, taking the category and model from the file rather
		/// than from the current selection.
		/// </summary>
		void LoadSNMPDump( string aCategory, string aModel )
		{
			Console.Out.WriteLine( "[3]Initializing SNMP Device" );

			try
			{
				LoadDump(aCategory, aModel);
			}
			catch(Exception error)
			{
				MessageBox.Show(error.Message);
			}

			Console.Out.WriteLine( "[3]SNMP Device initialization complete." );
			ButtonUnloadDump.Enabled = true;
		}

		void UnloadSNMPDump(string Category, string Model)
		{
			// The in-use check takes no user name. The row removed is the selected one, so callers
			// must pass the category and model of that row.
			if(!TheSnmpDeviceSimulator.IsDumpInUse(Category, Model))
			{
				TheSnmpDeviceSimulator.UnloadSNMPDump(UserName, Category, Model);
				GLItem temp            = (GLItem)ListViewLoadedDumps.SelectedItems[0];
				ListViewLoadedDumps.Items.Remove(ListViewLoadedDumps.Items.FindItemIndex(temp));
			}
			else
				MessageBox.Show("The selected SNMP Dump is in use "+"  by one or more SNMP devices.\r"+
					"Please remove all devices before unload the SNMP Dump.");
		}

		void SynchronizeDumpsInfo()
		{
			Console.Out.WriteLine( "[6]Updating Device Models list for: " + ComboBoxCategory.Items[ComboBoxCategory.SelectedIndex]);
			// The selected category's text is used as the key into SNMPDumpCategories to get its
			// models.
			Hashtable Models = (Hashtable)TheSnmpDeviceSimulator.SNMPDumpCategories[ComboBoxCategory.Items[ComboBoxCategory.SelectedIndex]];
			IDictionaryEnumerator Models_Enumerator = Models.GetEnumerator();
			ListBoxModels.Items.Clear();
			while (Models_Enumerator.MoveNext())
			{
				ListBoxModels.Items.Add((string)Models_Enumerator.Key);
				Console.Out.WriteLine( "[9]Adding: " + (string)Models_Enumerator.Key);
			}
			// The first model is selected so that Load has a target without another click.
			ListBoxModels.SelectedIndex = 0;
		}

		void AddSNMPDump(string FileName)
		{
			// Failures are shown and logged but not rethrown, so LoadConfiguration carries on with
			// its next device after a bad dump file.
			try
			{
				TheSnmpDeviceSimulator.AddSNMPDump(FileName);
				RefreshAvailableDumpsList();
			}
			catch(Exception error)
			{
				MessageBox.Show("The SNMP device dump addition was fail due:\n" + error.Message);
				Console.Out.WriteLine( "[1]Exception found trying to load SNMP Dump "+ FileName + error.ToString());
			}
		}

		void SaveSNMPDump(string Category, string Model)
		{
			try
			{
				// Only an empty grid is refused; which dump is saved is decided by the caller's
				// category and model.
				if(ListViewLoadedDumps.Items.Count==0)
					throw (new Exception("There is no any selected dump."));
				TheSnmpDeviceSimulator.SaveDump(UserName, Category, Model);
			}
			catch(Exception error)
			{
				MessageBox.Show(error.Message);
			}
		}

		bool AddDevice(string Category, string Model, string IP, string Community, string Status, bool[] SNMPVersion)
		{
			// An empty IP is skipped without asking the simulator. A row is added only when the
			// simulator accepts the device, and the Status argument is just the text shown in the
			// grid.
			if(IP!=string.Empty && TheSnmpDeviceSimulator.AddDevice(UserName, IP, Category, Model, Community, SNMPVersion))
			{
				GLItem temp				     = ListViewDevices.Items.Add(Model);
				temp.SubItems[1].Text	     = IP;
				temp.SubItems[2].Text	     = Status;
				temp.SubItems[3].Text	     = Community;
				return true;
			}
			return false;
		}

		bool StartDevice(string DeviceIPAddress)
		{
			// Only a device whose status equals the STOPPED enum name is started; the result of
			// StartSimulation decides whether the caller marks the row running.
			if(TheSnmpDeviceSimulator.GetDeviceProperties(DeviceIPAddress).Status!=DeviceStatus.STOPPED.ToString())
				return false;
			return TheSnmpDeviceSimulator.StartSimulation(DeviceIPAddress);			
		}

		bool StopDevice(string DeviceIPAddress)
		{
			// Only a RUNNING device is stopped; after that, true is returned without checking the
			// stop.
			if(TheSnmpDeviceSimulator.GetDeviceProperties(DeviceIPAddress).Status!=DeviceStatus.RUNNING.ToString())
				return false;
            TheSnmpDeviceSimulator.StopSimulation(DeviceIPAddress);
			return true;
		}

		void RemoveDevice(string DeviceIPAddress)
		{
			// A running device is stopped first, so a device is never removed while its simulation
			// runs.
			if(TheSnmpDeviceSimulator.GetDeviceProperties(DeviceIPAddress).Status==DeviceStatus.RUNNING.ToString())
				TheSnmpDeviceSimulator.StopSimulation(DeviceIPAddress);
			TheSnmpDeviceSimulator.RemoveDevice(DeviceIPAddress);
		}

		bool UpdateDeviceSettings(string DeviceIPAddress)
		{
			// Sends the community text and the version flags to the simulator, V1 first and V2
			// second.
			return TheSnmpDeviceSimulator.UpdateDeviceSettings(UserName, DeviceIPAddress, TextBoxCommunityString.Text, new bool[2]{V1checkBox.Checked, V2checkBox.Checked});
		}

		void RetrieveDeviceSettings(string DeviceIPAddress)
		{
			StatusBarPanelIP.Text	  = "IP: "+DeviceIPAddress;
			// Nothing is copied when the IP is unknown, but the IP panel has already been updated.
			SnmpDeviceProperties Device = TheSnmpDeviceSimulator.GetDeviceProperties(DeviceIPAddress);
			if(Device!=null)
			{
				// These controls are wired to V1checkBox_CheckedChanged, so any value that changes
				// here is written back to every selected device.
				V1checkBox.Checked				= Device.SupportV1;
				V2checkBox.Checked				= Device.SupportV2;
				TextBoxCommunityString.Text		= Device.CommunityString;
			}
		}

		void ResetCounters()
		{
			// Resets each selected row's device, keyed by its IP column.
			foreach(GLItem item in ListViewDevices.SelectedItems)
				TheSnmpDeviceSimulator.ResetDeviceCounters(item.SubItems[1].Text);
		}

		void ResetAllCounters()
		{
			foreach(GLItem item in ListViewDevices.Items)
				TheSnmpDeviceSimulator.ResetDeviceCounters(item.SubItems[1].Text);
		}

		void ResizeEditionArea()
		{
			// Shows only the panel that matches the value type and sizes the edit box to fit it:
			// 20 + top 56 + panel + bottom 32 at the designed sizes gives 166 for a single value
			// (58), 279 for a value set (171) and 223 for a range (115). Text matching none of the
			// three leaves the panels as they were.
			switch(ComboBoxValueType.Text)
			{
				case("SINGLE VALUE"):
					GroupBoxSetupValue.Visible	= true;
					GroupBoxSetupValueSet.Visible		= false;
					GroupBoxSetupValueRange.Visible		= false;
					GroupBoxEdit.Height					= 20 + GroupBoxTop.Height + GroupBoxSetupValue.Height + PanelBottomEdit.Height;
					TextBoxValue.Focus();
					break;
				case("VALUE SET"):
					GroupBoxSetupValueSet.Visible		= true;
					GroupBoxSetupValue.Visible	= false;
					GroupBoxSetupValueRange.Visible		= false;
					GroupBoxEdit.Height					= 20 + GroupBoxTop.Height + GroupBoxSetupValueSet.Height + PanelBottomEdit.Height;
					ListViewValueSetValues.Focus();
					break;
				case("VALUE RANGE"):
					GroupBoxSetupValueRange.Visible		= true;
					GroupBoxSetupValueSet.Visible		= false;
					GroupBoxSetupValue.Visible	= false;
					GroupBoxEdit.Height					= 20 + GroupBoxTop.Height + GroupBoxSetupValueRange.Height + PanelBottomEdit.Height;
					TextBoxLow.Focus();
					break;
			}
			// Hexadecimal input is offered only for OCTETSTRING. For a value set the Hexa column
			// is 45 pixels wide or hidden, and the Value column takes whatever width is left.
			switch(ComboBoxValueType.Text)
			{
				case("SINGLE VALUE"):
					CheckBoxValueHexa.Enabled = ComboBoxSyntax.Text=="OCTETSTRING";
					break;
				case("VALUE SET"):
					if(ComboBoxSyntax.Text=="OCTETSTRING")
						ColumnHeaderHexa.Width = 45;
					else
						ColumnHeaderHexa.Width = 0;
					ColumnHeaderValue.Width = ListViewValueSetValues.Width-ColumnHeaderHexa.Width-ColumnHeaderWeight.Width;
					break;
			}
			// The edit area is shown even when the value-type text matched no case.
			GroupBoxEdit.Visible = true;
		}

		bool LoadOID(SerializableSnmpVar CurVar)
		{
			// A null variable makes the method return false, which ButtonEdit_Click reports as a
			// load failure.
			if(CurVar==null)
				return false;
			Console.Out.WriteLine( "[3]Loading OID: " + CurVar.OID );
			// The combo item order must match the SyntaxType and SnmpVarValueType enum order,
			// because the enum values are used directly as indices. Each assignment raises the
			// shared change handler, so the area is resized for the new syntax and type before the
			// values are filled in.
			ComboBoxSyntax.SelectedIndex = (int)CurVar.Syntax;
			ComboBoxValueType.SelectedIndex = (int)CurVar.Type;
			// A single value reads only Values[0]. A range fills High, Low and Variation, then
			// shows Count for RANDOMINCREMENTAL or Average otherwise in the shared box. A set
			// lists every value with its weight and its Hexa flag as "True" or "False".
			switch(CurVar.Type)
			{
				case(SnmpVarValueType.SINGLEVALUE):
					TextBoxValue.Text         = ((SNMPVarValue)CurVar.Values[0]).StringValue;
					CheckBoxValueHexa.Checked = ((SNMPVarValue)CurVar.Values[0]).Hexa;
					break;
				case(SnmpVarValueType.VALUERANGE):
					TextBoxHigh.Text            = CurVar.High.ToString();
					TextBoxLow.Text             = CurVar.Low.ToString();
					TextBoxVariation.Text       = CurVar.Variation.ToString();
					CheckBoxIncremental.Checked = CurVar.RangeType==RangeType.RANDOMINCREMENTAL;
					if(CheckBoxIncremental.Checked)
					{
						LabelCountAverage.Text = "Count";
						TextBoxCountAverage.Text = CurVar.Count.ToString();
					}
					else
					{
						LabelCountAverage.Text = "Average";
						TextBoxCountAverage.Text  = CurVar.Average.ToString();
					}
					break;
				case(SnmpVarValueType.VALUESET):
					CheckBoxProbabilistic.Checked = CurVar.Probabilistic;
					ListViewValueSetValues.Items.Clear();
					for(int i=0;i<CurVar.Values.Count;i++)
					{
						ListViewItem item = ListViewValueSetValues.Items.Add(((SNMPVarValue)CurVar.Values[i]).StringValue);
						item.SubItems.Add(((SNMPVarValue)CurVar.Values[i]).Weight.ToString());
						item.SubItems.Add(((SNMPVarValue)CurVar.Values[i]).Hexa.ToString());
					}
					break;
			}
			Console.Out.WriteLine( "[3]OID successfully loaded." );
			return true;
		}

		/// <summary>
		/// Add to the list if is a valid OID and
		/// if is not previous added.
		/// </summary>
		/// <param name="OID"></param>
		void AddOIDToSearchList(string OID)
		{
			// Keeps at most 10 distinct, valid OIDs, newest at index 0: when 10 are held, the one
			// at index 9 is dropped before the new one is inserted. Repeated or malformed entries
			// are ignored.
			if(IsOID(OID) && ComboBoxOID.Items.IndexOf(OID)<0)
			{
				if(ComboBoxOID.Items.Count==10)
				{
					ComboBoxOID.Items.RemoveAt(9);
				}
				ComboBoxOID.Items.Insert(0, OID);
			}
		}

		void LoadRecentOIDs()
		{
			try
			{
				XmlDocument Doc	        = new XmlDocument();
				// With no resolver, external DTDs or entities referenced by the file are not
				// fetched.
				Doc.XmlResolver = null;
				Doc.Load(ApplicationPath + "/RecentOIDs");
				// Each child of the first node is read for its value attribute and inserted at the
				// front. SaveEditedOIDs writes the list from last to first, so the order survives
				// a round trip: [A,B,C] is saved as C,B,A and reloads as C, then B before it, then
				// A before both, giving [A,B,C]. A missing file, as on first run, is only logged.
				XmlNode OIDsList  = Doc.FirstChild;
				foreach(XmlElement RecentOID in OIDsList.ChildNodes)
				{
					AddOIDToSearchList(RecentOID.GetAttribute("value"));
				}
			}
			catch(Exception e){Console.Out.WriteLine("[1]" + e.ToString());}
		}

		void SaveEditedOIDs()
		{
			XmlDocument Doc	        = new XmlDocument();
			Doc.LoadXml("<JSSNMPDEVICESIMULATOR></JSSNMPDEVICESIMULATOR>");
			XmlElement OIDsList  = (XmlElement)Doc.FirstChild;
			// Walks from the oldest entry to the newest, matching how LoadRecentOIDs rebuilds the
			// list.
			for(int i=ComboBoxOID.Items.Count-1;i>=0;i--)
			{
				XmlElement RecentOID = Doc.CreateElement("OID");
				XmlAttribute ValueAttribute = Doc.CreateAttribute("value");
				ValueAttribute.Value = (string)ComboBoxOID.Items[i];
				RecentOID.Attributes.Append(ValueAttribute);
				OIDsList.AppendChild(RecentOID);
			}
			Doc.Save(ApplicationPath + "/RecentOIDs");
		}
		
		private void FormMain_Load(object sender, System.EventArgs e)
		{
            // The order matters: UserName must be set before the lists are filled and before the
            // configuration is loaded, because both filter and key by user.
            ApplicationPath = Environment.CurrentDirectory;

            UserName = ConfigurationManager.AppSettings["UserName"];
			// A missing LogLevel setting converts to 0. The control accepts 0 to 10, and setting
			// it raises NumericUpDownLogLevel_ValueChanged, which saves the value back to the
			// configuration.
			MyLog.LogLevel = Convert.ToInt32(ConfigurationManager.AppSettings["LogLevel"]);
			NumericUpDownLogLevel.Value = Convert.ToDecimal(ConfigurationManager.AppSettings["LogLevel"]);
			_openFileDialogAddDevice.InitialDirectory = TheSnmpDeviceSimulator.SNMPDumpsCacheFolder;

			RefreshAvailableDumpsList();	//Fill in dump categories and models
			LoadRecentOIDs();	    //Load the recently used OIDs

            // Done last, once the repository lists and user are ready; an exception here is not
            // caught by this handler.
            if (!string.IsNullOrEmpty(_configFile))
            {
                LoadConfiguration(_configFile);
            }
		}

		private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Asks about each listed dump that the simulator reports as modified, then saves the
			// recent OIDs in every case.
			foreach(GLItem dump in ListViewLoadedDumps.Items)
			{
				// Prompt the user for saving the modifications made to the loaded dumps.
				if(TheSnmpDeviceSimulator.IsDumpModified(UserName, dump.SubItems[0].Text, dump.SubItems[1].Text))
				{
					if(MessageBox.Show(string.Format("{0} was modified,\nDo you want to save the modifications?.", dump.SubItems[1].Text),
						"Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
					// Save the dump.
					SaveSNMPDump(dump.SubItems[0].Text, dump.SubItems[1].Text);
					}
				}
			}
			SaveEditedOIDs();	//Save the recently used OIDs
		}

		private void ButtonLoadDump_Click(object sender, System.EventArgs e)
		{
			// Loading starts only when a model is selected.
			if(ListBoxModels.SelectedItems.Count>0)
			{
				// The thread's only job is to marshal LoadSNMPDump back through Invoke, so the
				// load still runs on the UI thread.
				Thread LoadSNMPDumpTH = new Thread(new ThreadStart(LoadSNMPDumpThreadSafe));
				LoadSNMPDumpTH.Start();
			}
		}

		void LoadSNMPDumpThreadSafe()
		{
			// From the worker, InvokeRequired is true and the blocking Invoke runs LoadSNMPDump on
			// the UI thread; a direct call on the UI thread runs it in place.
			if (ListBoxModels.InvokeRequired)
			{
				LoadSNMPDumpCallback method = new LoadSNMPDumpCallback(LoadSNMPDump);
				Invoke(method, new object[] {});
				return;
			}
			LoadSNMPDump();
		}

		private void ButtonUnloadDump_Click(object sender, System.EventArgs e)
		{
			// Uses the first selected row's category and model; without a selection nothing is
			// unloaded.
			if(this.ListViewLoadedDumps.SelectedIndicies.Count>0)
			UnloadSNMPDump(this.ListViewLoadedDumps.Items[(int)this.ListViewLoadedDumps.SelectedIndicies[0]].SubItems[0].Text,this.ListViewLoadedDumps.Items[(int)this.ListViewLoadedDumps.SelectedIndicies[0]].SubItems[1].Text);
			// The button stays enabled while any loaded dump remains listed.
			ButtonUnloadDump.Enabled = ListViewLoadedDumps.Items.Count>0;
		}

		private void ComboBoxCategory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Fires also when RefreshAvailableDumpsList sets the first category.
			SynchronizeDumpsInfo();
		}

		private void ButtonAddDeviceDump_Click(object sender, System.EventArgs e)
		{
			// The dialog starts in the simulator's dump cache folder, set on load.
			if(_openFileDialogAddDevice.ShowDialog(this)==DialogResult.OK)
			{
				AddSNMPDump(_openFileDialogAddDevice.FileName);
			}
		}

		private void ButtonSaveDump_Click(object sender, System.EventArgs e)
		{
			// Saves the first selected loaded dump.
			if(ListViewLoadedDumps.SelectedItems.Count>0)
			{
				GLItem Item = this.ListViewLoadedDumps.Items[(int)this.ListViewLoadedDumps.SelectedIndicies[0]];
				SaveSNMPDump(Item.SubItems[0].Text, Item.SubItems[1].Text);
			}
		}

		private void ContextMenuDevices_Popup(object sender, System.EventArgs e)
		{
			// Items that act on a selection need a selected row; the "all" items need at least one
			// row.
			MenuItemStart.Enabled			= ListViewDevices.SelectedItems.Count!=0;
			MenuItemStartAll.Enabled		= ListViewDevices.Items.Count!=0;
			MenuItemStop.Enabled			= ListViewDevices.SelectedItems.Count!=0;
			MenuItemStopAll.Enabled			= ListViewDevices.Items.Count!=0;
			MenuItemRemove.Enabled			= ListViewDevices.SelectedItems.Count!=0;
			MenuItemRemoveAll.Enabled		= ListViewDevices.Items.Count!=0;
			MenuItemReset.Enabled			= ListViewDevices.SelectedItems.Count!=0;
			MenuItemResetAll.Enabled		= ListViewDevices.Items.Count!=0;
		}

		private void ContextMenuSNMPDumps_Popup(object sender, System.EventArgs e)
		{
			// Both items act on the selected dump, so both need a selection.
			MenuItemUnloadSNMPDump.Enabled	= ListViewLoadedDumps.SelectedItems.Count!=0;
			MenuItemSimulateDevice.Enabled	= ListViewLoadedDumps.SelectedItems.Count!=0;
		}

		private void MenuItemSimulateDevice_Click(object sender, System.EventArgs e)
		{
			if(ListViewLoadedDumps.SelectedItems.Count==0)
			{
				MessageBox.Show("Please select a SNMP dump to add device.");
				return;
			}

			// The existing IP addresses are handed to the selector dialog when it is shown.
			FormIPAddressSelector FormIPSelector = new FormIPAddressSelector();
			TheSnmpDeviceSimulator.GetUser(UserName);
			List<string> ExistingIPs =  TheSnmpDeviceSimulator.GetIPAddresses();
			if(FormIPSelector.Show(ExistingIPs)==DialogResult.OK)
			{
				GLItem Item = ListViewLoadedDumps.Items[(int)ListViewLoadedDumps.SelectedIndicies[0]];
				foreach(string IPAddress in FormIPSelector.GetIPAddresses())
				{
					// The cap is checked before each address. With 14 devices and three chosen
					// IPs, the first is added, bringing the count to 15; the second hits the cap,
					// shows the message and ends the loop. An address the simulator rejects is
					// skipped without notice.
					if(VerifyMaxDevices && MaxNumDevicesReached())
					{
						MessageBox.Show(MAX_DEVICES_REACHED_MSG);
						break;
					}
					AddDevice(Item.SubItems[0].Text, Item.SubItems[1].Text, IPAddress, FormIPSelector.Community, STOPPED, FormIPSelector.GetSNMPVersion());
				}
			}
			ListViewValueSetValues.Focus();
		}

		private void ButtonStart_Click(object sender, System.EventArgs e)
		{
			// The Status cell changes only for devices that actually started; the same pattern is
			// used by the stop and "all" handlers.
			foreach(GLItem item in ListViewDevices.SelectedItems)
				if(StartDevice(item.SubItems[1].Text))										//IP
					item.SubItems[2].Text = RUNNING;
		}

		private void ButtonStop_Click(object sender, System.EventArgs e)
		{
			foreach(GLItem item in ListViewDevices.SelectedItems)
				if(StopDevice(item.SubItems[1].Text))										//IP
					item.SubItems[2].Text = STOPPED;
		}

		private void ButtonStartAll_Click(object sender, System.EventArgs e)
		{
			foreach(GLItem item in ListViewDevices.Items)
				if(StartDevice(item.SubItems[1].Text))										//IP
					item.SubItems[2].Text = RUNNING;
		}

		private void ButtonStopAll_Click(object sender, System.EventArgs e)
		{
			foreach(GLItem item in ListViewDevices.Items)
				if(StopDevice(item.SubItems[1].Text))										//IP
					item.SubItems[2].Text = STOPPED;		
		}

		private void ButtonRemove_Click(object sender, System.EventArgs e)
		{
			// Each device is removed from the simulator before its row is removed from the grid.
			foreach(GLItem item in ListViewDevices.SelectedItems)
			{
				RemoveDevice(item.SubItems[1].Text);											//IP
				ListViewDevices.Items.Remove(ListViewDevices.Items.FindItemIndex(item));
			}
		}

		private void ButtonRemoveAll_Click(object sender, System.EventArgs e)
		{
			// Status refreshes are paused while the devices are removed.
			TimerUpdate.Enabled = false;
			foreach(GLItem item in ListViewDevices.Items)
			{
				RemoveDevice(item.SubItems[1].Text);											//IP
			}
			// The rows are cleared in one step after the loop rather than one by one while Items
			// is being walked.
			ListViewDevices.Items.Clear();
			TimerUpdate.Enabled = true;
		}

		private void ButtonExportGets_Click(object sender, System.EventArgs e)
		{
			// Checks every simulated device, not only the current user's rows.
			if(TheSnmpDeviceSimulator.SimulatedDevices.Count==0)
			{
				MessageBox.Show("There is none device simulated", "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "coma delimited(*.csv)|*.csv";
			saveFileDialog.RestoreDirectory = true;

			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName))
				{
					foreach(SnmpDeviceProperties Device in TheSnmpDeviceSimulator.SimulatedDevices)
					{
						streamWriter.WriteLine("{0},{1},{2},{3}"
							,Device.IpAddress
							,Device.GetCount
							,Device.GetNextCount
							,Device.GetCount+Device.GetNextCount);
					}
				}
			}
		}

		private void V1checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Shared by both version boxes and the community text box; Propagate is enabled only
			// while at least one SNMP version is ticked.
			ButtonPropagate.Enabled = V1checkBox.Checked || V2checkBox.Checked;
			// Each selected device gets the current settings, and its Community cell is updated
			// only when the simulator accepts them.
			foreach(GLItem item in ListViewDevices.SelectedItems)
				if(UpdateDeviceSettings(item.SubItems[1].Text))										//IP
					item.SubItems[3].Text = TextBoxCommunityString.Text;
		}

		private void ButtonPropagate_Click(object sender, System.EventArgs e)
		{
			// Same update as V1checkBox_CheckedChanged, applied to every row instead of the
			// selection.
			foreach(GLItem item in ListViewDevices.Items)
				if(UpdateDeviceSettings(item.SubItems[1].Text))										//IP
					item.SubItems[3].Text = TextBoxCommunityString.Text;
		}

		private void ListViewDevices_ItemChangedEvent(object source, GlacialComponents.Controls.ChangedEventArgs e)
		{
			// With several rows selected, only the first one's settings and counters are shown.
			if(ListViewDevices.SelectedItems.Count>0)
			{
				RetrieveDeviceSettings(((GLItem)ListViewDevices.SelectedItems[0]).SubItems[1].Text);
				RefreshStatusVar(((GLItem)ListViewDevices.SelectedItems[0]).SubItems[1].Text);
			}
		}

		private void TimerUpdate_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Keeps the status bar counters current for the first selected device.
			if(ListViewDevices.SelectedItems.Count>0)
			{
				RefreshStatusVar(((GLItem)ListViewDevices.SelectedItems[0]).SubItems[1].Text);
			}
		}

		private void MenuItemReset_Click(object sender, System.EventArgs e)
		{
			ResetCounters();
		}

		private void MenuItemResetAll_Click(object sender, System.EventArgs e)
		{
			ResetAllCounters();
		}

		private void MenuItemSaveStatistics_Click(object sender, System.EventArgs e)
		{
			// Writes Statistics.xml under ApplicationPath, overwriting it; nothing happens when no
			// devices are listed.
			if(ListViewDevices.Items.Count>0)
			TheSnmpDeviceSimulator.GetStatistics().Save(ApplicationPath + "/Statistics.xml");
		}

		private void ButtonEdit_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Exceptions act as the error path here: each failure below jumps to the catch,
				// which shows the message and hides the edit area.
				if(ListViewLoadedDumps.SelectedItems.Count==0)
					throw (new Exception("There is no any selected dump."));
				CurrentEditingOID             = ComboBoxOID.Text.Trim();
				if(CurrentEditingOID.StartsWith("."))
					CurrentEditingOID = CurrentEditingOID.Remove(0,1);
				if(!IsOID(CurrentEditingOID))
					throw (new Exception("Invalid OID format."));
				GLItem Item                   = ListViewLoadedDumps.Items[(int)ListViewLoadedDumps.SelectedIndicies[0]];
				// The variable is looked up in the first selected loaded dump for the current
				// user.
				SerializableSnmpVar CurVar    = TheSnmpDeviceSimulator.GetSnmpVar(UserName, Item.SubItems[0].Text, Item.SubItems[1].Text, CurrentEditingOID);
				if(CurVar==null)
					throw (new Exception("OID: " + CurrentEditingOID + "\nNot found."));
				if(!LoadOID(CurVar))
					throw (new Exception("Snmp var could not be properly loaded."));
				// Only an OID that was found and loaded is added to the recent list.
				AddOIDToSearchList(CurrentEditingOID);
				GroupBoxEdit.Visible           = true;
			}
			catch(Exception error)
			{
				MessageBox.Show(error.Message);
				GroupBoxEdit.Visible = false;
			}
		}

		private void ComboBoxOID_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in the OID box runs the Edit button's handler, which ignores its arguments.
			if(e.KeyCode==Keys.Return)
				ButtonEdit_Click(null, null);
		}

		private void ComboBoxValueType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Raised by both the syntax and value-type combos, since both affect the panel shown
			// and the Hexa options.
			ResizeEditionArea();
		}

		private void CheckBoxProbabilistic_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Without probabilities the Weight column is hidden at width 0; the Value column takes
			// the remaining width.
			if(CheckBoxProbabilistic.Checked)
				ColumnHeaderWeight.Width = 60;
			else
				ColumnHeaderWeight.Width = 0;
			// The Apply rule changes with this box, so the list is checked again at once.
			ColumnHeaderValue.Width = ListViewValueSetValues.Width-ColumnHeaderHexa.Width-ColumnHeaderWeight.Width;
			ListViewValueSetValues_Validating(null, null);
			ListViewValueSetValues.Focus();
		}

		private void ListViewValueSetValues_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// With probabilities, Apply needs weights that add up to exactly 100: 60 and 40 enable
			// it, 60 and 30 do not. A weight that is not a whole number makes int.Parse throw; the
			// message is shown and Apply keeps its state. Without probabilities, one value is
			// enough. The event arguments are not used, which is why other handlers pass null.
			if(CheckBoxProbabilistic.Checked)
			{
				try
				{
					int total = 0;
					foreach(ListViewItem item in ListViewValueSetValues.Items)
						total += int.Parse(item.SubItems[1].Text);
					ButtonApply.Enabled = total==100;
				}
				catch(Exception er)
				{
					MessageBox.Show(er.Message);
				}
			}
			else
			ButtonApply.Enabled = ListViewValueSetValues.Items.Count>0;
		}

		private void ButtonEditValue_Click(object sender, System.EventArgs e)
		{
			// Edits only the first selected value; the weight cell must hold a whole number.
			if(ListViewValueSetValues.SelectedIndices.Count>0)
			{
				FormValueEdition FormEdit  = new FormValueEdition();
				ListViewItem Selected    = ListViewValueSetValues.Items[ListViewValueSetValues.SelectedIndices[0]];
				FormEdit.Value			   = Selected.SubItems[0].Text;
				FormEdit.Weight		       = int.Parse(Selected.SubItems[1].Text);
				// Hexa cells hold bool.ToString output, so "True" is the only text that means
				// true.
				FormEdit.Hexa              = Selected.SubItems[2].Text=="True";
				// The editor allows hexadecimal input only when the syntax is OCTETSTRING.
				FormEdit.MayBeHexa         = ComboBoxSyntax.Text=="OCTETSTRING";
				if(FormEdit.GetValue()==DialogResult.OK)
				{
					Selected.SubItems[0].Text = FormEdit.Value;
					Selected.SubItems[1].Text = FormEdit.Weight.ToString();
					Selected.SubItems[2].Text = FormEdit.Hexa.ToString();
				}
				ListViewValueSetValues_Validating(null, null);
				ListViewValueSetValues.Focus();
			}
		}

		private void ButtonAddValue_Click(object sender, System.EventArgs e)
		{
			// A new value starts empty, with weight 0 and no Hexa flag; it is added only when the
			// dialog returns OK.
			FormValueEdition FormEdit  = new FormValueEdition();
			FormEdit.Value			   = "";
			FormEdit.Weight		       = 0;
			FormEdit.Hexa              = false;
			FormEdit.MayBeHexa         = ComboBoxSyntax.Text=="OCTETSTRING";
			if(FormEdit.ShowDialog()==DialogResult.OK)
			{
				ListViewItem Selected   = ListViewValueSetValues.Items.Add(FormEdit.Value);
				Selected.SubItems.Add(FormEdit.Weight.ToString());
				Selected.SubItems.Add(FormEdit.Hexa.ToString());
			}
			ListViewValueSetValues_Validating(null, null);
			ListViewValueSetValues.Focus();
		}

		private void ButtonRemoveValue_Click(object sender, System.EventArgs e)
		{
			if(ListViewValueSetValues.SelectedIndices.Count>0)
			{
				ListViewValueSetValues.Items.RemoveAt(ListViewValueSetValues.SelectedIndices[0]);
			}
			// The empty-list rule is set first; the Validating call that follows replaces it with
			// the 100 total when probabilities are on.
			ButtonApply.Enabled = ListViewValueSetValues.Items.Count>0;
			ListViewValueSetValues_Validating(null, null);
			ListViewValueSetValues.Focus();
		}

		private void ButtonApply_Click(object sender, System.EventArgs e)
		{
			// Builds a new variable from the edit controls and marks it modified before it is
			// written to the dump.
			SerializableSnmpVar CurVar = new SerializableSnmpVar();
			SNMPVarValue TheValue;
			TheValue = new SNMPVarValue();
			// Puts the edited OID back in the search box in case the box was changed after Edit
			// was pressed.
			ComboBoxOID.Text            = CurrentEditingOID;
			// The target dump is the one selected when Apply is pressed.
			GLItem Item                 = ListViewLoadedDumps.Items[(int)ListViewLoadedDumps.SelectedIndicies[0]];
			CurVar.Modified             = true;
			// Maps the syntax text to its enum value; any text not listed, including "NULL",
			// becomes SyntaxType.NULL.
			switch(ComboBoxSyntax.Text)
			{
				case("OCTETSTRING"):
					CurVar.Syntax		= SyntaxType.OCTETSTRING;
					break;
				case("OBJECTIDENTIFIER"):
					CurVar.Syntax		= SyntaxType.OBJECTIDENTIFIER;
					break;
				case("TIMETICKS"):
					CurVar.Syntax		= SyntaxType.TIMETICKS;
					break;
				case("INTEGER"):
					CurVar.Syntax		= SyntaxType.INTEGER;
					break;
				case("IPADDRESS"):
					CurVar.Syntax		= SyntaxType.IPADDRESS;
					break;
				case("GAUGE"):
					CurVar.Syntax		= SyntaxType.GAUGE;
					break;
				case("COUNTER"):
					CurVar.Syntax		= SyntaxType.COUNTER;
					break;
				case("COUNTER64"):
					CurVar.Syntax		= SyntaxType.COUNTER64;
					break;
				case("OPAQUE"):
					CurVar.Syntax		= SyntaxType.OPAQUE;
					break;					
				default:
					CurVar.Syntax		= SyntaxType.NULL;
					break;
			}
			switch(ComboBoxValueType.Text)
			{
				case("SINGLE VALUE"):
					CurVar.Type				= SnmpVarValueType.SINGLEVALUE;
					TheValue.StringValue		= TextBoxValue.Text;
					// Hex is kept only when the Hexa box is enabled, which ResizeEditionArea
					// allows only for OCTETSTRING, and checked; the text is then also converted to
					// bytes.
					TheValue.Hexa				= CheckBoxValueHexa.Enabled?CheckBoxValueHexa.Checked:false;
					if(TheValue.Hexa)
					TheValue.HexaValue		= SnmpVar.Hexa2Bytes(TheValue.StringValue);
					CurVar.Values.Add( TheValue );
					break;
				case("VALUE SET"):
					CurVar.Type				= SnmpVarValueType.VALUESET;
					for(int i=0;i<ListViewValueSetValues.Items.Count;i++)
					{
						ListViewItem CurValue      = ListViewValueSetValues.Items[i];
						TheValue.StringValue		   = CurValue.SubItems[0].Text;
						TheValue.Weight			   = int.Parse(CurValue.SubItems[1].Text);
						// A "True" Hexa cell counts only when the syntax is OCTETSTRING.
						TheValue.Hexa			   = CurValue.SubItems[2].Text=="True"?ComboBoxSyntax.Text=="OCTETSTRING":false;
						CurVar.Probabilistic		   = CheckBoxProbabilistic.Checked;
						if(TheValue.Hexa)
						TheValue.HexaValue		   = SnmpVar.Hexa2Bytes(TheValue.StringValue);
						CurVar.Values.Add( TheValue );
					}
					break;
				case("VALUE RANGE"):
					CurVar.Type				= SnmpVarValueType.VALUERANGE;
					// Iteration restarts at 0, and the Count/Average box fills Count for an
					// incremental range or Average otherwise. High and Low are parsed as longs,
					// the rest as ints, and a malformed number throws from this handler.
					CurVar.Iteration			= 0;
					CurVar.High					= long.Parse(TextBoxHigh.Text);
					CurVar.Low					= long.Parse(TextBoxLow.Text);
					CurVar.Variation			= int.Parse(TextBoxVariation.Text);
					if(CheckBoxIncremental.Checked)
					{
						CurVar.RangeType			= RangeType.RANDOMINCREMENTAL;
						CurVar.Count				= int.Parse(TextBoxCountAverage.Text);
					}
					else
					{
						CurVar.RangeType			= RangeType.RANDOM;
						CurVar.Average				= int.Parse(TextBoxCountAverage.Text);
					}
					// A range also keeps its Low text as a non-hex value.
					TheValue.StringValue			= TextBoxLow.Text;
					TheValue.Hexa				= false;
					CurVar.Values.Add( TheValue );
					break;
			}
			// Writes the variable to the selected dump under the OID chosen by ButtonEdit_Click.
			TheSnmpDeviceSimulator.SetVarValue(UserName, Item.SubItems[0].Text, Item.SubItems[1].Text, CurrentEditingOID, CurVar);
		}

		private void ButtonClose_Click(object sender, System.EventArgs e)
		{
			GroupBoxEdit.Visible = false;
		}

		private void NumericUpDownLogLevel_ValueChanged(object sender, System.EventArgs e)
		{
			// The console message shows the new level in brackets and then the old level.
			int PreviousLogLevel = MyLog.LogLevel;
			MyLog.LogLevel = (int)NumericUpDownLogLevel.Value;
			Console.Out.WriteLine("[{0}] log level has been modified from {1} to {0}", MyLog.LogLevel, PreviousLogLevel);
			// Saves the new level to the executable's configuration file, so the next start reads
			// it back in FormMain_Load.
			Configuration ExeConfiguration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			ExeConfiguration.AppSettings.Settings["LogLevel"].Value = NumericUpDownLogLevel.Value.ToString();
			ExeConfiguration.Save(ConfigurationSaveMode.Modified);
		}

		private void _btnSaveConfiguration_Click(object sender, System.EventArgs e)
		{
			// Any failure while writing is shown in full.
			_saveFileDialog.Filter = "Xml file(*.xml)|*.xml";
			_saveFileDialog.RestoreDirectory = true;

			if(_saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					SaveConfiguration(_saveFileDialog.FileName);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.ToString());
				}
			}
		}

		private void _btnLoadConfiguration_Click(object sender, System.EventArgs e)
		{
			// The add-dump dialog is reused here, and the filter set here stays on it for later
			// Add Device Dump clicks.
			_openFileDialogAddDevice.Filter = "Xml file(*.xml)|*.xml";
			if(_openFileDialogAddDevice.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					LoadConfiguration(_openFileDialogAddDevice.FileName);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.ToString());
				}
			}
		}

		void SaveConfiguration( string FileName )
		{
			// Writes one JS_SNMP_Device element per device under a JSSNMPDevices root, with the
			// dump file name, category, model, IP, community and status as attributes, in the
			// format LoadConfiguration reads.
			XmlDocument Doc = new XmlDocument();
			Doc.AppendChild(Doc.CreateElement( "JSSNMPDevices" ));
			foreach(SnmpDevice device in TheSnmpDeviceSimulator.SNMPDevices.Values)
			{
				XmlElement Device = Doc.CreateElement("JS_SNMP_Device");
				Device.SetAttribute("FileName", TheSnmpDeviceSimulator.GetFileName(device.Category, device.Model));
				Device.SetAttribute("Category", device.Category);
				Device.SetAttribute("Model", device.Model);
				Device.SetAttribute("IPAddress", device.IP);
				Device.SetAttribute("Community", device.CommunityString);
				// Status is written as the enum name, which LoadConfiguration compares with the
				// RUNNING text.
				Device.SetAttribute("Status", device.Status.ToString());
				Doc.DocumentElement.AppendChild(Device);
			}
				Doc.Save(FileName);
		}

        public void LoadConfiguration(string FileName)
        {
            Console.Out.WriteLine("Loading SNMP Device configuration file: {0}", FileName);
            // A missing file throws instead of showing a message, leaving the caller to report it.
            if (!File.Exists(FileName))
                throw new FileNotFoundException(FileName + " could not be found.");
            XmlDocument Doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the file are not fetched.
            Doc.XmlResolver = null;
            Doc.Load(FileName);
            // A file with another root name or with no child elements is ignored without notice.
            if (Doc.DocumentElement.Name.Equals("JSSNMPDevices") && Doc.DocumentElement.ChildNodes.Count != 0)
            {
                foreach (XmlElement Device in Doc.DocumentElement.ChildNodes)
                {
                    string FileNameDump = Device.GetAttribute("FileName");
                    string Category = Device.GetAttribute("Category");
                    string Model = Device.GetAttribute("Model");
                    string IPAddress = Device.GetAttribute("IPAddress");
                    string Community = Device.GetAttribute("Community");
                    string Status = Device.GetAttribute("Status");
                    // A dump not yet known is first added from "SNMP Dumps Cache/Dumps" under the
                    // startup folder, then loaded for the current user if it is not loaded yet.
                    if (!TheSnmpDeviceSimulator.IsSNMPDumpAlreadyAdded(Category, Model))
                        AddSNMPDump(Application.StartupPath + "/SNMP Dumps Cache/Dumps/" + FileNameDump);
                    if (!TheSnmpDeviceSimulator.IsAlreadyLoaded(UserName, Category, Model))
                        LoadSNMPDump(Category, Model);
                    // A device is created only when no device uses the IP and the simulator
                    // reports the address as free; both SNMP versions are enabled.
                    if (!TheSnmpDeviceSimulator.SNMPDevices.ContainsKey(IPAddress))
                    {
                        if (TheSnmpDeviceSimulator.IsIPAddressFree(IPAddress))
                        {
                                // A device whose saved status is RUNNING is started right after it
                                // is added; its grid row shows the status text from the file.
                                if (AddDevice(Category, Model, IPAddress, Community, Status, new bool[2] { true, true }) 
                                    && Status == RUNNING)
                                {
                                    ((SnmpDevice)TheSnmpDeviceSimulator.SNMPDevices[IPAddress]).StartSimulation();
                                }
                        }
                    }

                    // The cap is checked after each element, so the loop stops with a message once
                    // the count reaches the limit, even after the last element.
                    if (VerifyMaxDevices && MaxNumDevicesReached())
                    {
                        MessageBox.Show(MAX_DEVICES_REACHED_MSG);
                        break;
                    }
                }
            }
        }

		private void FormMain_Resize(object sender, System.EventArgs e)
		{
			// Minimizing hides the window and shows the tray icon; _notifyIcon_DoubleClick brings
			// the window back.
			if(FormWindowState.Minimized==this.WindowState)
			{ // Hide form window.
				Hide();
				// Show tray icon.
				_notifyIcon.Visible = true;
			}
		}

		private void _notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			// Shows the window and restores it from the minimized state.
			Show();
			WindowState = FormWindowState.Normal;
		}

		private void _pictureBox_Click(object sender, System.EventArgs e)
		{
			// Opens a web page through the shell; any failure is ignored.
			try
			{
				System.Diagnostics.Process.Start("www.solderex.example");
			}
			catch
			{
			}
		}

		private bool MaxNumDevicesReached()
		{
			// Compares the simulator's SimulatedDevices count with MAX_NUM_DEVICES; reaching the
			// value counts as reached.
			return TheSnmpDeviceSimulator.SimulatedDevices.Count>= MAX_NUM_DEVICES;
		}

		private void ButtonRemoveDeviceDump_Click(object sender, EventArgs e)
		{
			if (ComboBoxCategory.SelectedIndex >= 0 && ListBoxModels.SelectedIndex >= 0)
			{
				string Category = (string)ComboBoxCategory.Items[ComboBoxCategory.SelectedIndex];
				string Model = (string)ListBoxModels.Items[ListBoxModels.SelectedIndex];

				// A dump in use by any device can be neither unloaded nor removed.
				if (TheSnmpDeviceSimulator.IsDumpInUse(Category, Model))
				{
					MessageBox.Show("The selected SNMP Dump is in use " + "  by one or more SNMP devices.\r" +
						"Please remove all devices before unload the SNMP Dump.");
				}
				else
				{
					// Unloads the dump for the current user, removes it from the repository, then
					// rebuilds both lists from the simulator.
					TheSnmpDeviceSimulator.UnloadSNMPDump(UserName, Category, Model);
					TheSnmpDeviceSimulator.RemoveSNMPDump(Category, Model);
					RefreshAvailableDumpsList();
					RefreshLoadedDumpsList();
				}
			}
		}

		private void _picBoxHelp_Click(object sender, EventArgs e)
		{
			// Opens the compiled help file in ApplicationPath through the shell; failures are not
			// caught here.
			System.Diagnostics.Process.Start(Path.Combine(ApplicationPath, "solderex device simulator manual.chm"));
		}

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Asks whenever any device is listed, running or stopped; answering No cancels the
            // close.
            if (ListViewDevices.Items.Count > 0)
            {
                DialogResult result = MessageBox.Show("Actually there are devices running.\nAre you sure you want close the application?", "", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
            // The tray icon is hidden only when the close goes ahead.
            if (!e.Cancel)
                _notifyIcon.Visible = false;	// under Mono a visible tray icon left to the finalizer hangs the ending process
        }
	}
}
