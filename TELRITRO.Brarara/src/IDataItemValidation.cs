using System;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// What a data item entry control (DIEntryControl, ConstantEntryPanel, ControlItemManager,
    /// PropertiesUI) asks of the dialog that hosts it.
    /// </summary>
    internal interface IDataItemValidation
    {
        /// <summary>
        /// True when the entry control may be left although its value is not valid (e.g. the
        /// focus goes to Cancel).
        /// </summary>
        bool IsUnValidatedLeaveOK(Control sender);

        /// <summary>
        /// The entry control asks the dialog to act as if OK were clicked.
        /// </summary>
        void OK_Click_Callback(object sender, EventArgs e);

        /// <summary>
        /// The entry control was left with a valid value.
        /// </summary>
        void ValidatedLeave_Callback(object sender);
    }
}
