/*
 * Collects compiler and merge messages as rows of a DataTable with Type, Level, Text and Object
 * columns, and keeps error and warning counts and start and end times alongside them. BeginCompile
 * or BeginMerge resets the counts and writes an opening row. AddMessage and AddInfoMessage append
 * indented rows and then call every registered callback. EndCompile stamps the end time and writes
 * a summary built from the counts. Indentation is shared state changed through Indent and Unindent
 * and applied whenever row text is built, and WriteToLogFile writes the Text of all rows to a
 * file, one line each.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace BusinessObjects
{
    public class CompileMessageTable : DataTable
    {
        public enum MsgTypes
        {
            None,
            ProjectMsg,
            DataItemMsg,
            FlowchartMsg,
            MessageMsg,
            FlowblockMsg
        }

        public enum MsgLevels
        {
            None,
            Diagnostic,
            Information,
            Warning,
            Error,

            // Other names callers use for the members above (same values).
            IMPORTANT_EVENT = Information,
            WARNING = Warning,
            ERROR = Error
        }

        public delegate void CompileMessasgeUpdateCallBack();
        /// <summary>
        /// Subscribers called with no arguments after each row added by AddMessage or
        /// AddInfoMessage; the list is enumerated directly, so a callback must not register or
        /// remove subscribers while it runs, or the enumeration throws.
        /// </summary>
        private List<CompileMessasgeUpdateCallBack> _CompileMessageUpdate = new List<CompileMessasgeUpdateCallBack>();

        private int _indentLevel;
        private int _indentSize;
        private int _errors;
        private int _warnings;
        private DateTime _startTime;
        private DateTime _endTime;
        private bool _projectSizeError;
        /// <summary>
        /// Scratch buffer reused by every text-building method and reset at the start of each, so
        /// its content is only meaningful until the next such call.
        /// </summary>
        private readonly StringBuilder _logText;

        public int Errors { get { return _errors; } }
        public int Warnings { get { return _warnings; } }
        public DateTime StartTime { get { return _startTime; } }
        public DateTime EndTime { get { return _endTime; } }

        /// <summary>
        /// A flag which is set to true when an error occurred due to the exceeding of the configured memory space.
        /// Such an error is detected when assigning addresses.
        /// </summary>
        public bool ProjectSizeError
        {
            get { return _projectSizeError; }
            set { _projectSizeError = value; }
        }

        public CompileMessageTable()
        {
            _indentLevel = 0;
            _indentSize = 2;
            _logText = new StringBuilder(255);

            Columns.Add(new DataColumn("Type", typeof(MsgTypes)));
            Columns.Add(new DataColumn("Level", typeof(MsgLevels)));
            Columns.Add(new DataColumn("Text", typeof(string)));
            Columns.Add(new DataColumn("Object", typeof(object)));
        }

        /// <summary>
        /// Register an external callback function with the current compiler messages
        /// </summary>
        /// <param name="address">Call back function to be added</param>
        [System.ComponentModel.Browsable(false)]
        public void RegisterCompileMessageUpdateCallBackSubscriber(CompileMessasgeUpdateCallBack address)
        {
            _CompileMessageUpdate.Add(address);
        }

        /// <summary>
        /// Remove an external callback function from current compiler messages if available
        /// </summary>
        /// <param name="address">Call back function to be removed</param>
        [System.ComponentModel.Browsable(false)]
        public void RemoveCompileMessageUpdateCallBackSubscriber(CompileMessasgeUpdateCallBack address)
        {
            if (_CompileMessageUpdate != null)
                _CompileMessageUpdate.Remove(address);
        }

        #region Public

        public int IndentLevel
        {
            get { return _indentLevel; }
            set { _indentLevel = value; }
        }

        public int IndentSize
        {
            get { return _indentSize; }
            set { _indentSize = value; }
        }

        /// <summary>
        /// Clear compile table content
        /// </summary>
        public new void Clear()
        {
            // Hides DataTable.Clear so the counts and the size flag reset with the rows, while
            // indentation and start and end times are kept; calling Clear through a plain
            // DataTable reference runs only the base method and leaves the counts as they were.
            _errors = 0;
            _warnings = 0;
            _projectSizeError = false;

            base.Clear();
        }

        public void Indent()
        {
            _indentLevel++;
        }

        public void Unindent()
        {
            // Stops at zero so extra Unindent calls can't make the level negative.
            if (_indentLevel > 0)
                _indentLevel--;
        }

        public void BeginCompile(Project project)
        {
            _errors = 0;
            _warnings = 0;
            // The counts are reset here as well as in Clear, so errors from an earlier run don't
            // carry into the summary written by EndCompile.
            _startTime = DateTime.Now;

            AddInfoMessage(MsgTypes.None, string.Format(Project_Resources.CompilerMsg_Start, project.Name));
        }

        public void EndCompile()
        {
            _endTime = DateTime.Now;
            // The summary goes through AddInfoMessage, so the summary row is Information and
            // leaves the counts unchanged.
            AddInfoMessage(MsgTypes.None, string.Format(Project_Resources.CompilerMsg_Finished, _errors, _warnings));
        }

        public void BeginMerge(Project project)
        {
            _errors = 0;
            _warnings = 0;
            _startTime = DateTime.Now;

            AddInfoMessage(MsgTypes.None, string.Format(Project_Resources.CompilerMsg_Start, project.Name));
        }

        public int AddMessage(MsgTypes msgType, MsgLevels msgLevel, string msgText, object msgObj)
        {
            _logText.Length = 0;
            // The loop starts at 1, so it writes one space fewer than level times size: level 2
            // with size 2 gives 3 spaces, and level 1 with size 1 gives none.
            for (int i = 1; i < _indentLevel * _indentSize; i++)
                _logText.Append(' ');
            if (msgType == MsgTypes.FlowblockMsg)
            {
                // A flowblock message needs msgObj to be a BlockBase; anything else throws on the
                // cast, and null fails when its address is read. Levels other than Error or
                // Warning add no text beyond the indentation.
                BlockBase block = (BlockBase)msgObj;
                if (msgLevel == MsgLevels.Error)
                {
                    _logText.AppendFormat(FlowChart_Resources.CompileError_BlockErrorMessage,
                        block.FormatBlockAddress, block.BlockName, msgText);
                }
                else if (msgLevel == MsgLevels.Warning)
                {
                    _logText.AppendFormat(FlowChart_Resources.CompileError_BlockWarningMessage,
                       block.FormatBlockAddress, block.BlockName, msgText);
                }
            }
            else
                _logText.Append(msgText);

            DataRow msgRow = NewRow();
            msgRow["Type"] = msgType;
            msgRow["Level"] = msgLevel;
            msgRow["Text"] = _logText.ToString();
            msgRow["Object"] = msgObj;
            Rows.Add(msgRow);

            // Only Error and Warning move the counters; the aliases ERROR and WARNING share these
            // values and count the same way.
            switch (msgLevel)
            {
                case MsgLevels.Error:
                    _errors++;
                    break;
                case MsgLevels.Warning:
                    _warnings++;
                    break;
            }

            // Callbacks run after the row is added and the counters are updated, so a subscriber
            // reading Rows or Errors sees the new message.
            foreach (CompileMessasgeUpdateCallBack callback in _CompileMessageUpdate)
            {
                callback();
            }

            // Rows.Add appends at the end, so this is the new row's index, which can be passed
            // later to ModifyTextAtSpecifiedRow.
            return Rows.Count - 1;
        }

        public int AddInfoMessage(MsgTypes msgType, string msgText)
        {
            _logText.Length = 0;
            for (int i = 1; i < _indentLevel * _indentSize; i++)
                _logText.Append(' ');
            _logText.Append(msgText);

            DataRow msgRow = NewRow();
            msgRow["Type"] = msgType;
            // Rows from this method always have level Information, are never counted and carry no
            // object.
            msgRow["Level"] = MsgLevels.Information;
            msgRow["Text"] = _logText.ToString();
            msgRow["Object"] = null;
            Rows.Add(msgRow);

            foreach (CompileMessasgeUpdateCallBack callback in _CompileMessageUpdate)
            {
                callback();
            }

            return Rows.Count - 1;
        }


        /// <summary>
        /// Method to modify content at specified row
        /// </summary>
        public void ModifyTextAtSpecifiedRow(int rowIndex, string newText)
        {
            _logText.Length = 0;
            // Uses the indentation in effect now rather than when the row was written, so the row
            // keeps its original indent only if the level hasn't changed since.
            for (int i = 1; i < _indentLevel * _indentSize; i++)
                _logText.Append(' ');
            _logText.Append(newText);
            
            Rows[rowIndex]["Text"] = _logText;
        }

        public void WriteToLogFile(string path)
        {
            System.IO.FileInfo logFile = new System.IO.FileInfo(path);

            // Deleting first drops the old content, since OpenWrite alone writes from the start
            // without shortening a longer earlier file; Delete does nothing if the file doesn't
            // exist.
            logFile.Delete();

            using (System.IO.StreamWriter logStream = new System.IO.StreamWriter(logFile.OpenWrite()))
            {
                foreach (DataRow r in Rows)
                    logStream.WriteLine(Convert.ToString(r["Text"]));
            }
        }

        #endregion
    }
}
