/*
 * Names the columns of a debug table, numbered from zero.
 */
using System;

namespace BusinessObjects
{
    public enum DebugTableColumns
    {
        LogicalID = 0,
        TagName,
        Type,
        DIType,
        SubType,
        DISubType,
        Value,
        /// <summary>
        /// Preset is 7: members count up by one from LogicalID.
        /// </summary>
        Preset
    }
}
