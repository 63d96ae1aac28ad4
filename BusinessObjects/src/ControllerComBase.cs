#region Using directives

using System;
using AppUtilities;
using BusinessObjects;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Timers;

#endregion

namespace BusinessObjects
{
    /// <summary>
    /// Holds the last state read from a controller. Derived classes fill the protected fields
    /// through the Query methods, and the public getters return them.
    /// </summary>
    public abstract class ControllerComBase: IDisposable
    {
        public abstract int EasyTracSamplePeriod { get; }
        public abstract int DataItemUpdatePeriod { get; }

        /// <summary>
		/// True when controller is connected.
		/// </summary>
		protected bool _Connected;

		/// <summary>
		/// TickCount is milliseconds of the connection. See comment with
		/// TestConnect for rationale for this.
		/// </summary>
		protected long _ConnectTickCount;

        public DisconnectSyncObject DisconnectLock;
        
        /// <summary>
		/// Holds the most recent status of the controller.
		/// </summary>
		protected DeviceStatus _DeviceStatus;

		/// <summary>
		/// Holds the most recent configuration of the controller.
		/// </summary>
		protected DeviceConfig _Configuration;

        /// <summary>
		/// Holds the most recent configuration of the controller.
		/// </summary>
		protected DeviceRevision _DeviceRevision;

		/// <summary>
		/// Holds the most recent project data from the controller.
		/// </summary>
		protected DeviceProjectInfo _ProjectInfo;

        /// <summary>
        /// Holds the MD5-based hash of the project. 
        /// </summary>
        protected MD5Hash _ProjectHash;

		/// <summary>
		/// Holds the controller date time.
		/// </summary>
		protected DateTime _ControllerDateTime;

		/// <summary>
		/// Holds the prior (not savable) state of the forces.
		/// </summary>
		protected List<ControllerDataItemStatus> _ForceList;

		/// <summary>
		/// Currently executing easy trac sessions.
		/// </summary>
		protected ControllerEasyTracStatus[] _ActiveEasyTrac;

		/// <summary>
		/// Maximum number of active easy tracs.
		/// </summary>
		protected int _MaxEasyTracSessions;

		/// <summary>
		/// Holds the flowchart status i.e. running, stopped
		/// </summary>
		protected ControllerFlowchartStatus[] _FlowchartStatus;

		/// <summary>
		/// True when a heart beat has faulted.
		/// </summary>
		protected bool _HeartBeatFault;

		/// <summary>
		/// Returns true if controller is connected.
		/// </summary>
		public bool Connected
		{
			[DebuggerStepThrough]
			get { return _Connected; }
		}

        protected DeviceType _ConnectedDevice;
        public DeviceType ConnectedDevice
        {
            [DebuggerStepThrough] get { return _ConnectedDevice; }
            set { _ConnectedDevice = value; }
        }

		/// <summary>
		/// Holds list of communication errors.
		/// </summary>
		protected ErrorList _Errors;

		public ErrorList Errors
		{
			[DebuggerStepThrough]
			get { return _Errors; }
		}

        /// <summary>
        /// Returns true is a heart beat has faulted.
        /// </summary>
        public bool HeartBeatFault
        {
            [DebuggerStepThrough] 
            get { return this._HeartBeatFault; }
        }

		/// <summary>
		/// The result of the most recent compare.
		/// </summary>
		protected ProjectMatchState _MatchState;

		public ProjectMatchState MatchState
		{
			[DebuggerStepThrough]
			get { return _MatchState; }
		}

        /// <summary>
        /// The last connection string used to connect.
        /// </summary>
        protected string _ConnectionString;

        /// <summary>
        /// Returns the last connection string used to connect.
        /// </summary>
        public string ConnectionString
        {
            [DebuggerStepThrough]
            get { return this._ConnectionString; }
        }

        protected AppUtilities.ConnectMethod _ConnectionMethod;

        /// <summary>
        /// Type of controller device this is.
        /// </summary>
        protected DeviceType _DeviceType;

        /// <summary>
        /// Returns the type of controller device this is.
        /// </summary>
        public DeviceType DeviceType
        {
            [DebuggerStepThrough]
            get { return this._DeviceType; }
        }

