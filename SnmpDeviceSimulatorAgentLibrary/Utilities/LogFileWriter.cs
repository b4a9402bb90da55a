using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Solderex.Tools.SnmpDeviceSimulator.Utilities
{
	/**
	<summary>
		Handles the Console.SetOut method to redirect the output. The class
		creates the file and sets the Console Output to its StaringWriter
		in case the file already exists it appends the lines to the end of the
		file and keeps writing to it.
		
		<default>
		Log_Level 3 <p>
		Log_Size  1 <p>
		FileName is the executable path plus .log <p>
		Back extension is .bak
		</default>
		</summary>
	**/
	public class LogFileWriter : TextWriter
	{
		private const int             DefaultLogLevel = 3;
		private const int             DefaultLogSize  = 1;
		private const string         DefaultLogBakExtension = ".bak";
		private const string         DefaultLogExtension = ".log";


		private bool  Disposed;

		private string Log_File_Name;
		private string BackFileExtension = "bak";
		private int Log_Level;
		private int Log_Size;

		private TextWriter LastOut;

		private void VerifyLogSize()
		{
			if (System.IO.File.Exists(LogFileName)) 
			{
				FileInfo FileInformation = new FileInfo(LogFileName);
				// Integer division makes LogSize a count of megabytes. With LogSize 1, a file of
				// 1,049,599 bytes gives 1024 and is kept, while 1,049,600 bytes gives 1025 and is
				// rotated.
				if (FileInformation.Length/1024 > LogSize*1024) 
				{
					// The old backup is deleted first so the move has a free target name.
					if (System.IO.File.Exists(LogFileName + BackExtension)) 
					{
						FileInfo AuxFileInfo = new FileInfo(LogFileName + BackExtension );
						try 
						{
							AuxFileInfo.Delete();
						}
						catch(Exception e) 
						{
							// Rotation failures are only reported so that the entry is still
							// appended.
							Console.Error.WriteLine(e.Message);
						}
					}
					try
					{
						FileInformation.MoveTo(LogFileName + BackExtension);					
					}
					catch(Exception e)
					{
						Console.Error.WriteLine(e.Message);
					}

				}				
			}
		}


		#region Class Overrides
		protected override void Dispose( bool Disposing )
		{
			if (!Disposed)
			{
				// The flag is set first so that repeated Close or Dispose calls reach the base
				// only once.
				Disposed = true;
				base.Dispose (Disposing);
			}
		}

		public override System.Text.Encoding Encoding 
		{
			get 
			{
				return System.Text.Encoding.Unicode;
			}
		}
		#endregion
		#region Property definitions

		public int LogLevel 
		{	
			set
			{
				Log_Level = value;
			}
			get
			{
				return Log_Level;
			}
		}
		public int LogSize 
		{	
			set
			{
				Log_Size = value;
			}
			get
			{
				return Log_Size;
			}
		}

		public string BackExtension 
		{	
			set
			{
				BackFileExtension = value;
			}
			get
			{
				return BackFileExtension;
			}
		}

				
		public string LogFileName
		{
			set
			{
				Log_File_Name = value;
			}
			get
			{
				return Log_File_Name;
			}
		}
		#endregion


		#region Constructor & Destructor
		/**
		<summary>
		Constructor for the LogFileWriter, all parameters have to be sent
		at the time of the creation.
		
		If the folder where files will be created does not exist it will
		be created before creating the file, all files are created in
		the specified directory in the filename parameter.
		</summary>
		<param name="FileName">Name of the log file</param>
		<param name="Level">Default level for the data that will be sent
		to the log.</param>
		<param name="Size">Size to which log file will grow.</param>
		**/
		public LogFileWriter(string FileName, int Level, int Size)
		{
			Disposed = false;
			LogFileName = FileName;
			if(LogFileName == "")
				LogFileName = Application.ExecutablePath + DefaultLogExtension;
			// The parent folder is created here because appending to the file does not create
			// folders.
			if(!Directory.Exists(Directory.GetParent(LogFileName).ToString() ))
				Directory.CreateDirectory(Directory.GetParent(LogFileName).ToString());
			this.LogLevel = Level;
			LogSize = Size;
			BackFileExtension = DefaultLogBakExtension;
			// The previous writer is kept so Close and the finalizer can put the console back.
			LastOut = Console.Out;
			Console.SetOut(this);

		}

		public LogFileWriter( int Level, int Size): this("", Level, Size)
		{
		}
		public LogFileWriter(): this("", DefaultLogLevel, DefaultLogSize)
		{
		}

 		~LogFileWriter()
		{
			Console.SetOut(LastOut);
			this.Dispose(false);
		}

		#endregion

		public override void Close()
		{
			Console.SetOut(LastOut);
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#region Compiled Methods
		/// <summary>
		/// Synchronized locks this instance, so size checks, rotation and appends from different
		/// threads do not interleave.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]public override void WriteLine(string Message)
		{
			StreamWriter TheFile = null;

			// Log_Level is Set in the Logging Block
			int TagLogLevel = 0;
			// A leading "[n]" sets the entry's level and is cut from the text. If the tag cannot
			// be parsed, the level is 0 and the message stays unchanged.
			if(Message.StartsWith("["))
			{
				try
				{
					TagLogLevel = int.Parse(Message.Substring(1, Message.IndexOf("]")-1).Trim());
					Message = Message.Remove(0, Message.IndexOf("]")+1);
				}
				catch
				{
					TagLogLevel = 0;
				}
			}
			// Untagged entries are level 0, and entries above LogLevel are dropped.
			if (TagLogLevel <= this.LogLevel)
			{				
				VerifyLogSize();
				try 
				{
					// The file is opened and closed on each call, so no handle is held open when
					// VerifyLogSize moves it.
					TheFile = File.AppendText(LogFileName);
					TheFile.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " [" 
					+ new StackTrace().GetFrame(2).GetMethod().ReflectedType.FullName + 
						new StackTrace().GetFrame(2).GetMethod().Name + "] :  " + Message );
					TheFile.Close();
				}
				catch( Exception e)
				{
					Console.Error.WriteLine(e.Message);
				}			
			}
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]public override void Write(string Message)
		{
			StreamWriter TheFile = null;

			// Log_Level is Set in the Logging Block
			int TagLogLevel = 0;
			if(Message.StartsWith("["))
			{
				try
				{
					TagLogLevel = int.Parse(Message.Substring(1, Message.IndexOf("]")-1).Trim());
					Message = Message.Remove(0, Message.IndexOf("]")+1);
				}
				catch
				{
					TagLogLevel = 0;
				}
			}
			if (TagLogLevel <= this.LogLevel)
			{				
				VerifyLogSize();
				try 
				{
					TheFile = File.AppendText(LogFileName);
					TheFile.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " [" 
						+ new StackTrace().GetFrame(2).GetMethod().Name + ")] :  " + Message );
					TheFile.Close();
				}
				catch( Exception e)
				{
					Console.Error.WriteLine(e.Message);
				}			
			}
		}
		#endregion

	}
}
