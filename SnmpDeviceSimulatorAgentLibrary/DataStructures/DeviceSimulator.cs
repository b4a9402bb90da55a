/*
 * Hosts SNMP device simulations: it keeps a registry of dump files by category and model read from
 * Categories.xml, a set of dumps loaded per user, and a table of simulated devices keyed by IP
 * address, each built from one loaded dump. The constructor reads Users.xml and Categories.xml
 * under the application's startup folder while a background thread gathers the host's IP
 * addresses, then waits for that thread. A user loads a dump under the key User|Category|Model,
 * and the file is copied from the shared cache into the user's folder the first time. A device can
 * then be added on a free address, which moves that address from the free list to the assigned
 * list until the device is removed. Callers start, stop and reconfigure devices, edit dump
 * variables, read get/get-next statistics, and save a user's devices and modified dumps back to
 * XML under the user's folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using Solderex.Core.Snmp.Engine;

namespace Solderex.Tools.SnmpDeviceSimulator.DataStructures
{
	public class DeviceSimulator
	{
		/// <summary>
		/// Loaded dumps, keyed by "User|Category|Model" (for example "ann|Router|X100") and holding
		/// SnmpDump values; a key is added only by the private LoadSNMPDump and removed by
		/// UnloadSNMPDump.
		/// </summary>
		private Hashtable _SNMPDumps = new Hashtable();
		/// <summary>
		/// Simulated devices, keyed by the IP address string the device answers on and holding
		/// SnmpDevice values.
		/// </summary>
		private Hashtable _SNMPDevices = new Hashtable();
		/// <summary>
		/// Users read from Users.xml, keyed by name and holding SnmpDeviceSimulatorUser values;
		/// nearly every per-user method first checks membership here.
		/// </summary>
		private Hashtable _Users = new Hashtable();

		/// <summary>
		/// Free host addresses. Being static, this list and the assigned list are shared by every
		/// DeviceSimulator in the process. AddDevice and GetIPAddress take addresses from it, and
		/// ReleaseIPAddress puts them back.
		/// </summary>
		private static List<string> _IPAddresses = new List<string>();
		/// <summary>
		/// Addresses handed out by AddDevice or GetIPAddress; GetIPAddresses subtracts these from a
		/// fresh address scan.
		/// </summary>
		private static List<string> _AssignedIPAddresses = new List<string>();

		/// <summary>
		/// Category name mapped to a Hashtable of model name to dump file name, where the file name
		/// is relative to the cache Dumps folder.
		/// </summary>
		private Hashtable DumpCategories;

		private string ApplicationPath;

		/// <summary>
		/// Cache Dumps folder with a trailing slash, so bare file names can be appended directly.
		/// </summary>
		private string _SNMPDumpsCacheFolder;

		/// <summary>
		/// Thread used to load IP addresses from the network adapter into memory
		/// </summary>
		private Thread LoadIpAddressesThread=new Thread(new ThreadStart(LoadIPAddresses));
		#region Constructor / Destructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public DeviceSimulator()
		{
			LoadConfiguration();
		}


		/// <summary>
		/// Default destructor
		/// </summary>
		~DeviceSimulator()
		{
			//Verify that thread is stoped before release it.
			if (LoadIpAddressesThread.IsAlive)
				LoadIpAddressesThread.Abort();
			// Drops the reference once any running load has been aborted.
			LoadIpAddressesThread=null;
		}

		#endregion

		#region Retrieval / Statistics Get methods
		/// <summary>
		/// Snapshot of the loaded dump keys, each in User|Category|Model form; later loads do not
		/// change the returned list.
		/// </summary>
		public ArrayList LoadedSNMPDumps
		{
			get
			{
				ArrayList list=new ArrayList();
				foreach (string key in this._SNMPDumps.Keys)
					list.Add(key);
				return list;
			}
		}

		/// <summary>
		/// Returns the live table rather than a copy, so changes made through it affect the
		/// simulator directly.
		/// </summary>
		public Hashtable SNMPDumps
		{
			get
			{
				return this._SNMPDumps;
			}
		}

		/// <summary>
		/// Returns the shared static free list itself, so it reflects later assignments and
		/// releases.
		/// </summary>
		public List<string> IPAddresses
		{
			get
			{
				return _IPAddresses;
			}
		}

		public Hashtable SNMPDevices
		{
			get
			{
				return _SNMPDevices;
			}
		}

		/// <summary>
		/// One properties object per device, in the hashtable's enumeration order.
		/// </summary>
		public ArrayList SimulatedDevices
		{
			get
			{
				ArrayList list=new ArrayList();
				foreach (SnmpDevice device in this._SNMPDevices.Values)
					list.Add(device.Properties);
				return list;
			}
		}

		/// <summary>
		/// Counts the free list only; assigned addresses are not included.
		/// </summary>
		public int FreeIPAddresses
		{
			get
			{
				return _IPAddresses.Count;
			}
		}

		public Hashtable Users
		{
			get
			{
				return this._Users;
			}
		}

		public Hashtable SNMPDumpCategories
		{
			get {return DumpCategories;}
		}

		public string SNMPDumpsCacheFolder
		{
			get
			{return _SNMPDumpsCacheFolder;}
		}

		/// <summary>
		/// Returns the user's configured addresses that are still on the free list, which leaves
		/// out any address already taken by a device; an unknown user gives null.
		/// </summary>
		public ArrayList GetUserIPAddresses(string User)
		{
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return null;
			}
			ArrayList list=new ArrayList();
			SnmpDeviceSimulatorUser user=(SnmpDeviceSimulatorUser)Users[User];
			Console.Out.WriteLine("[4]Retrieving IP Addresses for: "+User);
			foreach (string ip in user.IPAddresses)
				if (_IPAddresses.Contains(ip))
				{
					list.Add(ip);
					Console.Out.WriteLine("[5]"+ip);
				}
			return list;
		}

		/// <summary>
		/// Picks the loaded dump keys whose text contains the user name; an unknown user gives
		/// null.
		/// </summary>
		public ArrayList GetLoadedSNMPDumps(string User)
		{
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return null;
			}
			Console.Out.WriteLine("[4]Retrieving Loaded SNMP Dumps for: "+User);
			ArrayList list=new ArrayList();
			foreach (string dump in _SNMPDumps.Keys)
				if (dump.IndexOf(User)>=0)
				{
					list.Add(dump);
					Console.Out.WriteLine("[5]"+dump);
				}
			return list;
		}

		/// <summary>
		/// Walks the user's configured addresses and returns properties for those that currently
		/// host a device; configured addresses with no device are skipped.
		/// </summary>
		public ArrayList GetSimulatedDevices(string User)
		{
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return null;
			}

			ArrayList devices=new ArrayList();
			SnmpDeviceSimulatorUser user=(SnmpDeviceSimulatorUser) Users[User];
			Console.Out.WriteLine("[4]Retrieving Simulated Device for: "+User);
			foreach (string ip in user.IPAddresses)
			{
				if (_SNMPDevices.ContainsKey(ip))
				{
					SnmpDeviceProperties properties=((SnmpDevice)_SNMPDevices[ip]).Properties;
					devices.Add(properties);
					Console.Out.WriteLine("[5]"+properties.IpAddress+" - "+properties.Category+" - "+properties.Model);
				}
			}		
			return devices;
		}
		#endregion

		/// <summary>
		/// Rebuilds the category registry from scratch. A fresh table is assigned before anything
		/// is read, so a failed read leaves an empty or partial registry rather than the previous
		/// one.
		/// </summary>
		public void LoadDumpCategories()
		{
			XmlDocument doc=new XmlDocument();
			DumpCategories=new Hashtable();
			try
			{
				//Load Categories file
				string CategoriesXmlPath=ApplicationPath+"/SNMP Dumps Cache/Categories.xml";
				Console.Out.WriteLine("[5]Loading categories from: "+CategoriesXmlPath);
				doc.Load(CategoriesXmlPath);
				// The root element must be named JSSNMPDEVICESIMULATOR; any other name throws into
				// the catch below, which only logs.
				if (!doc.DocumentElement.Name.Equals("JSSNMPDEVICESIMULATOR"))
					throw new Exception("Incorrect Categories configuration file format.");
				//Load each dump accordingly to categories file
				foreach (XmlElement dumpElement in doc.DocumentElement.ChildNodes)
				{
					string DumpFilePath=ApplicationPath+"/SNMP Dumps Cache/Dumps/"+dumpElement.GetAttribute("path");
					Console.Out.WriteLine("[5]Loading Snmp Dump in file: "+DumpFilePath);
					// An entry is registered only when its dump file is present in the cache, so
					// missing files drop out quietly, with only a log line.
					if (File.Exists(DumpFilePath))
					{
						Console.Out.WriteLine("[5]File exists");
						Hashtable models;
						if (!SNMPDumpCategories.ContainsKey(dumpElement.GetAttribute("category")))
						{
							models=new Hashtable();
							SNMPDumpCategories.Add(dumpElement.GetAttribute("category"),models);
						}
						else
						{ 
							models = (Hashtable)SNMPDumpCategories[dumpElement.GetAttribute("category")];
						}
						Console.Out.WriteLine(String.Format("[5]Adding Category: {0}, Model: {1}",dumpElement.GetAttribute("category"),dumpElement.GetAttribute("model")));
						// A second entry with the same category and model throws here; the catch
						// logs it, and later entries in the file are then not loaded.
						models.Add(dumpElement.GetAttribute("model"),dumpElement.GetAttribute("path"));
					}
					else
					{
						Console.Out.WriteLine("[1]File not found: "+DumpFilePath);
					}
				}
				Console.Out.WriteLine("[5]Categories succesfully loaded");
			}
			catch (Exception exp)
			{	Console.Out.WriteLine("[1]"+exp.ToString());}
		}

		/// <summary>
		/// Resit all devices according to the supported version values
		/// </summary>
		/// <param name="VersionSupport">True for the supported version value to be updated</param>
		public void UpdateSupportedVersions(bool[] VersionSupport)
		{
			// Each device receives the same array; UpdateDeviceSettings reads index 0 as v1
			// support and index 1 as v2.
			IDictionaryEnumerator SNMPDeviceEnumerator=this.SNMPDevices.GetEnumerator();
			while(SNMPDeviceEnumerator.MoveNext())
				((SnmpDevice)SNMPDevices[(string)SNMPDeviceEnumerator.Key]).UpdateSupportedVersions(VersionSupport);
		}

		/// <summary>
		/// Rewrites Users/&lt;User&gt;/Configuration.xml with one JS_SNMP_Device element per
		/// qualifying device, replacing any earlier file; the user's folder has to exist for the
		/// save to succeed.
		/// </summary>
		public void SaveUserConfiguration(string User)
		{
			Console.Out.WriteLine("[5]saving user configuration. User: "+User);
			XmlDocument doc=new XmlDocument();
			doc.LoadXml("<JsSnmpDevices></JsSnmpDevices>");
			foreach (string key in SNMPDevices.Keys)
			{
				// Devices are keyed by IP: take those made from this user's dumps
				if (SNMPDumps.ContainsKey(User+"|"+((SnmpDevice)SNMPDevices[key]).Category+"|"+((SnmpDevice)SNMPDevices[key]).Model))
				{
					Console.Out.WriteLine("[6]["+((SnmpDevice)SNMPDevices[key]).Category+", "+((SnmpDevice)SNMPDevices[key]).Model+"]");
					XmlElement element=doc.CreateElement("JS_SNMP_Device");
					element.SetAttribute("Category",((SnmpDevice)SNMPDevices[key]).Category);
					element.SetAttribute("Model",((SnmpDevice)SNMPDevices[key]).Model);
					element.SetAttribute("IPAddress",((SnmpDevice)SNMPDevices[key]).IP);
					element.SetAttribute("Community",((SnmpDevice)SNMPDevices[key]).CommunityString);
					doc.DocumentElement.AppendChild(element);
				}
			}
			doc.Save(ApplicationPath+"/Users/"+User+"/Configuration.xml");
		}

		/// <summary>
		/// IP must already be a device key; otherwise the status lookup throws. Returns true only
		/// when the device was STOPPED and started without an exception; a start failure is logged
		/// and reported as false.
		/// </summary>
		public bool StartSimulation(string IP)
		{
			Console.Out.WriteLine("[5]Starting device on: "+IP);
			if (((SnmpDevice)SNMPDevices[IP]).Status==DeviceStatus.STOPPED)
			{
				try
				{
					((SnmpDevice)SNMPDevices[IP]).StartSimulation();
					return true;
				}
				catch (Exception exp)
				{
					Console.Out.WriteLine("[1]Error starting device on: "+IP+"\n"+exp);
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true only for a device that was RUNNING; for any other status nothing is done.
		/// IP must be a device key.
		/// </summary>
		public bool StopSimulation(string IP)
		{
			Console.Out.WriteLine("[5]Stopping device on: "+IP);
			if (((SnmpDevice)SNMPDevices[IP]).Status==DeviceStatus.RUNNING)
			{
				((SnmpDevice)SNMPDevices[IP]).StopSimulation();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Matches on category and model alone, so a device built from any user's copy of that dump
		/// counts as using it.
		/// </summary>
		public bool IsDumpInUse(string Category, string Model)
		{
			IDictionaryEnumerator SNMPDeviceEnumerator=this.SNMPDevices.GetEnumerator();
			while(SNMPDeviceEnumerator.MoveNext())
			{
				SnmpDevice dev=(SnmpDevice)SNMPDevices[(string)SNMPDeviceEnumerator.Key];
				if (dev.Category==Category && dev.Model==Model)
					return true;
			}
			return false;
		}


		/// <summary>
		/// Loads a Snmp Dump file given the user and configuration components of the dump
		/// </summary>
		/// <param name="User">User who is loading the dump</param>
		/// <param name="Category">Dump category</param>
		/// <param name="Model">Dump model</param>
		/// <returns>True if the load is successfull, False otherwise.</returns>
		public bool LoadSNMPDump(string User, string Category, string Model, bool AutoLoad)
		{
			// Resolves the file name through the category registry before loading. An unregistered
			// category makes the models lookup null and throws, and an unregistered model passes a
			// null file name on.
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return false;
			}
			Console.Out.WriteLine(String.Format("[2]Loading Snmp Dump -{0}  -{1}  -{2}",User,Category,Model));
			Hashtable models=(Hashtable)DumpCategories[Category];
			return this.LoadSNMPDump(User, (string)models[Model], Category, Model, AutoLoad);
		}

		public void UnloadSNMPDump (string User, string Category, string Model)
		{
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return;
			}
			Console.Out.WriteLine(String.Format("[2]Unloading Snmp Dump -{0}  -{1}  -{2}",User,Category,Model));
			// The dump stays loaded while any device with the same category and model exists,
			// whichever user the device belongs to.
			if ((SNMPDumps.ContainsKey(User+"|"+Category+"|"+Model)) && (!IsDumpInUse(Category,Model)))
			   SNMPDumps.Remove(User+"|"+Category+"|"+Model);
		}

		/// <summary>
		/// Removes the model from the in-memory registry and from Categories.xml. The cached dump
		/// file and any loaded copies are left in place. An unknown category does nothing.
		/// </summary>
		public void RemoveSNMPDump(string category, string model)
		{
			if (DumpCategories.Contains(category))
			{
				Hashtable dumps=(Hashtable)DumpCategories[category];
				dumps.Remove(model);

				//Remove entry from XML Categories file.
				string CategoriesXmlPath=ApplicationPath+"/SNMP Dumps Cache/Categories.xml";
				XmlDocument doc=new XmlDocument();
				if (File.Exists(CategoriesXmlPath))
				{	
					doc.Load(CategoriesXmlPath);
					XmlNode node=null;
                    // Only the first matching entry is removed; the file is saved whether or not a
                    // match was found.
                    foreach (XmlNode aux in doc.FirstChild.ChildNodes)
					{	
						if (aux.Attributes["category"].Value==category && aux.Attributes["model"].Value==model)
						{	
							node=aux;
							break;
						}
					}
					if (node!=null)
						doc.FirstChild.RemoveChild(node);
					//Save the file.
					doc.Save(CategoriesXmlPath);
				}
				//Remove category if there are no Dumps
				if (dumps.Values.Count==0)
					DumpCategories.Remove(category);
			}
		}

		/// <summary>
		/// Registers a new dump file: the file is validated, copied into the cache, added to the
		/// registry and appended to Categories.xml. It throws on a wrong root element, a root with
		/// no attributes, or a category and model pair that is already registered.
		/// </summary>
		public void AddSNMPDump (string FileName)
		{
			Console.Out.WriteLine("[2]Adding Snmp Dump from file: "+FileName);
			XmlDocument doc=new XmlDocument();
			// With no resolver, external resources the file refers to, such as a DTD, are not
			// fetched during Load.
			doc.XmlResolver=null;
			doc.Load(FileName);
			if (!doc.DocumentElement.Name.Equals("JSSNMPDEVICE"))
				throw (new Exception("Incorrect SNMP Device Configuration file format"));
			if (doc.DocumentElement.Attributes.Count==0)
				throw (new Exception("Incomplete document header.\nPlease complete category and model details and try again."));
			string category=doc.DocumentElement.GetAttribute("category");
			string model=doc.DocumentElement.GetAttribute("model");
			// The category is created before the model check, so it remains even when the
			// duplicate exception below is thrown.
			if (!DumpCategories.ContainsKey(category))
				DumpCategories[category]=new Hashtable();
			Hashtable models=(Hashtable)DumpCategories[category];
			if (!models.ContainsKey(model))
			{
				Console.Out.WriteLine(String.Format("[5]Adding SNMP Dump, Category: {0}, Model: {1}",category,model));
				//Save file to the cache
				string fileName=Path.GetFileName(FileName);
				// A cached file with the same name is kept as it is, and the new model points at
				// that existing file.
				if (!File.Exists(SNMPDumpsCacheFolder+fileName))
					File.Copy(FileName,SNMPDumpsCacheFolder+fileName);
				//Register filename, add to models hashtable.			
				models.Add(model,fileName);

				//Add entry to XML Categories file.
				string CategoriesXmlPath=ApplicationPath+"/SNMP Dumps Cache/Categories.xml";
				XmlDocument doc2=new XmlDocument();
				// Creates the categories document with its expected root when no file exists yet,
				// so the first added dump starts a valid file.
				if (File.Exists(CategoriesXmlPath))
				{	doc2.Load(CategoriesXmlPath);}
				else
				{	doc2.LoadXml("<JSSNMPDEVICESIMULATOR></JSSNMPDEVICESIMULATOR>");}
				XmlElement node=doc2.CreateElement("JSSNMPDEVICE");
				node.SetAttribute("category",category);
				node.SetAttribute("model",model);
				node.SetAttribute("path",fileName); 
				doc2.DocumentElement.AppendChild(node);
				doc2.Save(CategoriesXmlPath);
			}
			else
				throw new Exception("SNMP device already added.");
		}

		public bool IsSNMPDumpAlreadyAdded (string category, string model)
		{
			bool fileAlreadyAdded= false;
			if (DumpCategories.ContainsKey(category))
			{
				Hashtable models= (Hashtable)DumpCategories[category];
				if (models.Contains(model))
				{
					fileAlreadyAdded=true;
				}
			}
			return fileAlreadyAdded;
		}

		public void SaveDump(string User, string Category, string Model)
		{
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return;
			}
			Hashtable models=(Hashtable)DumpCategories[Category];
			string fileName=(string)models[Model];
			SnmpDump dump=(SnmpDump)SNMPDumps[User+"|"+Category+"|"+Model];
			Console.Out.WriteLine(String.Format("[2]Saving User: {0}, Category: {1}, Model{2}, to file: {3}",User,Category,Model,fileName));
			if (dump.Modified)
				dump.Save(ApplicationPath+"/Users/"+User+"/SNMP Dumps/"+fileName);
		}

		/// <summary>
		/// A dump that is not loaded counts as unmodified.
		/// </summary>
		public bool IsDumpModified (string User,string Category, string Model)
		{
			if (SNMPDumps.ContainsKey(User+"|"+Category+"|"+Model))
				return ((SnmpDump)SNMPDumps[User+"|"+Category+"|"+Model]).Modified;
			else
				return false;
		}
		#region Methods to addes / Remove devices for the simulation
		/// <summary>
		/// Defaults to supporting both v1 and v2.
		/// </summary>
		public bool AddDevice (string User, string IP, string Category, string Model, string CommunityString)
		{
			return AddDevice(User, IP, Category, Model, CommunityString, new bool[] {true, true});
		}

		public bool AddDevice (string User, string IP, string Category, string Model, string CommunityString, bool[] VersionSupport)
		{
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return false;
			}
			Console.Out.WriteLine(String.Format("[2]Adding device User: {0}, Category: {1}, Model{2}, IP: {3}",User,Category,Model,IP));
			// Both conditions must hold: the user has this dump loaded, and the IP is still on the
			// free list. An assigned or unknown address returns false with no change.
			if ((SNMPDumps.ContainsKey(User+"|"+Category+"|"+Model)) && (this.IsIPAddressFree(IP)))
			{
				// Parse throws on text that is not an IP address; this happens before any table is
				// touched.
				IPAddress address=IPAddress.Parse(IP);
				SnmpDevice device=new SnmpDevice(address,(SnmpDump)SNMPDumps[User+"|"+Category+"|"+Model],CommunityString,Category,Model,VersionSupport);
				this._SNMPDevices.Add(IP, device);
				_AssignedIPAddresses.Add(IP);
				// Moves the address from free to assigned so that GetIPAddress and later AddDevice
				// calls skip it.
				_IPAddresses.Remove(IP);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Changes only the community string and version flags of an existing device.
		/// VersionSupport needs at least two entries: index 0 for v1 and index 1 for v2.
		/// </summary>
		public bool UpdateDeviceSettings(string User, string IP, string CommunityString, bool[] VersionSupport)
		{
			if (!Users.ContainsKey(User))
			{
				Console.Out.WriteLine("[1]User not exists: "+User);
				return false;
			}
			if (!this.SNMPDevices.ContainsKey(IP))
			{return false;}
			((SnmpDevice)SNMPDevices[IP]).CommunityString=CommunityString;
			((SnmpDevice)SNMPDevices[IP]).SupportV1=VersionSupport[0];
			((SnmpDevice)SNMPDevices[IP]).SupportV2=VersionSupport[1];
			return true;
		}

		public string GetIPAddress()
		{
			if ((_IPAddresses.Count>0) && (!_AssignedIPAddresses.Contains(_IPAddresses[0])))
			{
				string ip=_IPAddresses[0];
				_AssignedIPAddresses.Add(ip);
				_IPAddresses.Remove(ip);
				return ip;
			}
			else
				return "";
		}

		public bool IsIPAddressFree(string IP)
		{
			return (_IPAddresses.Contains(IP));
		}

		/// <summary>
		/// Each call moves the address to the end of the free list, so a released address is handed
		/// out after the others.
		/// </summary>
		public void ReleaseIPAddress(string IP)
		{
			_AssignedIPAddresses.Remove(IP);
			_IPAddresses.Add(IP);
		}

		/// <summary>
		/// Stops a running device before removing it and returning its address to the free list. IP
		/// must be a device key, or the status lookup throws.
		/// </summary>
		public void RemoveDevice(string IP)
		{
			Console.Out.WriteLine("[5]Removing Device from IP: "+IP);
			if (((SnmpDevice)SNMPDevices[IP]).Status==DeviceStatus.RUNNING)
			{
				((SnmpDevice)SNMPDevices[IP]).StopSimulation();
			}
			this.SNMPDevices.Remove(IP);
			this.ReleaseIPAddress(IP);
		}


		public SnmpDeviceProperties GetDeviceProperties(string IP)
		{
			if (this.SNMPDevices.ContainsKey(IP))
				return ((SnmpDevice)this.SNMPDevices[IP]).Properties;
			else
				return null;
		}

		#endregion

		public SnmpDeviceSimulatorUser GetUser(string User)
		{
			if (_Users.ContainsKey(User))
				return (SnmpDeviceSimulatorUser)_Users[User];
			else
				return null;
		}

		/// <summary>
		/// Copies the variable's fields one by one into a serializable object. It returns null when
		/// the dump is not loaded or the OID is unknown.
		/// </summary>
		public SerializableSnmpVar GetSnmpVar(string User, string Category, string Model, string OID)
		{
			if (!this._SNMPDumps.ContainsKey(User+"|"+Category+"|"+Model))
				return null;
			SnmpDump dump=(SnmpDump)_SNMPDumps[User+"|"+Category+"|"+Model];
			if (dump.GetVar(OID)==null)
				return null;
			SerializableSnmpVar var=new SerializableSnmpVar();
			var.Average = dump.GetVar(OID).Average;
			var.Count = dump.GetVar(OID).Count;
			var.High = dump.GetVar(OID).High;
			var.Iteration = dump.GetVar(OID).Iteration;
			var.Low = dump.GetVar(OID).Low;
			var.Modified = dump.GetVar(OID).Modified;
			var.OID = dump.GetVar(OID).OID;
			var.Probabilistic = dump.GetVar(OID).Probabilistic;
			var.RangeType = dump.GetVar(OID).RangeType;
			var.Syntax = dump.GetVar(OID).Syntax;
			var.Type = dump.GetVar(OID).Type;
			var.Values = dump.GetVar(OID).Values;
			var.Variation = dump.GetVar(OID).Variation;

			return var;
		}

		/// <summary>
		/// Returns false when the dump is not loaded. For a loaded dump the OID must exist, because
		/// the copy goes into the existing variable. The Modified flag then makes SaveDump write
		/// the file.
		/// </summary>
		public bool SetVarValue(string User, string Category, string Model, string OID, SerializableSnmpVar TheValue)
		{
			if (!this._SNMPDumps.ContainsKey(User+"|"+Category+"|"+Model))
				return false;
			SnmpDump dump=(SnmpDump)_SNMPDumps[User+"|"+Category+"|"+Model];
			SnmpVar var=dump.GetVar(OID);
			var.Copy(TheValue);
			dump.Modified=true;
			return true;
		}

		/// <summary>
		/// Reset get and get next counters of the device placed at specified address.
		/// </summary>
		/// <param name="DeviceIpAddress">IPv4 address of device.</param>
		public void ResetDeviceCounters(string DeviceIpAddress)
		{
			((SnmpDevice)SNMPDevices[DeviceIpAddress]).ResetCounters();
		}

		/// <summary>
		/// Gives the same statistics as GetStatistics, serialized to a string.
		/// </summary>
		public string GetStatisticsWS ()
		{
			return GetStatistics().OuterXml;
		}

		/// <summary>
		/// Builds one Device element per device, where Total is GetCount plus GetNextCount, and
		/// adds the sum of those totals on the root. Example: devices with 3+2 and 4+1 requests get
		/// Total 5 each, and the root Total is 10.
		/// </summary>
		public XmlDocument GetStatistics()
		{
			XmlDocument doc=new XmlDocument();
			doc.LoadXml("<JsSnmpDeviceSimulatorStatistics></JsSnmpDeviceSimulatorStatistics>");
			int total=0;
			foreach (string ip in this.SNMPDevices.Keys)
			{
				SnmpDevice dev=(SnmpDevice)this.SNMPDevices[ip];
				XmlElement element=doc.CreateElement("Device");
				XmlAttribute attCategory=doc.CreateAttribute("Category");
				attCategory.Value=dev.Category;
				element.Attributes.Append(attCategory);
				XmlAttribute attModel=doc.CreateAttribute("Name");
				attModel.Value=dev.Model;
				element.Attributes.Append(attModel);
				XmlAttribute ip_att=doc.CreateAttribute("IP");
				ip_att.Value=dev.IP;
				element.Attributes.Append(ip_att);
				XmlAttribute getAtt=doc.CreateAttribute("GetCount");
				getAtt.Value=dev.GetCount.ToString();
				element.Attributes.Append(getAtt);
				XmlAttribute getNextAtt=doc.CreateAttribute("GetNextCount");
				getNextAtt.Value=dev.GetNextCount.ToString();
				element.Attributes.Append(getNextAtt);
				XmlAttribute totalAtt=doc.CreateAttribute("Total");
				totalAtt.Value=(dev.GetCount+dev.GetNextCount).ToString();
				element.Attributes.Append(totalAtt);
				doc.DocumentElement.AppendChild(element);
				total+=dev.GetCount+dev.GetNextCount;
			}
			XmlAttribute attTotal=doc.CreateAttribute("Total");
			attTotal.Value=total.ToString();
			doc.DocumentElement.Attributes.Append(attTotal);
			return doc;
		}

		/// <summary>
		/// Rescans the host addresses synchronously, then subtracts every assigned one. The
		/// returned list is the shared static list itself.
		/// </summary>
		public List<string> GetIPAddresses()
		{
			LoadIPAddresses();
			foreach (string ip in _AssignedIPAddresses)
				_IPAddresses.Remove(ip);
			return _IPAddresses;
		}

		#region Initialization methods
		/// <summary>
		/// Rebuilds the free list from scratch out of the host name's DNS addresses, so callers
		/// must remove assigned addresses afterwards, as GetIPAddresses does.
		/// </summary>
		private static void LoadIPAddresses()
		{
			
			Console.Out.WriteLine("[3]Loading IP Addresses");
			IPHostEntry ips=Dns.GetHostEntry(Dns.GetHostName());
			_IPAddresses.Clear();
			foreach(IPAddress addres in ips.AddressList)
			{
				Console.Out.WriteLine("[8]Adding IP Address: "+addres.ToString());
				_IPAddresses.Add(addres.ToString());
			}
			// Mono leaves loopback out of the host name's addresses: keep it, for a manager on this machine
			if (!_IPAddresses.Contains(IPAddress.Loopback.ToString()))
				_IPAddresses.Add(IPAddress.Loopback.ToString());
			Console.Out.WriteLine("[3]IP Addresses addition finished");
		}

		/// <summary>
		/// Reads Users/Users.xml, whose root must be SNMPDeviceSimulatorUsersConfig. Each child
		/// element is one user with a Name attribute, and its first child holds the UseAllAvailable
		/// flag and the user's address elements. A missing file, a wrong root or a repeated user
		/// name throws out of the constructor.
		/// </summary>
		private void LoadUsersConfiguration() 
		{
			Console.Out.WriteLine("[3]Loading users configuration");
			XmlDocument doc=new XmlDocument();
			if (!File.Exists(ApplicationPath+"/Users/Users.xml"))
				throw (new Exception("Users configuration document not found"));
			doc.Load(ApplicationPath+"/Users/Users.xml");
			
			if (!doc.DocumentElement.Name.Equals("SNMPDeviceSimulatorUsersConfig"))
				throw (new Exception("Wrong configuration file."));
			foreach (XmlElement element in doc.DocumentElement)
			{
				SnmpDeviceSimulatorUser user=new SnmpDeviceSimulatorUser(element.GetAttribute("Name"));
				Console.Out.WriteLine("[5]processing user: "+user.Name);
				Console.Out.WriteLine("[5]Adding IP Addresses to user");
				if (element.FirstChild is XmlElement)
				{
					XmlElement ipAddressConfigElement=(XmlElement)element.FirstChild;
					if (ipAddressConfigElement.GetAttribute("UseAllAvailable")!=null)
					{
						bool Use;
						// An unparsable value makes TryParse return false and sets Use to false.
						bool.TryParse(ipAddressConfigElement.GetAttribute("UseAllAvailable"),out Use);
						user.UseAllAvailableIPAddresses=Use;
					}
				}
				// Every child of the first child element is read as an address element carrying an
				// Address attribute.
				foreach (XmlElement ip in element.FirstChild.ChildNodes)
				{
					Console.Out.WriteLine("[6]Adding IP Address: "+ip.GetAttribute("Address"));
					user.AddIPAddress(ip.GetAttribute("Address"));
				}
				this._Users.Add(user.Name, user);
			}
		}

		public bool IsAlreadyLoaded(string UserName, string Category, string Model)
		{ return (SNMPDumps.ContainsKey(UserName+"|"+Category+"|"+Model));}

		/// <summary>
		/// Returns null for an unregistered model; an unregistered category throws because the
		/// models table is null.
		/// </summary>
		public string GetFileName(string category , string model)
		{
			Hashtable models= (Hashtable)DumpCategories[category];
			return models[model] as string;
		}

		/// <summary>
		/// Loads the specified SnmpDump into the repository.
		/// </summary>
		private bool LoadSNMPDump(string User, string FileName, string Category, string Model, bool AutoLoad)
		{
			// Makes sure the user has a private copy of the file: a missing copy is taken from the
			// cache, creating the user's dump folder if needed, and the call throws when the cache
			// has no such file either.
			Console.Out.WriteLine("[3]Loading snmp dump");
			string path=ApplicationPath+"/Users/"+User+"/SNMP Dumps/";
			if (!File.Exists(path+FileName))
			{
				if (File.Exists(SNMPDumpsCacheFolder+FileName))
				{
					if (!Directory.Exists(path))
						Directory.CreateDirectory(path);
					File.Copy(SNMPDumpsCacheFolder+FileName, path+FileName);
				}
				else
				{throw new Exception("File not found:\n"+FileName);}
			}
			
			SnmpDump dump;
			FileName=ApplicationPath+"/Users/"+User+"/SNMP Dumps/"+FileName;
			Console.Out.WriteLine("[4]Loading: "+FileName);
			// The copy step above runs before this check, so the file is placed even when this key
			// is already loaded and false is returned.
			if (this.SNMPDumps.ContainsKey(User+"|"+Category+"|"+Model))
				return false;
			dump=new SnmpDump();
			if (dump.LoadSNMPDump(FileName) )
			{
				// With AutoLoad set, the variables are created as soon as the file is read.
				if (AutoLoad)
					dump.CreateSNMPVars();
				Console.Out.Write("[3]Adding SNMP Dumps entry: "+User+"|"+Category+"|"+Model);
				_SNMPDumps.Add(User+"|"+Category+"|"+Model, dump);
				Console.Out.WriteLine("[3]Dump loaded successfully");
				return true;
			}
			Console.Out.WriteLine("[1]Failed to load: "+FileName);
			return false;
		}

		private void LoadConfiguration()
		{
			Console.Out.WriteLine("[1]Starting Snmp Device simulator");
			
			// Every relative path in this class is built on the WinForms startup folder.
			ApplicationPath=Application.StartupPath;
			this._SNMPDumpsCacheFolder=ApplicationPath+"/SNMP Dumps Cache/Dumps/";

			// The address scan runs on its own thread, alongside the user and category loading
			// below.
			this.LoadIpAddressesThread.Start();
			this.LoadUsersConfiguration();
			this.LoadDumpCategories();
			this.LoadIpAddressesThread.Join();	// the addresses are all there before any caller asks for one
		}

		#endregion
	}

	/// <summary>
	/// Plain record of one device's settings and counters, returned by SimulatedDevices,
	/// GetSimulatedDevices and GetDeviceProperties. The Serializable attribute lets runtime
	/// serializers copy it.
	/// </summary>
	[Serializable]
	public class SnmpDeviceProperties
	{
		public string IpAddress;
		public int GetCount;
		public int GetNextCount;
		/// <summary>
		/// Held as text rather than as the DeviceStatus value that the device reports.
		/// </summary>
		public string Status;
		public string CommunityString;
		public string Category;
		public string Model;
		/// <summary>
		/// These two flags correspond to index 0 and index 1 of the VersionSupport arrays used
		/// above.
		/// </summary>
		public bool SupportV1;
		public bool SupportV2;

	}
}
