/*
 * Keeps the main form's controller-connection state and its menus, toolbar and status bar in step
 * with the attached nanoLC. Heartbeat events from the controller link are marshalled onto the
 * form's thread and either refresh the UI or run the disconnect path. The disconnect path is
 * guarded by a shared lock and flag, so only its first caller tears down the link and raises the
 * connection-state event. Before connecting, pending flowchart and project edits are saved and
 * open editors are reopened. While monitoring, a timer tick polls runtime data, feeds each active
 * flowchart editor and reports stops the controller made on its own.
 */
using System;
using System.IO.Ports;
using System.Xml.Schema;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using BusinessObjects;
using AppUtilities;
using Microsoft.VisualBasic.Logging;
using System.Timers;

namespace TELRITRO.Brarara
{
public sealed partial class FrmMain : Form
  {
    #region Event Support
      #region NanoConnect
    /// <summary>
    /// Immutable event data telling subscribers whether the form is now connected; the disconnect
    /// path raises it with false.
    /// </summary>
    public class NanoConnectEventArgs : EventArgs
    {
      private readonly bool _ConnectState;
      public NanoConnectEventArgs(bool connectState)
      {
        _ConnectState = connectState;
      }
      public bool ConnectState { get { return _ConnectState; } }
    }
    #endregion
    #endregion

