/*
 * Saves chosen controls' position and size, and ListView column widths, to the registry when the
 * hosting form closes, and reads them back when it loads. Each control gets a Properties entry in
 * a hashtable, created on first access. That entry tracks the control's latest location and size
 * through its Move and Resize events. Setting RestoreLocation on the first Form ties the component
 * to that form's Load and Closing events and fixes the form part of the registry path. On Closing
 * every entry writes under its own key, and on Load every registered entry reads its values back.
 */
namespace Solderex.Tools.UIComponents
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// Restores a Control's location and/or a ListView's columns' widths to the original appearance as it was saved into the registry.
	/// </summary>
	[
	ProvideProperty("RestoreLocation", typeof(Control)),
	ProvideProperty("RestoreColumnsWidth", typeof(ListView)),
	ToolboxItem(true),
	ToolboxBitmap(typeof(RestoreFormSettings))
	]
	public class RestoreFormSettings : System.ComponentModel.Component, IExtenderProvider
	{
		private System.ComponentModel.Container components;
		string  m_RegPath;
		string	m_subRegPath;
		Registry_Root m_RegistryRoot;
		/// <summary>
		/// Maps each extended control to its Properties; EnsureExists adds entries on first use and
		/// none are ever removed.
		/// </summary>
		Hashtable m_properties;
		/// <summary>
		/// Set once a Form is bound, so any later form passed to SetRestoreLocation is not hooked.
		/// </summary>
		bool m_bindedToForm;
		/// <summary>
		/// The bound form; OnLoad suspends and resumes its layout around the restore.
		/// </summary>
		Form m_parent;

		/// <summary>
		/// Per control/listview properties
		/// </summary>
		public Properties this[object o]
		{
			get{ return EnsureExists(o);}
			// The assigned value is ignored; setting only makes sure an entry exists for the
			// control.
			set{ EnsureExists(o);}
		}

		/// <summary>
		/// Per-control state: the two flags the designer sets, plus the last size and location seen
		/// by the event handlers, which are what OnClosing saves.
		/// </summary>
		public class Properties
		{
			public bool RestoreLocation;
			public bool RestoreColumnsWidth;
			public int	m_normalLeft;
			public int	m_normalTop;
			public int	m_normalWidth;
			public int	m_normalHeight;
			public bool m_wasResized;
			public bool m_wasMoved;

			public Control m_parent;
			public	string m_subRegPath;

			public Properties(object o){

				// Forms default to restoring location and other controls opt in;
				// ResetRestoreLocation restores this same default.
				RestoreLocation = (o is Form);
				RestoreColumnsWidth = false;

				// CanExtend admits only Controls, so the cast holds for designer use; any other
				// key object throws here.
				m_parent = (Control)o;
				// A form stores its values directly under the form path, while another control
				// gets a subkey named after it, e.g. listView1.
				m_subRegPath = (o is Form)?(string.Empty):m_parent.Name;

				//bind events
				m_parent.Resize += new EventHandler(OnResize);
				// The handlers stay attached for the control's lifetime, so the flags record any
				// move or resize, including those made by LoadControlLocationAndState.
				m_parent.Move += new EventHandler(OnMove);
			}

			private void OnResize(object sender, EventArgs e)
			{
				// SaveControlLocation writes Width and Height only when this is set, so a control
				// that was never resized keeps the values stored earlier.
				m_wasResized = true;
				m_normalWidth = m_parent.Width;
				m_normalHeight = m_parent.Height;
			}

			private void OnMove(object sender, EventArgs e)
			{
				m_wasMoved = true;
				m_normalLeft = m_parent.Left;
				m_normalTop = m_parent.Top;
			}
		}

		public RestoreFormSettings()
		{
			m_properties = new Hashtable();
			m_RegistryRoot = Registry_Root.HKEY_CURRENT_USER;
			// Matches the DefaultValue on RegistryPath, so the designer does not serialize an
			// unchanged path.
			m_RegPath = @"Software\RestoreState\RestoreFormSettings";
			m_bindedToForm = false;
		}

		public RestoreFormSettings(System.ComponentModel.IContainer parent) : this()
		{
			parent.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Returns the entry for key, creating and storing one on first request; creating it also
		/// subscribes to the control's Move and Resize events.
		/// </summary>
		private Properties EnsureExists(object key)
		{
			Properties p = (Properties)m_properties[key];
			if (p == null){
				p = new Properties(key);
				m_properties[key] = p;
			}
			return p;
		}

		/// <summary>
		/// Registry Root (HKEY_LOCAL_MACHINE, HKEY_CURRENT_USER, ...)
		/// </summary>
		[Category("RestoreFormSettings"),
		DefaultValue(Registry_Root.HKEY_CURRENT_USER),
		Description("Registry root to store path.")]
		public Registry_Root RegistryRoot
		{
			set{m_RegistryRoot = value;}
			get{return m_RegistryRoot;}
		}

		/// <summary>
		/// Registry root to save controls' positions and listviews' column sizes
		/// </summary>
		[Category("RestoreFormSettings"),
		Description("Registry path to store controls' positions"),
		DefaultValue("Software\\RestoreState\\RestoreFormSettings")]
		public string RegistryPath
		{
			set{m_RegPath = value;}
			get{return m_RegPath;}
		}

		/// <summary>
		/// Gets the restore location.
		/// </summary>
		/// <param name="c">C Control to get the restore location from.</param>
		[Category("RestoreFormSettings"),
		Description("Save and restore Control's position and size")]
		public bool GetRestoreLocation(Control c)
		{
			return this[c].RestoreLocation;
		}
		
		/// <summary>
		/// Set location to restore
		/// </summary>
		public void SetRestoreLocation(Control c, bool val)
		{
			this[c].RestoreLocation = val;
			// Only the first Form is bound; m_subRegPath becomes its name wrapped in backslashes,
			// e.g. \MainForm\, placed between RegistryPath and each control's own subpath.
			if(m_bindedToForm == false){
				Form f = c as Form;
				if(f != null){
					f.Closing += new CancelEventHandler(OnClosing);
					f.Load += new EventHandler(OnLoad);
					m_subRegPath =  @"\" + f.Name + @"\";
					m_parent = f;
					m_bindedToForm = true;
				}
			}
		}

		/// <summary>
		/// Found by name by the designer; forms are always serialized, other controls only when the
		/// flag is on.
		/// </summary>
		private bool ShouldSerializeRestoreLocation(Control c)
		{
			if(c is Form)
				return true;

			if(this[c].RestoreLocation)
				return true;

			return false;
		}

		private void ResetRestoreLocation(Control c)
		{
			this[c].RestoreLocation = c is Form;
		}

		/// <summary>
		/// Gets the restore columns' widths.
		/// </summary>
		/// <param name="c">List View to get the restore columns' widths from.</param>
		[
		Category("RestoreFormSettings"),
		Description("Save and restore ListView's column widths")
		]
		public bool GetRestoreColumnsWidth(Control c)
		{
			return this[c].RestoreColumnsWidth;
		}

		/// <summary>
		/// Set column widths to restore
		/// </summary>
		public void SetRestoreColumnsWidth(Control c, bool val)
		{
			this[c].RestoreColumnsWidth = val;
		}

		private bool ShouldSerializeRestoreColumnsWidth(Control c)
		{
			return this[c].RestoreColumnsWidth;
		}

		/// <summary>
		/// Obtains the proper registry key
		/// </summary>
		private RegistryKey GetRegistryKey(string  regpath)
		{
			RegistryKey rkey;
			
			// CreateSubKey opens the key or creates it if missing, so loading from an unused path
			// creates empty keys and reads nothing. The default branch covers HKEY_USERS and any
			// other value.
			switch(RegistryRoot){
				case Registry_Root.HKEY_CLASSES_ROOT:
					rkey =Registry.ClassesRoot.CreateSubKey(regpath);
					break;
				case Registry_Root.HKEY_CURRENT_CONFIG:
					rkey = Registry.CurrentConfig.CreateSubKey(regpath);
					break;
				case Registry_Root.HKEY_CURRENT_USER:
					rkey = Registry.CurrentUser.CreateSubKey(regpath);
					break;
				case Registry_Root.HKEY_LOCAL_MACHINE:
					rkey = Registry.LocalMachine.CreateSubKey(regpath);
					break;
				default:
					rkey = Registry.Users.CreateSubKey(regpath);
					break;
			}
			return rkey;
		}

		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			foreach (DictionaryEntry de in m_properties){
				Properties p = (Properties)de.Value;
				// E.g. Software\RestoreState\RestoreFormSettings + \MainForm\ + listView1; for the
				// form itself the control part is empty and the path ends in a backslash.
				string regpath = m_RegPath + m_subRegPath + p.m_subRegPath;
				RegistryKey rkey =  GetRegistryKey(regpath);
				
				// location
				if(p.RestoreLocation){
					if(p.m_parent is Form){
						FormWindowState wstate = ((Form)p.m_parent).WindowState;
				
						rkey.SetValue("WindowState",(int)wstate);

						//dont save position, size if maximized or minimized
						if((int)wstate == (int)FormWindowState.Normal)
							SaveControlLocation(rkey, p);
					}
					else
						SaveControlLocation(rkey, p);
				}

				// Columns width
				ListView lv = p.m_parent as ListView ;
				string  subpath = regpath  + "\\" + "ColumnHeaders";

				if(p.RestoreColumnsWidth && lv != null){
					RegistryKey columnsKey = GetRegistryKey(subpath);
					foreach (ColumnHeader c in lv.Columns){
						// Widths are named by column index, "0", "1" and so on, which
						// LoadListViewColumns reads back by the same indexes.
						columnsKey.SetValue(lv.Columns.IndexOf(c).ToString(), c.Width);
					}
				}
			}
		}

		private void SaveControlLocation(RegistryKey key, Properties p)
		{
			// Values are written only if this session moved the control; otherwise the values
			// stored by an earlier run stay.
			if(p.m_wasMoved){
				key.SetValue("Left",p.m_normalLeft);			            
				key.SetValue("Top", p.m_normalTop);
			}
			if(p.m_wasResized){
				key.SetValue("Width", p.m_normalWidth);					
				key.SetValue("Height", p.m_normalHeight);
			}
		}

		private void OnLoad(object sender, EventArgs e)
		{
			//to avoid painting twice
			m_parent.SuspendLayout();
			
			// Only controls already registered in m_properties when Load fires are restored.
			foreach (DictionaryEntry de in m_properties){
				Properties p = (Properties)de.Value;
				string regpath = m_RegPath + m_subRegPath + p.m_subRegPath;

				if(p.RestoreLocation){
					RegistryKey rkey = GetRegistryKey(regpath);
					if(rkey != null)
						LoadControlLocationAndState(rkey, p);
				}

				if(p.RestoreColumnsWidth){
					string subpath = regpath  + "\\" + "ColumnHeaders";
					RegistryKey rkey =  GetRegistryKey(subpath);
					LoadListViewColumns(rkey, p);
				}
			}
			m_parent.ResumeLayout();
		}

		private void LoadListViewColumns(RegistryKey key, Properties p)
		{
			ListView lv = p.m_parent as ListView;
			if(lv != null && key != null){
				object o;
				
				foreach( ColumnHeader c in lv.Columns){
					o = key.GetValue(lv.Columns.IndexOf(c).ToString());

					if(o != null)
						c.Width = (int)o;
				}
			}
		}

		private void LoadControlLocationAndState(RegistryKey key, Properties p)
		{
			object o, l, w, h;
			o =key.GetValue("Left");
			l =key.GetValue("Top");
			w=key.GetValue("Width");
			h=key.GetValue("Height");

			// Location and size are applied only when both halves are stored; the int casts rely
			// on SetValue having stored ints.
			if(o != null && l != null)
				p.m_parent.Location = new Point((int)o, (int)l);

			if(w != null && h != null)
				p.m_parent.Size = new Size((int)w,(int)h);

			// WindowState is applied last, after the bounds that were saved while the form was
			// Normal.
			Form f = p.m_parent as Form;
			if(f != null){
				o =key.GetValue("WindowState");
				if(o != null)
					f.WindowState = (FormWindowState)o;
			}
		}

		/// <summary>
		/// Offers both properties to any Control; RestoreColumnsWidth is declared for ListView, and
		/// only a ListView acts on it when saving and loading.
		/// </summary>
		bool IExtenderProvider.CanExtend(object o)
		{
			if(o is Control)
				return true;
			else
				return false;
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