		/// <summary>
		/// DeviceStatus, DeviceRevision and DeviceProjectInfo are structs, so these getters return
		/// copies. Changing a returned value does not change the stored state.
		/// </summary>
		public DeviceStatus Status
		{
			[DebuggerStepThrough]
			get { return _DeviceStatus; }
		}

		public DeviceConfig Configuration
		{
			[DebuggerStepThrough]
			get { return _Configuration; }
		}

        public DeviceRevision Revision
        {
            [DebuggerStepThrough]
            get { return _DeviceRevision; }
        }

        public DeviceProjectInfo ProjectInfo
		{
			[DebuggerStepThrough]
			get { return _ProjectInfo; }
		}

        public MD5Hash ProjectHash
        {
            [DebuggerStepThrough]
            get { return _ProjectHash; }
        }

	    public DateTime ControllerDateTime
		{
			[DebuggerStepThrough]
			get { return _ControllerDateTime; }
		}

		public ControllerFlowchartStatus[] FlowchartStatus
		{
			[DebuggerStepThrough]
			get { return _FlowchartStatus; }
		}

		public List<ControllerDataItemStatus> ForceList
		{
			[DebuggerStepThrough]
			get { return _ForceList; }
		}

		public ControllerEasyTracStatus[] ActiveEasyTrac
		{
			[DebuggerStepThrough]
			get { return _ActiveEasyTrac; }
		}

		public int MaxEasyTracSessions
		{
			[DebuggerStepThrough]
			get { return _MaxEasyTracSessions; }
		}

        /// <summary>
        /// Initializes the common controller state for the given device type.
        /// </summary>
        /// <param name="deviceType">Type of controller device.</param>
        protected ControllerComBase(DeviceType deviceType)
        {
            // _ActiveEasyTrac is not allocated here. A derived class must create it and fill every
            // slot before ClearEasyTracStatus or FindEasyTracStatus runs, since both index into
            // it.
            _Connected = false;
            _Errors = new ErrorList();
            _HeartBeatFault = false;
            _MatchState = new ProjectMatchState();
            _DeviceType = deviceType;
            _DeviceStatus = new DeviceStatus();
            _Configuration = new DeviceConfig();
            _ProjectInfo = new DeviceProjectInfo();
            // One slot per flowchart, at the product maximum.
            _FlowchartStatus = new ControllerFlowchartStatus[App.Product.MaxNumberFlowcharts];
            // 30 is only the initial capacity. The list grows past it.
            _ForceList = new List<ControllerDataItemStatus>(30);
            DisconnectLock = new DisconnectSyncObject();
        }

        /// <summary>
        /// Abstract boilerplate connect sets return value true. The derivative class
        /// should call base.Connect() and record if base returns false (which it never will.)
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public virtual bool Connect(string connectionString, ConnectMethod connectMethod)
        {
            // Recorded before the derived class tries to connect, so ConnectionString reflects the
            // last attempt even when it fails.
            this._ConnectionString = connectionString;
            this._ConnectionMethod = connectMethod;

            // Always true. The derived class decides the real result.
            return true;
        }

		public abstract void Disconnect();

        /// <summary>
        /// Abstract query controller configuration method.
        /// </summary>
        /// <returns></returns>
        public abstract bool QueryConfig();

		/// <summary>
		/// Abstract query controller status method.
		/// </summary>
		/// <returns></returns>
		public abstract bool QueryStatus();

        /// <summary>
        /// Abstract query controller revision method.
        /// </summary>
        /// <returns></returns>
        public abstract bool QueryRevision();

        /// <summary>
        /// Abstract set password method.
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public abstract bool SetPasswords(int password);

		public abstract bool SetLockMode(int lockCode1, int  lockCode2,
			DeviceStatus.LockMode lockMode);

		/// <summary>
		/// Abstract set run mode method.
		/// </summary>
		/// <param name="requestedMode"></param>
		/// <returns></returns>
		public abstract bool SetRunMode(DeviceModes requestedMode);

        /// <summary>
        /// Get project info from controller.
        /// </summary>
        public abstract bool UploadProject(CompileBuffer compileBuf);