    #region Disconnect From nanoLC and nanoMM...
    //This method exists to disconnect (and do cleanup) when the user unplugs from a 
    //nanoLC by means other than using the Disconnect menu or toolbar button.
    private void DisconnectFromNanoLC(string disconnectSource)
    {
      // The lock and the DisconnectProcessed flag make this method run its teardown once: every
      // later caller, from any source, only logs and returns.
      lock (_Project.ControllerCom.DisconnectLock)
      {
        if (_Project.ControllerCom.DisconnectLock.DisconnectProcessed)
        {
          App.NanoComTrace.TraceEvent(TraceEventType.Verbose, 0, disconnectSource + " called DisconnectFromNanoLC but nanoLC is already disconnected");
          return;
        }

        _Project.ControllerCom.DisconnectLock.DisconnectProcessed = true;

        App.NanoComTrace.TraceEvent(TraceEventType.Verbose, 0, disconnectSource + " called DisconnectFromNanoLC.");

        // Debugging is stopped before the link is closed, while the connection is still up.
        if (App.MonitorMode) 
          StopDebugging(true);          
      
        if (_Project.ControllerCom.Connected)
        {
          _Project.ControllerCom.Disconnect();
        }

        // Unhooking both heartbeat handlers stops further heartbeats from reaching this form;
        // removal with a new delegate works because delegates compare equal by target and method.
        _Project.ControllerCom.HeartBeatEvent -= new EventHandler<ControllerComBase.NanoHeartBeatEventArgs>(HeartBeat_EventHandler);
        _Project.ControllerCom.HeartBeatErrorEvent -= new EventHandler<ControllerComBase.NanoHeartBeatEventArgs>(HeartBeatError_EventHandler);

        App.OnLine = false;
      
        App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.DisconnectFrom ControllerCom");
      }

      // UI refresh, the state-change event and the error box run outside the lock, so subscribers
      // and the modal box do not hold it.
      UpdateControllerUIStatus();
      OnConnectionStateChange(new NanoConnectEventArgs(false));
      // Calls the MDI activation handler directly with null sender and arguments, so it must
      // accept nulls.
      FrmMain_MdiChildActivate(null, null);

      // Errors gathered by the controller link during the session or the disconnect are shown
      // once, after the UI already reads as offline.
      if (_Project.ControllerCom.Errors.HasErrors)
      {
        MessageBox.Show(App.ErrorListToMsgBox(_Project.ControllerCom.Errors), Nano_Resources.MsgBox_ControllerCommError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    private void DisconnectFromNanoMM()
    {
      App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.DisconnectFromNanoMM");
      
      // Errors are read only after Disconnect, so failures raised while closing are reported too.
      _Project.MemoryModuleDevice.Disconnect();

      if (_Project.MemoryModuleDevice.Errors.HasErrors)
      {
        MessageBox.Show(App.ErrorListToMsgBox(_Project.MemoryModuleDevice.Errors), Nano_Resources.MsgBox_nanoMM_CommError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }
    #endregion

    /// <summary>
    /// Returns false without touching the UI when the status query fails; on success the UI is
    /// rebuilt from the newly fetched status.
    /// </summary>
    private bool GetNanoStatus()
    {
      bool queryStatusFailed = _Project.ControllerCom.QueryStatus() == false;

      if (queryStatusFailed)
        return false;
      
      UpdateControllerUIStatus();

      return true;
    }

    #region UpdateControllerUIStatus...
    private enum FPBlockImages {Test, Action, Structure, Note, Decision, Compare, Wait, Control, Math, Move, Message} //used in the block toolbar

    private enum PermissiveCheckType {FullProject, HardwareOnly}

    /// <summary>
    /// Rebuilds every connection-dependent control from App.OnLine and the controller's cached
    /// Status. Status bar items are looked up by key, so the keys must match the item names. Image
    /// indexes used here: connection 0 online and 1 offline; run 4 running, 3 stopped, 2 disabled;
    /// lock 7 locked, 6 unlocked, 5 disabled; monitor button 11 online and 10 offline.
    /// </summary>
    private void UpdateControllerUIStatus()
    {
      if (App.OnLine) //We are Online
      {
        // Online, the block toolbar is hidden only when auto-hide is checked; the offline branch
        // always shows it again.
        if (mnuAutoHideBlockToolbar.Checked)
        {
          _BlockToolStrip.Visible = false;
        }

        mnuMonitor.Enabled = true; 
        mnuMonitor.Text = TELRITRO.Brarara.Nano_Resources.Controller_MonitorMenu_StopMonitoring;
          
        btnMonitor.Enabled = true;
        btnMonitor.Checked = true;
        btnMonitor.Image = _MainToolBarImages.Images[11];
        btnMonitor.ToolTipText = Nano_Resources.ToolTip_ToolBar_StopMonitoring;

        StatusBar.Items["NanoConnectionStatus"].BackgroundImage = StatusBarImageList.Images[0];

        StatusBar.Items["NanoConnectionStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Connection_Connected;

        // Example: online, unlocked and Mode == Stop gives Run enabled, Stop disabled and image 3;
        // Mode == Run flips both and uses image 4.
        if (!_Project.ControllerCom.Status.Locked)
        {      
          mnuRun.Enabled = (_Project.ControllerCom.Status.Mode == DeviceModes.Stop);
          mnuStop.Enabled = (_Project.ControllerCom.Status.Mode == DeviceModes.Run);
          btnRun.Enabled = mnuRun.Enabled;
          btnStop.Enabled = mnuStop.Enabled;

          if (_Project.ControllerCom.Status.Mode == DeviceModes.Run)
          {
            StatusBar.Items["NanoRunStatus"].BackgroundImage = StatusBarImageList.Images[4];
            StatusBar.Items["NanoRunStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Run_Running;
          }
          else
          {
            StatusBar.Items["NanoRunStatus"].BackgroundImage = StatusBarImageList.Images[3];
            StatusBar.Items["NanoRunStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Run_Stopped;
          }
        }
        else //cannot issue run or stop the nano is locked.
        {
          mnuRun.Enabled = false;
          mnuStop.Enabled = false;
          btnRun.Enabled = false;
          btnStop.Enabled = false;


          StatusBar.Items["NanoRunStatus"].BackgroundImage = StatusBarImageList.Images[2];
          StatusBar.Items["NanoRunStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Run_Disabled;
        }
        
        // Download, lock and unlock are blocked while online whatever the run mode.
        mnuDownload.Enabled = false;
        mnuDownloadAndGo.Enabled = false;
        btnDownloadAndGo.Enabled = false;
        mnuLockUnlock.Enabled = false;

        if (_Project.ControllerCom.Status.Locked)
        {
          StatusBar.Items["NanoLockStatus"].BackgroundImage = StatusBarImageList.Images[7];
          StatusBar.Items["NanoLockStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Lock_Locked;
        }
        else
        { 
          StatusBar.Items["NanoLockStatus"].BackgroundImage = StatusBarImageList.Images[6];
          StatusBar.Items["NanoLockStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Lock_Unlocked;
        }

        mnuSetPassword.Enabled = false;
        mnuSetDateTime.Enabled = true;
        // Online, the simulator items are enabled and checked only when the simulator is the
        // selected device, so with real hardware they are greyed out.
        mnuSimulator.Enabled = (_Project.SelectedDeviceType == DeviceType.Simulator);
        mnuSimulator.Checked = (_Project.SelectedDeviceType == DeviceType.Simulator);
        btnSimulator.Enabled = (_Project.SelectedDeviceType == DeviceType.Simulator);
        btnSimulator.Checked = (_Project.SelectedDeviceType == DeviceType.Simulator);        
        
        mnuNanoVerifyProgram.Enabled = false;
        mnuNanoMemoryModule.Enabled = false;
      }
      else //Disconnected
      {
        // Offline, run, stop, download and lock actions are all enabled, and the run and lock
        // status icons show their disabled images.
        _BlockToolStrip.Visible = true;

        mnuMonitor.Enabled = true;
        mnuMonitor.Text = Nano_Resources.Controller_MonitorMenu_StartMonitoring;
       
        btnMonitor.Enabled = true;
        btnMonitor.Checked = false;
        btnMonitor.Image = _MainToolBarImages.Images[10];
        btnMonitor.ToolTipText = Nano_Resources.ToolTip_ToolBar_StartMonitoring;

        StatusBar.Items["NanoConnectionStatus"].BackgroundImage = StatusBarImageList.Images[1];
        StatusBar.Items["NanoConnectionStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Connection_Disconnected;

        mnuRun.Enabled = true;
        mnuStop.Enabled = true;
        btnRun.Enabled = true;
        btnStop.Enabled = true;
        StatusBar.Items["NanoRunStatus"].BackgroundImage = StatusBarImageList.Images[2];
        StatusBar.Items["NanoRunStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Run_Disabled;    

        mnuDownload.Enabled = true;
        mnuDownloadAndGo.Enabled = true;
        btnDownloadAndGo.Enabled = true;
        mnuLockUnlock.Enabled = true;
        StatusBar.Items["NanoLockStatus"].BackgroundImage = StatusBarImageList.Images[5];
        StatusBar.Items["NanoLockStatus"].ToolTipText = Nano_Resources.ToolTip_nanoStatus_Lock_Disabled;

        mnuSetPassword.Enabled = true;
        mnuSetDateTime.Enabled = true;
        mnuSimulator.Enabled = true;
        mnuSimulator.Checked = false;
        btnSimulator.Enabled = true;
        btnSimulator.Checked = false;        
        
        mnuNanoVerifyProgram.Enabled = true;
        mnuNanoMemoryModule.Enabled = true;
      }
    }
    #endregion
      
    #region OnConnectionStateChange...
    /// <summary>
    /// With no handler attached the copied delegate is null and nothing is raised; otherwise
    /// handlers receive this form as sender.
    /// </summary>
    private void OnConnectionStateChange(NanoConnectEventArgs e)
    {
      // Copy to a temporary variable to be thread-safe.
      EventHandler<NanoConnectEventArgs> connectionStateChangeEvent = ConnectionStateChangeEvent;

      if (connectionStateChangeEvent != null)
        connectionStateChangeEvent(this, e);
    }
    #endregion

    /// <summary>
    /// Returns true only when the project and editors are saved and a connection may go ahead;
    /// false means the user cancelled or the project still has unsaved changes.
    /// </summary>
    private bool PreConnectProcessing()
    {
      bool hasPendingChanges = false;
      
      // check if the hardware symbol editor has outstanding changes
      if (_MessageEditor != null)
      {
        hasPendingChanges = _MessageEditor.HasPendingChange;
      }
      
      // Either unsaved project changes or a pending message editor change trigger the warning; OK
      // continues, anything else aborts before anything is saved.
      if ((_Project.ChangesMade == ChangeTypes.Project) | hasPendingChanges)
      {
        DialogResult userResponse = DialogResult.Cancel;

        // New projects get a different warning text than projects with changes; both use OK and
        // Cancel.
        if (_Project.Mode == Modes.New)
          userResponse = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectIsNew), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        else
          userResponse = MessageBox.Show(App.RichTextFormat(Nano_Resources.Controller_Connect_ProjectHasChanges), Nano_Resources.MsgBox_ControllerConnect, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

        if (userResponse != DialogResult.OK)
          return false;
      }
      
      // commit changes to hardware symbol editor if open
      if (_MessageEditor != null && _MessageEditor.HasPendingChange)
      {
        _MessageEditor.SaveOpenMessage();
      }

      // With no flowchart editors open, saving reduces to the File Save handler.
      if (_FlowChartSessions == null || _FlowChartSessions.Count == 0)
      {
        mnuFileSave_Click(null, null);
      }
      else
      {
        FlowChart selectedFC = null;

        string activeWindowName = string.Empty;
        if (ActiveMdiChild != null)
          activeWindowName = ActiveMdiChild.GetType().Name;

        // The active child is matched by its type name, so only a flowchart editor supplies
        // selectedFC.
        if (activeWindowName == "FrmFlowChartEditor")
        {
          FrmFlowChartEditor fcSession = (FrmFlowChartEditor)ActiveMdiChild;

          if (fcSession != null)
            selectedFC = fcSession.FlowChart;
        }

        List<string> openFileNames;
        openFileNames = new List<string>();
        foreach (FrmFlowChartEditor fcSession in _FlowChartSessions)
        {
          // Names are collected only when an active flowchart exists; with no active flowchart
          // editor this list stays empty and no editor is reopened afterwards.
          if (selectedFC != null && fcSession.FlowChart.Name != selectedFC.Name)
            openFileNames.Add(fcSession.FlowChart.Name);
        }

        // Changed flowcharts are saved before all editors are closed, since closing follows right
        // after.
        foreach (FrmFlowChartEditor fcSession in _FlowChartSessions)
        {
          if (fcSession.FlowChart.ChangesMade)
            fcSession.Save();
        }
 
        TerminateAllLogicEditorSessions();

        // The project is saved only after the editors are closed.
        if (_Project.ChangesMade == ChangeTypes.Project)
          mnuFileSave_Click(null, null);

        foreach (string fileName in openFileNames)
          FlowChartOpen(fileName);

        // The active flowchart is reopened after all the others.
        if (selectedFC != null)
          FlowChartOpen(selectedFC.Name);
      }

      if (_Project.ChangesMade == ChangeTypes.Project)
        return false; //user pressed cancel on one of the open flowcharts

      return true;
    }

    #region HeartBeatError...
    private void HeartBeatError()
    {
      DisconnectFromNanoLC("FrmMain.HeartBeatError");
    }

    private delegate void HeartBeatErrorDelegate();

    private void HeartBeatError_EventHandler(object sender, ControllerComBase.NanoHeartBeatEventArgs e)
    {
      // Invoke runs the teardown on the thread that owns the form and blocks the raising thread
      // until it finishes.
      this.Invoke(new HeartBeatErrorDelegate(HeartBeatError), null);
    }
    #endregion

    #region HeartBeat...
    private delegate void HeartBeatWarningDelegate();

    private void HeartBeat()
    {
      UpdateControllerUIStatus();
    }

    private void HeartBeat_EventHandler(object sender, ControllerComBase.NanoHeartBeatEventArgs e)
    {
      // Skips the Invoke once the form is disposed.
      if (!IsDisposed)
        this.Invoke(new HeartBeatWarningDelegate(HeartBeat), null);
    }
    #endregion
    
    /// <summary>
    /// Always returns true; with an update interval of zero EasyTrac is off and no session manager
    /// is created.
    /// </summary>
    private bool EasyTrac_Start()
    {
      App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.EasyTrac_Start");

      if (App.Config_EasyTracUpdateInterval == 0) // zero means EasyTrac disabled
        return true;

      System.Diagnostics.Debug.Assert(_EasyTracSessionManager == null, "_EasyTrackSessionManager == null");
      
      // The manager is capped by the configured session count; the int array is handed to it as
      // given.
      _EasyTracSessionManager = new EasyTracSessionManager(App.Config_MaxEasyTracSessions, new int[] { 480, 480, 470, 460 });
      
      // Sessions are activated only when some MDI child is active; otherwise the manager starts
      // empty.
      if (ActiveMdiChild != null)
      {
        FrmFlowChartEditor fcSession = null;
        //if the active window is a FC Editor start the EasyTrac session with it
        if (ActiveMdiChild.GetType().Name == "FrmFlowChartEditor")
        {
          fcSession = (FrmFlowChartEditor)ActiveMdiChild;
          // The active flowchart editor is activated first so it takes a slot before the manager
          // can fill up.
          _EasyTracSessionManager.Activate(fcSession);
        }

        //add as many FCs to the ETManager as we can
        foreach (FrmFlowChartEditor flowchartSession in _FlowChartSessions)
        {
          // The editor already activated above is skipped so it is not activated twice.
          if (flowchartSession == fcSession)
            continue;
          
          if (_EasyTracSessionManager.IsFull)
            break;

          _EasyTracSessionManager.Activate(flowchartSession);
        }
      }

      // A direct first tick makes the initial update and re-enables the timer at its end.
      EasyTrac_TimerTick(null, null);

      return true;
    }
    
    private void EasyTrac_Stop()
    {
      App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.EasyTrac_Stop");

      // The timer is disabled first, even when EasyTrac is configured off, so no further tick is
      // scheduled.
      _EasyTracTimer.Enabled = false;

      if (App.Config_EasyTracUpdateInterval == 0) // zero means EasyTrac disabled
        return;

      System.Diagnostics.Debug.Assert(_EasyTracSessionManager != null, "_EasyTrackSessionManager != null");
      
      // Dropping the manager and both session references ends all EasyTrac tracking until the next
      // start.
      _EasyTracSessionManager = null;

      _CurrentEasyTracFlowchartSession = null;
      _PreviousEasyTracFlowchartSession = null;
    }

    private void EasyTrac_TimerTick(object sender, ElapsedEventArgs e)
    {
      // With the simulator the tick returns before the timer is re-enabled at the end.
      if (_Project.ControllerCom.ConnectedDevice == DeviceType.Simulator) //no UI updates with simulator
        return;

      App.DebugEventsTrace.TraceEvent(TraceEventType.Verbose, 0, "FrmMain.EasyTrac_TimerTick");

      lock (_EasyTracLock)
      {
        // If this happens, it is almost certainly due to timer thread proceeding after Monitor was
        // turned off, so _EasyTracSessionManager is gone.  When the thread gets to this point, it is
        // typically already 100 ms past the point where EasyTrac_TimerTick() might have called 
        // System.Windows.Forms.MessageBox.Show and finding that no time is available for thread
        // synchronization in that time.
        if (!App.MonitorMode)
          return;

        // The runtime query goes through the session manager; on failure EasyTrac and debugging
        // are stopped, and the early return skips the timer re-enable.
        if (!_EasyTracSessionManager.UpdateAndQueryRunTime(_Project.ControllerCom))   //update nanoLC daily runtime
        {
          //the query failed (perhaps the nanoLC was unplugged or powered down)
          EasyTrac_Stop();
          StopDebugging(true);      
          return;
        }

        // Each active session looks up its status by its own execution order and is updated with
        // that index; the assert fires only in debug builds.
        foreach (FrmFlowChartEditor flowchartSession in _EasyTracSessionManager.ActiveSessions)
        {
          //ask the controller comm object to search the list of blocks inside of the ControllerComm object for the index of the matching excecution order.
          int index = _Project.ControllerCom.FindEasyTracStatus(flowchartSession.EasyTracExecutionOrder);
          System.Diagnostics.Debug.Assert(index >= 0, "i >= 0");

          flowchartSession.EasyTracUpdate(index);
        }
      }

      //loop through all of the FC Editors and tell them to redraw
      foreach (FrmFlowChartEditor flowchartSession in _FlowChartSessions)
      {
        // Every open flowchart editor is invalidated, not only those with active sessions.
        flowchartSession.Invalidate(RedrawModes.ViewPort);
      }

      //Pop up a message box if the controller has stopped for a reason other than a STOP block
      if ((_LastStoppedMode == DeviceStoppedMode.None) && (_Project.ControllerCom.Status.StoppedMode != DeviceStoppedMode.None))
      {
        // Stopped modes not listed in the switch leave the message text empty.
        string errmsg = string.Empty;
        switch (_Project.ControllerCom.Status.StoppedMode)
        {
          case DeviceStoppedMode.WrongIO:        errmsg = Nano_Resources.Controller_Stopped_Run_WrongIO; break;
          case DeviceStoppedMode.MissingRTC:   errmsg = Nano_Resources.Controller_Stopped_Run_MissingRTC; break;
          case DeviceStoppedMode.BadBattery:    errmsg = Nano_Resources.Controller_Stopped_Run_BadBattery; break;
          case DeviceStoppedMode.WrongOpPanel:   errmsg = Nano_Resources.Controller_Stopped_Run_WrongOpPanel; break;
          case DeviceStoppedMode.WrongComMod:    errmsg = Nano_Resources.Controller_Stopped_Run_WrongComMod; break;
          case DeviceStoppedMode.BadRetMem: errmsg = Nano_Resources.Controller_Stopped_Run_BadRetMem; break;
        }
        // The stored mode and the UI are updated before the modal box blocks this thread.
        _LastStoppedMode = _Project.ControllerCom.Status.StoppedMode;
        UpdateControllerUIStatus();
        MessageBox.Show(App.RichTextFormat(errmsg), Nano_Resources.MsgBox_ControllerRunStop, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      // Stored on every tick, so a return to None rearms the popup for the next stop.
      _LastStoppedMode = _Project.ControllerCom.Status.StoppedMode;

      //schedule this function to run again in m_EasyTracMilliseconds
      _EasyTracTimer.Enabled = true;
    }
  }
}
