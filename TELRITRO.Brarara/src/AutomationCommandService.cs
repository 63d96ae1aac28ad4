using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Logs, stores and replays automation commands.
	/// </summary>
	[Serializable]
	public class AutomationCommandService
	{
		// Back reference to TopLevel for easy reference to FMC, PLC, etc.
		private FrmMain _Host;
		private List<string>		_playBackStrings	= new List<string>();
		private Queue<IAutomationCommand>		_playBackQueue = new Queue<IAutomationCommand>();
		private int					_CurrentPlaybackStep;
		private string				_LogFilePath;
		private string				_LogInfo;
		private bool				_PlayBackAcitve;

		public bool PlayBackAcitve { get { return _PlayBackAcitve; }  }
		public string LogInfo { get { return _LogInfo; } }
		public Queue<IAutomationCommand> PlayBackQueue { get { return _playBackQueue; } }
		public int CurrentPlaybackStep { get { return _CurrentPlaybackStep; }}
		public List<string> PlayBackStrings { get { return _playBackStrings;} }

		public AutomationCommandService(FrmMain host)
		{
			_Host = host;
			DateTime time = DateTime.Now;
			_LogFilePath	= string.Empty;
			_LogInfo		= string.Empty;
			_PlayBackAcitve	= false;
		}
	
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Queue (schedule) command for execution 
		/// </summary>
		/// <param name="command">command to be executed</param>
		//--------------------------------------------------------------------------------
		public bool Execute(IAutomationCommand	command)
		{
			// While playback is active, commands still execute but are neither queued nor logged,
			// so replaying a log does not add its own entries again.
			if ( _PlayBackAcitve == false)
			{
				_playBackQueue.Enqueue( command );			// queue command for replay
				// The command is logged before it runs; if logging throws, it stays queued but
				// Execute is never reached.
				SerializeCommand(command);					// serialize on queue operation
			}
			// playback not using command.Execute(), therefore Queue in Execute()
			return (command.Execute());
		}

		void SerializeCommand( IAutomationCommand command)
		{
            // Serialization only enabled the user enables it with Preferences
            if (!global::AppUtilities.App.Config_AutomationLoggingEnabled)
            {
                return;
            }			
	
			try
			{
				// An empty path means no log file exists yet. The file and its header line are
				// created once, on the first logged command. After DeSerialize the path is the
				// loaded file, so no new header is written.
				if (_LogFilePath == string.Empty)
				{
					DateTime	time	= DateTime.Now;
					// Name pattern is AutomationLog,yyMMdd,HHmmss.ACmd under the preferences
					// folder.
					_LogFilePath = AppUtilities.App.PreferencesPath + @"\" + String.Format("AutomationLog,{0:yy}{0:MM}{0:dd},{0:HH}{0:mm}{0:ss}",time) + ".ACmd"; 
					
					string build = "Debug Build";
					_LogInfo	= string.Format("Automation Command Log, nanoNavigator, v.{0}, {1} ", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, build );
					using( StreamWriter sw = new StreamWriter((String)_LogFilePath, true))
					{
						if ( _LogInfo != string.Empty)
							sw.WriteLine(_LogInfo);
						sw.Close();
					}
				}
			
				using( StreamWriter sw = new StreamWriter((String)_LogFilePath, true))
				{
					sw.WriteLine(command.ToString());
					sw.Close();
				}
			}
			catch(Exception ex)
			{
                throw new Exception("Error write to Automation Log File", ex);
			}
		}
		
		public void Clear()
		{
			_playBackStrings.Clear();
			_playBackQueue.Clear();
			_CurrentPlaybackStep = 0;
		}

		public void Serialize(string file)
		{
			using( StreamWriter sw = new StreamWriter((String)file))
			{
				// Header first, then one command per line in queue order; DeSerialize reads this
				// same layout back.
				sw.WriteLine(_LogInfo);
				foreach(IAutomationCommand command in _playBackQueue)
				{
					sw.WriteLine(command.ToString());
				}
				sw.Flush();
				sw.Close();
			}
		}

		public void DeSerialize(string file)
		{
			
			_LogFilePath = file;							// set file name into active log file
			// Loaded lines are appended to any already held; Clear resets them and the step, but
			// not the playback flag or log path.
			_PlayBackAcitve = true;
			using( StreamReader sr = new StreamReader((String)file))
			{
				_LogInfo = sr.ReadLine();					// read first line
				while( sr.Peek() >= 0)						// while data
				{
					string parseString = sr.ReadLine();
					_playBackStrings.Add(parseString);
				}
			}
		}

		//--------------------------------------------------------------------------------
		/// <summary>
		/// create command object based on string (log) represenation of command
		/// </summary>
		/// <param name="inStr"></param>
		/// <param name="headerStr">Example: ACmd</param>
		/// <param name="targetStr">Example: PLC</param>
		/// <param name="cmdStr">Example: RegisterWrite</param>
		/// <param name="paramStr">Example: RDMI, 1, 123, 0</param>
		//--------------------------------------------------------------------------------
		private void SplitCommandString(string inStr, out string headerStr, out string targetStr, out string cmdStr, out string paramStr)
		{
			// Expects Header.Target.Cmd(params) ending in one character after the params. For
			// "ACmd.PLC.AddBPointRS232(2, 21, 6)" this gives ACmd, PLC, AddBPointRS232 and "2, 21,
			// 6". A missing '.' or '(' makes IndexOf return -1 and Substring throw.
			int index = inStr.IndexOf('.');            // Seperator "."
			headerStr = inStr.Substring(0,index);
			inStr = inStr.Substring(index+1);
			index = inStr.IndexOf('.');
			targetStr = inStr.Substring(0,index);		// should be "PLC"  
			inStr = inStr.Substring(index+1);
			index = inStr.IndexOf('(');
			cmdStr = inStr.Substring(0,index);			// should be "AddBPointRS232"
			inStr = inStr.Substring(index+1);
			paramStr = inStr.Substring(0, inStr.Length-1); // should be 2, 21, 6
		}

		private string GetParameterString(string str)
		{	// ACmd.PLC.AddBPointRS232(2, 21, 6)
			int indexStart = str.IndexOf('(');		
			int indexEnd = str.IndexOf(')');

			// For "ACmd.PLC.AddBPointRS232(2, 21, 6)", '(' is at 23 and ')' at 32, giving 32-23-1
			// = 8 characters. The first ')' ends the span.
			return str.Substring(indexStart+1,indexEnd-indexStart-1);
		}


		public void BinarySerialize(Stream stream)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Serialize(stream,_playBackQueue);
		}

		public void BinaryDeserialize(Stream stream)
		{
			Clear();
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			_playBackQueue = binaryFormatter.Deserialize(stream) as Queue<IAutomationCommand>;
		}

		//--------------------------------------------------------------------------------
		/// <summary>
		/// dump all commands to the debugger
		/// </summary>
		//--------------------------------------------------------------------------------
		public void Dump()
		{
			foreach(IAutomationCommand command in _playBackQueue)
				System.Diagnostics.Debug.WriteLine(command.ToString());
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Step forward in Playback EMU or NI Simularion
		/// </summary>
		//--------------------------------------------------------------------------------
		public void PlayBackStep()
		{
			if ( _CurrentPlaybackStep >= _playBackStrings.Count)
				return;
			// The step advances before parsing, so a line that fails is skipped on the next call.
			string strCommand = _playBackStrings[_CurrentPlaybackStep++];
			IAutomationCommand command = ParseCommand(strCommand);
			command.Execute();
		}

		private IAutomationCommand ParseCommand(string strCommand)
		{
			string headerStr, targetStr, cmdStr, paramStr;
			SplitCommandString(strCommand, out headerStr, out targetStr, out cmdStr, out paramStr);
			System.Diagnostics.Debug.Assert(headerStr == "ACmd");	// expecting command
      		IAutomationCommand ret = null;
			_playBackQueue.Enqueue( ret );
			return ret;
		}
	}

}