		/// <summary>
		/// Download project to controller.
		/// </summary>
		/// <param name="compiled">Compiled project buffers.</param>
		/// <returns>Success.</returns>
        public abstract bool DownloadProject(CompileBuffer compileBuf);

		/// <summary>
		/// Query the date/time from the controller.
		/// </summary>
		/// <returns>True if success.</returns>
		public abstract bool QueryDateTime();

		/// <summary>
		/// Set the date/time from the controller.
		/// </summary>
		/// <returns>True if success.</returns>
		public abstract bool SetDateTime(DateTime dateTime);

		/// <summary>
		/// Clear the project from the controller.
		/// </summary>
		/// <returns>True if success.</returns>
		public abstract bool ClearProject();

        /// <summary>
        /// Sets the mode to BootLoad to prepare for firmware upgrade.
        /// </summary>
        /// <returns>True if success.</returns>
        public abstract bool SetBootLoadMode();

		/// <summary>
		/// Query the controller flowchart status.
		/// </summary>
		/// <returns>True if success.</returns>
		public abstract bool QueryFlowchartStatus();

		/// <summary>
		/// Query the controller forces.
		/// </summary>
		/// <returns>True if success.</returns>
		public abstract bool QueryForces();

        /// <summary>
        /// Adds a flowchart to the easytrac list
        /// </summary>
        /// <param name="flowchartNumber">The EasyTrac Flowchart to add.</param>
        /// <returns></returns>
        public abstract bool AddEasyTracFlowchart(int flowchartNumber);

        /// <summary>
        /// Removes a flowchart from the easytrac list
        /// </summary>
        /// <param name="flowchartNumber">The EasyTrac Flowchart to remove.</param>
        /// <returns></returns>
        public abstract bool RemoveEasyTracFlowchart(int flowchartNumber);

		/// <summary>
		/// Query the easy track status.
		/// status (like flowchart status)
		/// If a chart stops the most recent status is not returned.
		/// </summary>
		/// <param name="resetHistory"></param>
		/// <returns>True if success.</returns>
		public abstract bool QueryEasyTracStatus(bool resetHistory);

		/// <summary>
		/// Select active data item.
		/// </summary>
		/// <param name="itemsDT"></param>
		/// <returns>True if success.</returns>
		public abstract bool SelectActiveDataItems(DataTable itemsDT);

		/// <summary>
		/// Query data items.
		/// </summary>
		/// <param name="itemsDT"></param>
		/// <returns>True if success.</returns>
		public abstract bool QueryActiveDataItems(DataTable itemsDT);

		/// <summary>
		/// Force data item values
		/// </summary>
		/// <param name="forces">The data items to force.</param>
		/// <returns>True if success.</returns>
		public abstract bool ForceDataItems(ControllerDataItemStatus[] forces);

		/// <summary>
		/// When using the new UI, this will enable you to remove the burden of
		/// knowning which forces are no longer valid.
		/// </summary>
		/// <returns></returns>
		public abstract bool RemoveAllForces();

		/// <summary>
		/// Set data item values
		/// </summary>
		/// <param name="bitItems">The data items to set.</param>
		/// <returns>Success.</returns>
		public abstract bool SetBitDataItems(ControllerDataItemStatus[] bitItems);

		/// <summary>
		/// Set data item values
		/// </summary>
		/// <param name="valueItems">The data items to set.</param>
		/// <returns>Success.</returns>
		public abstract bool SetValueDataItems(ControllerDataItemStatus[] valueItems);

		/// <summary>
		/// Ask controller for its hash value.
		/// </summary>
		/// <returns>True on success.</returns>
		public abstract bool QueryHashValue();

		public abstract bool SetDebugOptions(UInt32 debugOptions);

		#region HeartBeat methods
		#region HeartBeat fields

		public class NanoHeartBeatEventArgs : EventArgs
		{
			readonly ControllerResponses _response ;

			public NanoHeartBeatEventArgs(ControllerResponses response)
			{
				_response = response ; 
			}

			public ControllerResponses Response
			{
				[DebuggerStepThrough]
				get { return _response; }
			}
		}
        #endregion // HeartBeat fields

