/*
 * Keeps a most-recently-used list of flowchart editor sessions, limited both by a session count
 * and by a block budget that depends on how many sessions are active, and brings a controller in
 * line with that list. Activate moves a known session to the front, or evicts from the back until
 * the new session's blocks fit and then inserts it at the front. Each add or removal sets a shared
 * changes flag. UpdateAndQueryRunTime reads that flag to decide whether to resend the flowcharts
 * before it queries status.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.SqlClient;
using System.IO.Ports;
using System.Media;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using BusinessObjects;
using TELRITRO.Brarara;
namespace TELRITRO.Brarara
{
    internal class EasyTracSessionManager
    {
        //  MAINTENANCE: Update MaxEntryCount whenever an additional FCE Session type is added
        private const int MaxEntryCount = 4;
        private readonly int _MaxSessions;
        /// <summary>
        /// Indexed by the number of sessions active before an insert, so it needs an entry for each
        /// count from zero up to the session limit minus one.
        /// </summary>
        private readonly int[] _MaxBlocks;
        private readonly List<FrmFlowChartEditor> _ActiveSessions;
        private int _ActiveBlockCount;
        private bool _HasChanges;
        public List<FrmFlowChartEditor> ActiveSessions
        {
            get { return _ActiveSessions; }
        }
        public bool IsFull
        {
            get { return (_ActiveSessions.Count == _MaxSessions); }
        }
        public EasyTracSessionManager(int maxNumberOfSessions, int[] maxNumberOfBlocks)
        {
            Debug.Assert(maxNumberOfSessions > 0, "maxNumberOfSessions > 0");
            Debug.Assert(maxNumberOfSessions <= MaxEntryCount, "maxNumberOfSessions <= 4");
            _ActiveSessions = new List<FrmFlowChartEditor>(maxNumberOfSessions);
            _MaxSessions = maxNumberOfSessions;
            _MaxBlocks = maxNumberOfBlocks;
            _ActiveBlockCount = 0;
        }
        public void Clear()
        {
            _ActiveSessions.Clear();
            _ActiveBlockCount = 0;
        }
        public void Activate(FrmFlowChartEditor fceSession)
        {
            int sessionIndex = FindSession(fceSession);
            if (sessionIndex < 0)
            {
                // The last entry is the least recently activated, so it is evicted first to free a
                // slot.
                if (_ActiveSessions.Count == _MaxSessions)
                {
                    RemoveSession(_ActiveSessions.Count - 1);
                }
                // Example: limits {10, 6} with one 4-block session active and a 4-block newcomer:
                // 4+4=8 exceeds 6, so the old one is evicted, and then 0+4 fits within 10.
                while ((_ActiveBlockCount + GetSessionBlockCount(fceSession)) > _MaxBlocks[_ActiveSessions.Count])
                {
                    RemoveSession(_ActiveSessions.Count - 1);
                    Debug.Assert(_ActiveSessions.Count > 0, "_ActiveSessions.Length > 0");
                }
                AddSession(fceSession);
            }
            else if (sessionIndex != 0)
            {
                // Moving an existing session only changes its order, so neither the block count
                // nor the changes flag is touched.
                _ActiveSessions.RemoveAt(sessionIndex);
                _ActiveSessions.Insert(0, fceSession);
            }
        }
        public void Deactivate(FrmFlowChartEditor fceSession)
        {
            int sessionIndex = FindSession(fceSession);
            if (sessionIndex >= 0)
            {
                RemoveSession(sessionIndex);
            }
        }
        public void DeactivateAll()
        {
            if (_ActiveSessions.Count == 0)
                return;
            Clear();
            _HasChanges = true;
        }
        public bool UpdateAndQueryRunTime(ControllerComBase nanoLC)
        {
            if (_HasChanges)
            {
                // The flag is cleared before the calls, so after a failed call the next update
                // does not resend unless another change sets it again.
                _HasChanges = false;
                if (!nanoLC.RemoveEasyTracFlowchart(-1))  //  TRUE if ok
                    return false;
                foreach (FrmFlowChartEditor fce in _ActiveSessions)
                {
                    // Sessions with a negative execution order stay listed and keep their blocks
                    // counted, but they are never sent to the controller.
                    if (fce.EasyTracExecutionOrder < 0)
                        continue;
                    if (!nanoLC.AddEasyTracFlowchart(fce.EasyTracExecutionOrder))  //  TRUE if ok
                        return false;
                }
            }
            if (_ActiveSessions.Count > 0)
                return (nanoLC.QueryFlowchartStatus() && nanoLC.QueryEasyTracStatus(true));
            return true;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("FCEs={0}, BLKs={1}", _ActiveSessions.Count, _ActiveBlockCount);
            if (_ActiveSessions.Count > 0)
            {
                sb.Append(" (");
                foreach (FrmFlowChartEditor session in _ActiveSessions)
                {
                    sb.Append(session.FlowChart.Name);
                    sb.Append(",");
                }
                // Replaces the trailing comma, giving for example "FCEs=2, BLKs=8 (A,B)".
                sb[sb.Length - 1] = ')';
            }
            return sb.ToString();
        }

        private int FindSession(FrmFlowChartEditor fceSession)
        {
            for (int i = 0; i < _ActiveSessions.Count; i++)
            {
                // Sessions match on execution order, not reference, so two editor objects with the
                // same order count as one session.
                if (_ActiveSessions[i].EasyTracExecutionOrder == fceSession.EasyTracExecutionOrder)
                    return i;
            }
            return -1;
        }
        private void AddSession(FrmFlowChartEditor fceSession)
        {
            _ActiveBlockCount += GetSessionBlockCount(fceSession);
            _ActiveSessions.Insert(0, fceSession);
            _HasChanges = true;
        }
        private void RemoveSession(int fceSessionIndex)
        {
            FrmFlowChartEditor fceSession = _ActiveSessions[fceSessionIndex];
            _ActiveBlockCount -= GetSessionBlockCount(fceSession);
            _ActiveSessions.RemoveAt(fceSessionIndex);
            _HasChanges = true;
        }
        private int GetSessionBlockCount(FrmFlowChartEditor fceSession)
        {
            // Clearing the lowest bit rounds odd counts down to even, so 7 blocks count as 6.
            return fceSession.FlowChart.BlockCount & (~1);
        }
    }
}
