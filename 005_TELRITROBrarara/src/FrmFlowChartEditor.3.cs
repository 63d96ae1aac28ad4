using AppUtilities;
using AppUtilities.FlashBack;
using AppUtilities.FlashBack.Node;
using AppUtilities.FlashBack.Save;
using BusinessObjects;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    internal sealed partial class FrmFlowChartEditor : FrmLogicEditorBase
    {
        #region Controls

        /// <summary>
        /// Grid control that hosts the chart; the code scrolls it with SetTopCell.
        /// </summary>
        internal ChartContainerControl FlowChartContainer;

        #endregion

    }
}