		#region HeartBeat Events
		
        public event EventHandler<NanoHeartBeatEventArgs> HeartBeatEvent;

        protected void OnHeartBeat(NanoHeartBeatEventArgs e)
        {
            // No-op when no handler is subscribed.
            if (HeartBeatEvent != null) HeartBeatEvent(this, e);
        }

        public event EventHandler<NanoHeartBeatEventArgs> HeartBeatErrorEvent;

        protected void OnHeartBeatError(NanoHeartBeatEventArgs e)
        {
            if (HeartBeatErrorEvent != null) HeartBeatErrorEvent(this, e);
        }
		#endregion // HeartBeat Events
		#endregion // HeartBeat methods

        /// <summary>
        /// Defaults for devices that keep no last values. Overrides return real ones.
        /// </summary>
        public virtual bool GetLastBitState(ExpressionOperand operand)
        {
            return false;
        }
        public virtual int GetLastValue(ExpressionOperand operand)
        {
            return 0;
        }
        public virtual int GetLastValue(DITypes diType, int diIndex, TCFields tcField)
        {
            return 0;
        }

		public virtual void WriteToLogFile(Project project, string file)
		{
			FileInfo fileInfo = new FileInfo(file);
			
			// OpenWrite does not truncate an existing file, so the file is deleted first to leave
			// no tail of an older, longer log. Delete does not throw when the file is missing.
			fileInfo.Delete();
			using (BinaryWriter w = new BinaryWriter(fileInfo.OpenWrite()))
			{
				// 256 bytes covers the largest record written through it: 50 for project info, 5
				// for status, 8 for revision.
				Byte[] infoBuf = new Byte[256];
				int index = 0;
				// Only the bytes the record used are written: 33 or 50, depending on the schema.
				_ProjectInfo.ToByteBuf(infoBuf, ref index);
				for (int i = 0; i < index; i++)
					w.Write(infoBuf[i]);

				// Get the (quasi-)hardware configuration in a buffer.
				List<byte> configBuf = new List<byte>();
				_Configuration.ToByteBuf(_ProjectInfo.BinarySchema, project.XRef, configBuf);
				foreach (byte outByte in configBuf)
					w.Write(outByte);

				// Get the status in a fixed buffer.
				foreach (byte c in "Stat")
					w.Write(c);
				// Reset so the next record starts at the front of the reused buffer.
				index = 0;
				_DeviceStatus.ToByteBuf(infoBuf, ref index);
				// Only the mode and lock bytes of the 5-byte status are logged. The password and
				// scan time are left out.
				w.Write(infoBuf[0]);
				w.Write(infoBuf[1]);

                // The foreach casts each char to a byte, so the 4-character tag writes 4 bytes.
                foreach (byte c in "Rev:")
                    w.Write(c);
                index = 0;
                _DeviceRevision.ToByteBuf(infoBuf, ref index);
                for (int i = 0; i < index; i++)
                    w.Write(infoBuf[i]);
			}
		}

		#region Easy Trac methods

		/// <summary>
		/// No resources are held at this level.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Stops localtrace on everything but will not report stops.
		/// </summary>
		public virtual void ClearEasyTracStatus()
		{
			// Marks every slot Off without reporting a stop for any of them.
			for (int i = 0; i < _ActiveEasyTrac.Length; i++)
				_ActiveEasyTrac[i].FlowchartExecutionOrder = (int)UI.EasyTracChart.Off;
		}

		/// <summary>
		/// Find the execution order context, in respect to the ActiveEasyTrac array.
		/// </summary>
		/// <param name="executionOrder">The order being searched for.</param>
		/// <returns>-1 if not found, the index into ActiveEasyTrac if found.</returns>
		public virtual int FindEasyTracStatus(int executionOrder)
		{
			// Returns the first matching slot. Searching for the Off value therefore finds the
			// first free slot.
			for(int i = 0; i < _ActiveEasyTrac.Length; i++)
			{
				if(_ActiveEasyTrac[i].FlowchartExecutionOrder == executionOrder)
					return i;
			}
			return -1;
		}
		#endregion
	}
}
