/*
 * Validates edits to the project's data-item table, tells listeners when an item's identity
 * changes, and holds project-level checks, repairs and import helpers.
 * ProjectDataItemColumnChanging checks each proposed column value. It flags problems as row column
 * errors, rewrites values into a normal form or back to the current one, and sets
 * _DescriptorChanged. ProjectDataItemColumnChanged then reads that flag and passes a new
 * DataItemDescriptor to every registered callback, so the two handlers work as the
 * changing/changed pair of one column edit, while _IgnoreColumnChangeEvent lets the code write a
 * row without re-entering validation. Validate and ValidateIOConfig collect messages in an
 * ErrorList, RemoveDIDups, OffsetDIs and the Logical ID helpers repair loaded data, and
 * SetForImport and UtilityAddFlowchart bring flowcharts and their data items in from another
 * Project. The DEBUG define keeps the Debug calls in this file compiled in every build.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using AppUtilities;
using BusinessObjects;
using DataAccessLayer;


namespace BusinessObjects
{
    /// <summary>
    /// Project Class
    /// </summary>
    public sealed partial class Project : ProjectPropertyType, IDisposable
    {
        #region FIELDS

        #region For Detecting DataItem Descriptor Changes
        /// <summary>
        /// Signature of the callbacks held in _DataItemDescriptor; ProjectDataItemColumnChanged
        /// calls each of them with a descriptor built from the edited row after the changing
        /// handler sets _DescriptorChanged on a Logical_ID, Tag_Name or SubType_ID edit.
        /// </summary>
        public delegate void DataItemDescriptorCallBack(DataItemDescriptor descriptor);
        #endregion For Detecting DataItem Descriptor Changes

        #endregion FIELDS

        #region NOTIFYERS

        // These events can be used to notify the client that certain actions in the Project Class occured

        /// <summary>
        /// Event to notify the caller that the hardware configuration changed
        /// </summary>
        public delegate void HardwareConfigurationChanged();

        /// <summary>
        /// Event to notify the caller that a high speed counter has been changed
        /// </summary>
        public delegate void HighSpeedCounterChanged(int counterNumber);

        #endregion NOTIFYERS

        #region EVENTS

        /// <summary>
        /// Event to notify the client components of Load Progress Messages
        /// </summary>
        public delegate void LoadProgressEventHandler(string msg);
        #endregion EVENTS

        #region EVENT HANDLERS

        /// <summary>
        /// Utility method for the variable type binding event handlers
        /// </summary>
        /// <param name="sender">the component receiving the event</param>
        /// <param name="e">the event structure </param>
        /// <remarks>Validates the proposed value and flags data descriptor changes</remarks>
        private void ProjectDataItemColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            // Set only while this handler itself writes Initial_Value during a SubType_ID change;
            // returning here skips validation of that write and also leaves _DescriptorChanged as
            // the outer edit set it.
            if (this._IgnoreColumnChangeEvent)
                return;

            // The data type comes from the row's current DataType_ID; the Initial_Value and
            // SubType_ID rules below depend on it, and both uniqueness queries are limited to rows
            // of the same type.
            DITypes diType = (DITypes)(int)Convert.ToInt64(e.Row["DataType_ID"]);

            // Cleared for every column edit, so the following ColumnChanged event notifies
            // listeners only when this edit set the flag again.
            _DescriptorChanged = false;
            string s;
            DISubTypes subType;
            DateTime dt;
            long v;
            double dv, max;
            DataRow[] rows;
            string origLogicalID;
            string query;
            int cpt;
            bool dup;
            XRefDS.DataItemXrefRow[] xrefs;
            DataItem ditem;
            bool idt;
            string description;
            switch (e.Column.ColumnName)
            {
                case "Logical_ID":
                    // Any earlier error is cleared first; an error set below only flags the row
                    // and does not stop the DataTable from storing the proposed value.
                    e.Row.SetColumnError("Logical_ID", string.Empty);
                    // A DBNull value is not null here; it converts to an empty string and gets the
                    // required-name error at the next test instead.
                    if (e.ProposedValue == null)
                    {
                        e.Row.SetColumnError("Logical_ID", Project_Resources.DataItem_Logical_ID_Required);
                        break;
                    }

                    // Blank or whitespace-only text sets an error, which the following test sees,
                    // so the uniqueness query is skipped.
                    if (Convert.ToString(e.ProposedValue).Trim().Length == 0)
                        e.Row.SetColumnError("Logical_ID", Project_Resources.DataItem_Tag_Name_Required);
                    if (e.Row.GetColumnError("Logical_ID").Length == 0)
                    {
                        s = Convert.ToString(e.ProposedValue).Trim();
                        // Only a changed value is checked, comparing the untrimmed proposed text
                        // with the stored one.
                        if (Convert.ToString(e.ProposedValue) != Convert.ToString(e.Row["Logical_ID"]))
                        {
                            // Quotes are doubled for DataTable filter syntax, so Pump's becomes
                            // Pump''s in the query; CurrentRows leaves out deleted rows, so an ID
                            // held only by a deleted item can be reused, and items of different
                            // data types may share an ID.
                            rows = this._ProjectDS.DataItem.Select("Logical_ID='" + s.Replace("'", "''") + "' AND DataType_ID=" + Convert.ToString(Convert.ToInt64(e.Row["DataType_ID"])), string.Empty, DataViewRowState.CurrentRows);
                            // GetUpperBound(0) is -1 only for an empty array, so any match means
                            // the ID is already taken.
                            if (rows.GetUpperBound(0) != -1)
                            {
                                // Message can't coexist
                                e.Row.SetColumnError("Logical_ID", Project_Resources.DataItem_LogicalID_Not_Unique);
                            }
                            else
                            {
                                // change OK
                                e.ProposedValue = s;
                                // The trimmed text replaces the proposed value, and the flag makes
                                // ProjectDataItemColumnChanged send a new descriptor.
                                _DescriptorChanged = true;
                            }
                        }
                    }
                    break;

                // Unlike Logical_ID, a duplicate tag name is not rejected but renamed by appending
                // a counter until the name is unused among items of the same data type.
                case "Tag_Name":
                    e.Row.SetColumnError("Tag_Name", string.Empty);
                    if (e.ProposedValue == null)
                    {
                        e.Row.SetColumnError("Tag_Name", Project_Resources.DataItem_Tag_Name_Required);
                        break;
                    }
                    if (Convert.ToString(e.ProposedValue).Trim().Length == 0)
                        e.Row.SetColumnError("Tag_Name", Project_Resources.DataItem_Tag_Name_Required);
                    if (e.Row.GetColumnError("Tag_Name").Length == 0)
                    {
                        s = Convert.ToString(e.ProposedValue).Trim();
                        // origLogicalID holds the base tag name that counters are appended to; it
                        // is shortened when base plus counter would exceed 30 characters.
                        origLogicalID = s;
                        if (Convert.ToString(e.ProposedValue) != Convert.ToString(e.Row["Tag_Name"]))
                        {
                            cpt = 1;
                            dup = true;
                            // Example: proposing Pump when Pump and Pump2 already exist tries
                            // Pump, then Pump2, then settles on Pump3; the counter starts at 2
                            // because it is incremented before first use.
                            while (dup)
                            {
                                query = "Tag_Name='" + s.Replace("'", "''") + "' AND ";
                                rows = this._ProjectDS.DataItem.Select(query + "DataType_ID=" + Convert.ToString(Convert.ToInt64(e.Row["DataType_ID"])), string.Empty, DataViewRowState.CurrentRows);
                                if (rows.GetUpperBound(0) != -1)
                                {
                                    cpt += 1;
                                    // mangle the name to generate a unique tag:
                                    s = origLogicalID + Convert.ToString(cpt);
                                    // The base is trimmed, never the counter: a 30-character base
                                    // with counter 2 loses one character to give 29 + 1 = 30. Trim
                                    // can remove more than one character when the cut leaves
                                    // trailing spaces.
                                    while (s.Length > 30)
                                    {
                                        origLogicalID = origLogicalID.Substring(0, origLogicalID.Length - 1).Trim();
                                        s = origLogicalID + Convert.ToString(cpt);
                                    }
                                }
                                else
                                {
                                    dup = false;
                                }
                            }
                            // The possibly renamed tag replaces the proposed value, so the row
                            // stores the unique name without any column error.
                            e.ProposedValue = s;
                            _DescriptorChanged = true;
                        }
                    }
                    break;

                // Checks depend on the item's data type and subtype; errors only flag the column,
                // while the proposed value is kept, cleared or rewritten to a normal form
                // depending on the branch.
                case "Initial_Value":
                    e.Row.SetColumnError("Initial_Value", string.Empty);
                    // Convert.ToString turns null or DBNull into an empty string, so missing input
                    // follows the s.Length == 0 paths below.
                    s = Convert.ToString(e.ProposedValue).Trim();
                    // The subtype is read from the row's stored SubType_ID, not from any pending
                    // subtype change.
                    subType = (DISubTypes)(int)Convert.ToInt64(e.Row["SubType_ID"]);
                    dt = DateTime.Now;
                    // Data types without a case here, and subtypes without a case inside them,
                    // accept any initial value unchanged.
                    switch (diType)
                    {
                        case DITypes.Register:
                            dt = DateTime.Now;
                            switch (subType)
                            {
                                // A configured register takes no initial value: any text is
                                // flagged and the proposed value is cleared to an empty string.
                                case DISubTypes.Configured:
                                    if(s.Length>0)
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Number_SubTypeNotConfigured);
                                        e.ProposedValue = string.Empty;
                                    }
                                    break;
                                case DISubTypes.Counter:
                                    // An empty counter value is checked as the resource Zero; the
                                    // proposed value itself stays empty.
                                    if(s.Length == 0)
                                        s = Project_Resources.Zero;
                                    // Invariant integer parsing allows only white space and a
                                    // leading sign, so 1,000 or 1.5 fail; after a failed parse v
                                    // is 0 and the range checks below test that 0.
                                    if(!long.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out v))
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Integer_InitialValue_NotNumeric);
                                    }
                                    // Register counters use App.Min_IntValue as the lower bound,
                                    // while timer counters and event presets use 0. When several
                                    // checks fail, the last SetColumnError wins because each call
                                    // replaces the column's error text.
                                    if(v < App.Min_IntValue)
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Integer_LessThanZero);
                                    }
                                    if(v > App.Max_IntValue)
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Integer_InitialValue_TooLarge);
                                    }
                                    break;
                                case DISubTypes.Date:
                                    if(s.Length > 0)
                                    {
                                        try
                                        {
                                            // DateTime.Parse follows the current culture, and its
                                            // exception message is placed into the error text.
                                            dt = DateTime.Parse(s);
                                            s = string.Format("{0:d}", dt);
                                        }
                                        catch (Exception ex1)
                                        {
                                            e.Row.SetColumnError("Initial_Value", string.Format(Project_Resources.DataItem_Date_FormatError, ex1.Message));
                                        }
                                    }
                                    break;
                                case DISubTypes.Time:
                                    if(s.Length > 0)
                                    {
                                        try
                                        {
                                            dt = DateTime.Parse(s);
                                            s = string.Format("{0:r}", dt);
                                        }
                                        catch (Exception ex2)
                                        {
                                            e.Row.SetColumnError("Initial_Value", string.Format(Project_Resources.DataItem_Time_FormatError, ex2.Message));
                                        }
                                    }
                                    break;
                                case DISubTypes.DayOfWeek:
                                    if(s.Length > 0)
                                    {
                                        // Valid names come from the current culture, so accepted
                                        // entries depend on the user's locale, e.g. Monday in an
                                        // English culture.
                                        string[] days = DateTimeFormatInfo.CurrentInfo.DayNames;
                                        // Check for validity of value
                                        // alwaus work with uppercase
                                        for(int i = 0; !(i > days.GetUpperBound(0)); i += 1)
                                            days[i] = days[i].ToUpper();
                                        // Both sides are upper-cased with the current culture so
                                        // the comparison ignores case.
                                        s = s.ToUpper();
                                        bool ok = false;
                                        for(int i = 0; !(i > days.GetUpperBound(0)); i += 1)
                                            if (days[i] == s)
                                                ok = true;
                                        if (!ok)
                                        {
                                            // Names are read again to list them in their original
                                            // case, e.g. Sunday,Monday,...,Saturday in an English
                                            // culture; shortening the builder by one drops the
                                            // trailing comma.
                                            days = DateTimeFormatInfo.CurrentInfo.DayNames;
                                            StringBuilder dl = new StringBuilder();
                                            for (int i = 0; !(i > days.GetUpperBound(0)); i += 1)
                                            {
                                                dl.Append(days[i]);
                                                dl.Append(",");
                                            }
                                            dl.Length = dl.Length - 1;
                                            e.Row.SetColumnError("Initial_Value", string.Format(Project_Resources.DataItem_DayOfWeek_Invalid, dl));
                                        }
                                    }
                                    break;
                                case DISubTypes.HourMinSec:
                                    if(s.Length > 0)
                                    {
                                        // ValidateHMS returns an empty string for acceptable text
                                        // and a message otherwise; only accepted text is
                                        // normalised by FormatHMS.
                                        string tmpVal = ValidateHMS(s);
                                        if (tmpVal.Length > 0)
                                            e.Row.SetColumnError("Initial_Value", tmpVal);
                                        else
                                            e.ProposedValue = FormatHMS(s);
                                    }
                                    break;
                                case DISubTypes.decMin:
                                    // The upper bound is App.Max_IntValue divided by 1000, e.g. a
                                    // maximum of 60000 would allow up to 60.0. Text is parsed with
                                    // invariant rules first and then with the current culture;
                                    // NumberStyles.Float allows no thousands separator, so 1.5 is
                                    // accepted everywhere and 1,5 too where the comma is the
                                    // decimal separator.
                                    if (s.Length > 0)
                                    {
                                        // compute max float
                                        max = Convert.ToDouble(App.Max_IntValue) / 1000.0;
                                        // check value is numeric
                                        if (!Double.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out dv) && !Double.TryParse(s, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out dv))
                                        {
                                            e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_MSec_InitialValue_NotNumeric);
                                        }
                                        // check not less than 0
                                        if (dv < 0.0)
                                        {
                                            e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_MSec_InitialValue_LessThanZero);
                                        }
                                        // check not too large
                                        if (dv > max)
                                        {
                                            e.Row.SetColumnError("Initial_Value", string.Format(Project_Resources.DataItem_MSec_InitialValue_TooLarge, max));
                                        }
                                        // The value is rewritten through
                                        // Project_Resources.MillisecondFormat with invariant
                                        // formatting even when an error was flagged; after a
                                        // failed parse dv is 0.
                                        e.ProposedValue = string.Format(NumberFormatInfo.InvariantInfo, Project_Resources.MillisecondFormat, dv);
                                    }
                                    break;
                            }
                            break;
                        // Timer subtypes follow the register rules, except that counters have a
                        // lower bound of 0 and an empty decMin value becomes a formatted 0.0.
                        case DITypes.Timer:
                            switch (subType)
                            {
                                case DISubTypes.Configured:
                                    if(s.Length > 0)
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Timer_SubTypeNotConfigured);
                                        e.ProposedValue = string.Empty;
                                    }
                                    break;
                                case DISubTypes.Counter:
                                    if(s.Length == 0)
                                        s = Project_Resources.Zero;
                                    if (!long.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out v))
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Counter_InitialValue_NotNumeric);
                                    }
                                    if (v < 0L)
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Counter_LessThanZero);
                                    }
                                    if (v > App.Max_IntValue)
                                    {
                                        e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_Counter_InitialValue_TooLarge);
                                    }
                                    break;
                                case DISubTypes.decMin:
                                    // An empty decMin value is stored as 0.0 in MillisecondFormat
                                    // rather than left blank.
                                    if (s.Length == 0)
                                    {
                                        e.ProposedValue = string.Format(NumberFormatInfo.InvariantInfo, Project_Resources.MillisecondFormat, 0.0);
                                    }
                                    else
                                    {
                                        max = Convert.ToDouble(App.Max_IntValue)/1000.0;

                                        if (!Double.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out dv) && !Double.TryParse(s, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out dv))
                                        {
                                            e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_MSec_InitialValue_NotNumeric);
                                        }
                                        if (dv < 0.0)
                                        {
                                            e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_MSec_InitialValue_LessThanZero);
                                        }
                                        if (dv > max)
                                        {
                                            e.Row.SetColumnError("Initial_Value", string.Format(Project_Resources.DataItem_MSec_InitialValue_TooLarge, max));
                                        }
                                        e.ProposedValue = string.Format(NumberFormatInfo.InvariantInfo, Project_Resources.MillisecondFormat, dv);
                                    }
                                    break;
                                case DISubTypes.HourMinSec:
                                    // Unlike the register branch, this text is passed to
                                    // ValidateHMS even when it is empty.
                                    string timerValue = ValidateHMS(s);
                                    if (timerValue.Length > 0)
                                        e.Row.SetColumnError("Initial_Value", timerValue);
                                    else
                                        e.ProposedValue = FormatHMS(s);
                                    break;
                            }
                            break;
                        // Outputs check initial values only for decMin and HourMinSec; other
                        // subtypes pass through unchecked.
                        case DITypes.Output:
                            switch (subType)
                            {
                                case DISubTypes.decMin:
                                    if (s.Length == 0)
                                    {
                                        e.ProposedValue = string.Format(NumberFormatInfo.InvariantInfo, Project_Resources.MillisecondFormat, 0.0);
                                    }
                                    else
                                    {
                                        max = Convert.ToDouble(App.Max_IntValue) / 1000.0;
                                        if (!Double.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out dv) && !Double.TryParse(s, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out dv))
                                        {
                                            e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_MSec_InitialValue_NotNumeric);
                                        }
                                        if (dv < 0.0)
                                        {
                                            e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_MSec_InitialValue_LessThanZero);
                                        }
                                        if (dv > max)
                                        {
                                            e.Row.SetColumnError("Initial_Value", string.Format(Project_Resources.DataItem_MSec_InitialValue_TooLarge, max));
                                        }
                                        e.ProposedValue = string.Format(NumberFormatInfo.InvariantInfo, Project_Resources.MillisecondFormat, dv);
                                    }
                                    break;
                                case DISubTypes.HourMinSec:
                                    string numValue = ValidateHMS(s);
                                    if (numValue.Length > 0)
                                        e.Row.SetColumnError("Initial_Value", numValue);
                                    else
                                        e.ProposedValue = FormatHMS(s);
                                    break;
                            }
                            break;
                        // Event items are checked as integer presets from 0 to App.Max_IntValue
                        // whatever their subtype; as with counters, an empty value is checked as
                        // Zero but stored as entered.
                        case DITypes.Event:
                            if(s.Length == 0)
                                s = Project_Resources.Zero;
                            if(!long.TryParse(s, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out v))
                            {
                                e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_HSC_Preset_NotNumeric);
                            }
                            if (v < 0L)
                            {
                                e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_HSC_Preset_LessThanZero);
                            }
                            if (v > App.Max_IntValue)
                            {
                                e.Row.SetColumnError("Initial_Value", Project_Resources.DataItem_HSC_Preset_TooLarge);
                            }
                            break;
                    }
                    break;

                case "SubType_ID":
                    // Choosing the current subtype again changes nothing and notifies no listener.
                    if (Convert.ToInt64(e.Row["SubType_ID"]) == Convert.ToInt64(e.ProposedValue))
                        break;
                    // Cross references decide whether the subtype may change: a referenced item is
                    // locked unless it is a Message or an Output, and an item with no references
                    // can always change.
                    ditem = this.GetDataItem(Convert.ToInt64(e.Row["ID"]));
                    xrefs = _XRef.GetReferences(ditem);
                    if (xrefs.Length == 0 || diType == DITypes.Message)
                        idt = false;
                    else
                        idt = diType != DITypes.Output;
                    if (idt)
                    {
                        e.Row.SetColumnError("SubType_ID", Project_Resources.DataItem_SubTypeInUse);
                        // A rejected change reverts to the current subtype, and the initial value
                        // is left as it is.
                        e.ProposedValue = e.Row["SubType_ID"];
                    }
                    // Listeners are notified even when the change was refused above; the
                    // descriptor then carries the unchanged subtype.
                    _DescriptorChanged = true;
                    #region Set Initial_Value(s) Based on Selected Datatype
                    // The view for the row's data type is searched for the row with the same ID,
                    // and its Initial_Value is reset to suit the new subtype.
                    DataView view = _DataItemViews[diType];
                    if (!idt)
                    foreach (DataRowView rowView in view)
                    {
                        if (Convert.ToInt64(rowView["ID"]) == Convert.ToInt64(e.Row["ID"]))
                        {
                            // The flag makes the nested ColumnChanging event for Initial_Value
                            // return at once, so the default is written without being validated
                            // against the old subtype still stored in the row.
                            _IgnoreColumnChangeEvent = true;
                            rowView.BeginEdit();

                            // Configured and Counter clear the value, HourMinSec gets 00:00:00 and
                            // decMin gets 0; Date, Time, DayOfWeek and any other subtype keep the
                            // existing value.
                            switch ((DISubTypes)(int)Convert.ToInt64(e.ProposedValue))
                            {
                                case DISubTypes.Configured:
                                    rowView["Initial_Value"] = string.Empty;
                                    break;
                                case DISubTypes.Counter:
                                    rowView["Initial_Value"] = string.Empty;
                                    break;
                                case DISubTypes.HourMinSec:
                                    rowView["Initial_Value"] = "00:00:00";
                                    break;
                                case DISubTypes.decMin:
                                    rowView["Initial_Value"] = "0";
                                    break;
                            }
                            rowView.EndEdit();
                            _IgnoreColumnChangeEvent = false;
                            // The search stops at the first row with this ID.
                            break;
                        }
                    }
                    #endregion
                    break;

                // Descriptions equal to either resource text for assignment to high speed counter
                // 1 or 2 are locked: the proposed text is replaced by the current one, so the edit
                // is undone without an error.
                case "Description":
                    description = Convert.ToString(e.Row["Description"]);
                    if ((description == Project_Resources.DataItem_AssignedtoHSC1) || (description == Project_Resources.DataItem_AssignedtoHSC2))
                    {
                        e.ProposedValue = description;
                    }
                    break;

                default:
                    break;
            }
        }
     
        /// <summary>
        /// Utility method for the variable type binding event handlers
        /// </summary>
        /// <param name="sender">the component receiving the event</param>
        /// <param name="e">the event structure </param>
        private void ProjectDataItemColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Runs after the DataTable has stored the value, so the descriptor reflects the new
            // Logical_ID, Tag_Name or SubType_ID; the flag comes from the ColumnChanging handler
            // for the same edit.
            if (_DescriptorChanged)
            {
                DataItemDescriptor descriptor = new DataItemDescriptor((DITypes)(int)Convert.ToInt64(e.Row["DataType_ID"]),
                                Convert.ToInt64(e.Row["ID"]), Convert.ToString(e.Row["Logical_ID"]),
                                Convert.ToString(e.Row["Tag_Name"]), (DISubTypes)(int)Convert.ToInt64(e.Row["SubType_ID"]));
                // Every registered callback receives the same descriptor instance, in the order
                // they are held. Dispose sets this collection to null, so no flagged edit may
                // reach here after disposal.
                foreach (DataItemDescriptorCallBack callBack in _DataItemDescriptor)
                    callBack(descriptor);

            }
        }
        #endregion EVENT HANDLERS

        #region METHODS

        /// <summary>
        /// Views, flow charts, the controller communication object, the memory module device and
        /// the configuration data set are each skipped when null; the descriptor callbacks are
        /// dropped unconditionally.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this._DataItemViews != null)
            {
                foreach (KeyValuePair<DITypes, DataView> view in this._DataItemViews)
                    view.Value.Dispose();
            }

            if (this._FlowCharts != null)
            {
                // clean up each flow chart
                foreach (FlowChart flowChart in this._FlowCharts)
                    ((IDisposable)flowChart).Dispose();
            }

            // clean up the DataDescriptors
            this._DataItemDescriptor = null;

            if (this._ControllerCom != null)
                this._ControllerCom.Dispose();
            if (this._MemoryModuleDevice != null)
                this._MemoryModuleDevice.Dispose();

            if (this._ConfigDS != null)
                this._ConfigDS.Dispose();
        }

        /// <summary>
        /// Validate the project - no errors returned
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Errors go into a new list that is discarded afterwards, so callers learn only pass
            // or fail.
            ErrorList validationErrors = new ErrorList();
            Validate(validationErrors);
            // Because of the DEBUG define at the top, this assertion is compiled into every build
            // and fires whenever validation finds an error.
            Debug.Assert(validationErrors.Count == 0, "Debug Trap - Error during Validate!");
            return validationErrors.Count == 0;
        }

    /// <summary>
        /// Validate the project - also look for inconsistencies in modules installed vs DI counts
    /// </summary>
    /// <param name="errors"></param>
    /// <returns></returns>
        public bool Validate(ErrorList errors)
        {
            // Success means no errors were added during this call, so a list that already held 3
            // entries still yields true if it holds 3 afterwards. The I/O configuration is checked
            // before the flow charts.
            int errorCount = errors.Count;
            ValidateIOConfig(errors);
            foreach (FlowChart fc in _FlowCharts)
            {
                fc.Validate(errors);
            }
            return (errors.Count == errorCount);
        }

        public void ValidateIOConfig(ErrorList errors)
        {
            // Configured totals per data type: for each type in DITypeList the counts of every
            // module type's configuration are summed. DITypeList must not repeat a type, since
            // SortedList.Add throws on a duplicate key.
            SortedList<DITypes, int> itemCount = new SortedList<DITypes, int>(DeviceConfig.ModuleConfig.DITypeList.Count);
            // initialize the test itemcount array
            foreach (DITypes diType in DeviceConfig.ModuleConfig.DITypeList)
            {
                itemCount.Add(diType, 0);
                // count by types in the modules in the config
                foreach (ModuleTypes ty in DeviceConfig.ModuleTypeList)
                {
                    itemCount[diType] += Configuration.ModuleConfigList[ty].Count[diType];
                }
            }

            // Each configured total is compared with the project's item count. Counter types share
            // their views with inputs and registers, so those views are split: with 8 configured
            // Inputs, 2 configured DICOUNTERs and 10 rows in the Input view, Input gets 10 - 2 = 8
            // and DICOUNTER gets 10 - 8 = 2, both matching.
            foreach (DITypes diType in DeviceConfig.ModuleConfig.DITypeList)
            {
                int count;
                switch (diType)
                {
                    // include the Inputs that comprise the High Speed Counters
                    // These are catalogued as HPM in the config
                    case DITypes.Input:
                        count = DataItemView(DITypes.Input).Count - itemCount[DITypes.DICOUNTER];
                        break;
                    // include the Registers that are comprise the High Speed Counters
                    // These are catalogued as HPM in the config
                    case DITypes.Register:
                        count = DataItemView(DITypes.Register).Count - itemCount[DITypes.CounterRegister];
                        break;
                    // recast these DI types to be combined with Inputs DIs
                    case DITypes.DICOUNTER:
                        count = DataItemView(DITypes.Input).Count - itemCount[DITypes.Input];
                        break;
                    // recast these DI types to be combined with Register DIs
                    case DITypes.CounterRegister:
                        count = DataItemView(DITypes.Register).Count - itemCount[DITypes.Register];
                        break;
                    // otherwise get the count of the type
                    default:
                        count = DataItemView(diType).Count;
                        break;
                }

                // Each mismatch adds one message naming the type with the project and configured
                // counts; the method returns nothing, so callers compare list lengths.
                if (itemCount[diType] != count)
                {
                    errors.Add(
                        string.Format(
                        "I/O count mismatch for {0}s: Project={1}, Config={2}",
                    diType, count, itemCount[diType]));
                }
            }
        }

        /// <summary>
        /// Utility for removing duplicate Logic IDs from the DataItem table
        /// </summary>
        private void RemoveDIDups()
        {
            // Only these five types are scanned; items of other types keep any duplicate
            // Logical_IDs.
            DITypes[] diTypesRemove = { DITypes.Flag, DITypes.Output, DITypes.DIREGISTER, DITypes.DITMRCNTR, DITypes.Event };
            foreach (DITypes t in diTypesRemove)
            {
                DataView view = DataItemView(t);
                // Sorting by Logical_ID puts duplicates next to each other, so each row is
                // compared with the previous one and the first of every run is kept, e.g. A, A, B
                // keeps one A and B.
                view.Sort = "Logical_ID";
                DataViewRowState preDeleteState = view.RowStateFilter;
                // Adding Deleted to the filter keeps rows visible after Delete, so the enumeration
                // does not lose its place as rows are removed.
                view.RowStateFilter = view.RowStateFilter | DataViewRowState.Deleted;

                // The comparison starts from an empty string, so rows whose Logical_ID is empty
                // are all deleted, including the first of them.
                string last = string.Empty;
                foreach (DataRowView r in view)
                {
                    if (Convert.ToString(r["Logical_ID"]) == last)
                        r.Delete();
                    else
                        last = Convert.ToString(r["Logical_ID"]);
                }
                // AcceptChanges on the whole table commits these deletions and any other pending
                // changes in it; the earlier row filter is restored, but the Logical_ID sort
                // stays.
                view.Table.AcceptChanges();
                view.RowStateFilter = preDeleteState;
            }
        }

        /// <summary>
        /// Offset data items in Sequences and Expressions to compensate for the additional non-user items
        /// required by the GE-5 firmware
        /// </summary>
        private void OffsetDIs()
        {
            // A single offset entry is prepared for Output items 16 through 23 with offset -12 and
            // no deletion of overlapping items, after Clear has run, and is passed to
            // OffsetAllDataItemReferences.
            DataItemOffsetObject offs = new DataItemOffsetObject();
            offs.Clear();
            offs.OffsetItems[DITypes.Output].Type = DITypes.Output;
            offs.OffsetItems[DITypes.Output].FirstItemIndex = 16;
            offs.OffsetItems[DITypes.Output].LastItemIndex = 23;
            offs.OffsetItems[DITypes.Output].Offset = -12;
            offs.OffsetItems[DITypes.Output].DeleteOverlap = false;
            OffsetAllDataItemReferences(offs);
        }

        /// <summary>
        /// Check if Auto Chip - the Logical IDs do not match the configured value
        /// </summary>
        private bool LIDCleanUpNeeded()
        {
            String id;
            DataItem di;
            // Timer items are checked before Register items; the first item whose Logical_ID
            // differs from the one MakeLogicalID builds from its LogicalIndex returns true, and
            // empty views or all-matching IDs return false. CleanUpLIDs applies the same test to
            // rewrite the IDs.
            DataView view = DataItemView(DITypes.Timer);
            foreach (DataRowView rowView in view)
            {
                di = new DataItem(rowView);
                id = DataItem.MakeLogicalID(DITypes.Timer, di.LogicalIndex);
                if (di.Logical_ID != id)
                    return (true);
            }
            view = DataItemView(DITypes.Register);
            foreach (DataRowView rowView in view)
            {
                di = new DataItem(rowView);
                id = DataItem.MakeLogicalID(DITypes.Register, di.LogicalIndex);
                if (di.Logical_ID != id)
                    return (true);
             }
            return (false);
        }

        /// <summary>
        /// Fix up technical Logical IDs with unexpected values but same intent - Autochip move.
        /// </summary>
        private void CleanUpLIDs()
        {
            String id;
            DataItem di;
            DataView view = DataItemView(DITypes.Timer);
            foreach (DataRowView rowView in view)
            {
                // di is built before the write below, so the trace shows the old Logical_ID.
                di = new DataItem(rowView);
                id = DataItem.MakeLogicalID(DITypes.Timer, di.LogicalIndex);
                if (di.Logical_ID != id)
                {
                    // With DEBUG defined, these Debug.Write calls and the closing Debug.WriteLine
                    // give one trace line per corrected item.
                    Debug.Write(string.Format("Changing LID {0} to {1}", di.Logical_ID, id));
                    rowView["Logical_ID"] = id;
                    // The Logical_ID is always corrected, but the tag name is replaced only when
                    // it still starts with the default Timer/Counter-0 prefix, so other names are
                    // kept.
                    if(di.TagName.StartsWith("Timer/Counter-0"))
                    {
                        Debug.Write(string.Format(" and TagName {0} to {1}", di.TagName, DataItem.MakeDefaultTagName(DITypes.Timer, di.LogicalIndex)));
                        di.TagName = DataItem.MakeDefaultTagName(DITypes.Timer, di.LogicalIndex);
                    }
                    Debug.WriteLine("");
               }
            }
            view = DataItemView(DITypes.Register);
            foreach (DataRowView rowView in view)
            {
                di = new DataItem(rowView);
                id = DataItem.MakeLogicalID(DITypes.Register, di.LogicalIndex);
                if (di.Logical_ID != id)
                {
                    Debug.Write(string.Format("Changing {0} to {1}", di.Logical_ID, id));
                    rowView["Logical_ID"] = id;
                    // Registers follow the same rule, keyed on the Register-0 prefix.
                    if(di.TagName.StartsWith("Register-0"))
                    {
                        Debug.Write(string.Format(" and {0} to {1}", di.TagName, DataItem.MakeDefaultTagName(DITypes.Register, di.LogicalIndex)));
                        di.TagName = DataItem.MakeDefaultTagName(DITypes.Register, di.LogicalIndex);
                     }
                    Debug.WriteLine("");
               }
            }
        }

        #region EQEMU Interface Methods - For Importing and Merging Projects
        /// <summary>
        /// Nesesary prep for import operations - sets up a resolution tracking table
        /// </summary>
        public void SetForImport()
        {
            // set up the variables table
            if(ImportDItoResolve == null)
            {
                // The tracking arrays are created once with 1024 slots and reused by later calls;
                // each call restarts both counts at 0, but entries from an earlier import are not
                // cleared.
                MaxImportDI = 1024; // not likely to have more than this
#region insure 1024 slots
                ImportDItoResolve = new string[MaxImportDI];

                _ImportDIAction = new int[MaxImportDI];
                _ImportDIActNum = new int[MaxImportDI];

                ImportDISeqLo = new DataItem[MaxImportDI];
                ImportDISeqHi = new DataItem[MaxImportDI];

                _ImportDISeqAction = new int[MaxImportDI];
                _ImportDISeqActNum = new int[MaxImportDI];
#endregion
            }
            // must reset the array count to 0
            ImportDICount = 0;
            ImportDISeqCount = 0;
        }
        /// <summary>
        /// Copies an existing flowchart description/references to a new or existing flowchart in current project
        /// </summary>
        /// <param name="sourceFlowchart"></param>
        public void UtilityAddFlowchart(Project sourceProject, FlowChart sourceFlowchart, 
            bool repChart, bool importTagNames, ErrorList importMessages)
        {
            // Without tag-name import, blocks are only used to import their data items and nothing
            // is added to this project's charts; with it, the chart is copied in, either replacing
            // the chart of the same name or as a new chart.
            if(!importTagNames)
            {
                // insert the chart into a temp chart
                FlowChart pseudoChart = AddFlowChart("tempFCforImport", sourceFlowchart.Type, false);
                // fix up the blocks - kind of experimental but should work (built in Chart reload scenario)
                foreach (BlockBase block in sourceFlowchart.Blocks)
                {
                    // Each block is attached to the temporary chart while its data items are
                    // imported and then handed back to its source chart, which keeps its blocks
                    // afterwards.
                    block.FlowChart = pseudoChart;
                    pseudoChart.AddBlock(block, false);
                    block.ImportDataItems(sourceProject, importTagNames, importMessages);
                    block.FlowChart = sourceFlowchart;
                }
                // loose the pseudo chart
                RemoveFlowChart(pseudoChart);
            }
            else
            {
                FlowChart tempChart;
                if(repChart)
                {
                    // Replacing reuses the chart found by name: its cross references, blocks,
                    // connectors and notes are cleared and the FlowChart table changes are
                    // accepted before the new blocks arrive.
                    tempChart = FlowchartRefForName(sourceFlowchart.Name);
                    // remove its cross references
                    _XRef.RemoveChartXRefItems(tempChart);
                    tempChart.DeleteAllBlocks();
                    tempChart.Connectors.Clear();
                    tempChart.Notes.Clear();
                    _ProjectDS.FlowChart.AcceptChanges();
                }
                else
                {
                    tempChart = AddFlowChart(sourceFlowchart.Name, sourceFlowchart.Type, false);
                }
                // fix up the imported blocks - kind of experimental but should work (built in Chart reload scenario)
                foreach (BlockBase block in sourceFlowchart.Blocks)
                {
                    block.FlowChart = tempChart;
                    // Blocks are moved, not copied: each now belongs to tempChart and its DAL_ID
                    // is reset to -1L.
                    block.DAL_ID = -1L;
                    tempChart.AddBlock(block, false);
                    #region update the fixups to Objects on another chart
                    // Expression blocks that name an object on another chart are rebound to the
                    // chart of the same name in this project, and their expression string is
                    // regenerated from the rebound object.
                    if(block.Type == BlockTypes.ExAction ||
                        block.Type == BlockTypes.ExStart ||
                        block.Type == BlockTypes.ExRestart ||
                        block.Type == BlockTypes.ExTest ||
                        block.Type == BlockTypes.ExStop ||
                        block.Type == BlockTypes.ExAbort)
                    {
                        if(block.ExpressionObj is ExObjectExpression)
                        {
                            ExObjectExpression xobj = (ExObjectExpression)(block.ExpressionObj);
                            if(xobj.ObjectChart != null)
                            {
                                string chartName = xobj.ObjectChart.Name;
                                FlowChart chart = FlowchartRefForName(chartName);
                                xobj.Reset(chart, true);
                                block.ExpressionStr = xobj.ExpressionToString();
                            }
                        }
                    }
                    #endregion
                    // The expression is parsed from the possibly regenerated string before
                    // ImportDataItems runs, and UpdateBlockText runs last.
                    block.ExpressionObj.StringToExpression(block.ExpressionStr);
                    block.ImportDataItems(sourceProject, importTagNames, importMessages);
                    block.UpdateBlockText();
                }
                // Connector lists and notes are added under their source keys; the List instances
                // are shared with the source chart, not copied.
                foreach (KeyValuePair<int, List<ConnectorPoint>> cpt in sourceFlowchart.Connectors)
                {
                    tempChart.Connectors.Add(cpt.Key, cpt.Value);
                }
                foreach (KeyValuePair<int, Note> note in sourceFlowchart.Notes)
                {
                    tempChart.Notes.Add(note.Key, note.Value);
                }
                // The chart is saved and then reloaded from the stored data.
                tempChart.Save(true);
                tempChart.Reload();
            }
        }
        #endregion EQEMU Interface Methods - For Importing and Merging Projects

        /// <summary>
        /// Raises the LoadProgressEvent.
        /// </summary>
        /// <param name="msg">The message text.</param>
        public void WriteProgressEvent(String msg)
        {
            // raise the LoadProgressEvent
            ProcessLoadProgressEvent(msg);
        }

        /// <summary>
        /// Raises the LoadProgressEvent with a blank message.
        /// </summary>
        public void ClearProgressEvent()
        {
            // raise the LoadProgressEvent - write a single space char to clear the status strip
            ProcessLoadProgressEvent(" ");
        }
        #endregion METHODS
    }
}
