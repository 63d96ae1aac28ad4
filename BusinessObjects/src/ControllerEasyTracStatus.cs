#region Using directives

using BusinessObjects;
using AppUtilities;

#endregion

namespace BusinessObjects
{
	/// <summary>
	/// Holds the status of a controller when an easy trac is in progress.
	/// This class only holds the last known results, so a highlight can be
	/// applied.
	/// </summary>
	public class ControllerEasyTracStatus
	{
		/// <summary>
		/// Initial value -1.
		/// The execution order of the flowchart. The execution order is based on the order
		/// they are in the project not the podium.
		/// </summary>
		public int FlowchartExecutionOrder;

        public FlowchartModes Mode;

		/// <summary>
		/// Zero based row of the active element.
		/// </summary>
		public int Row;

		/// <summary>
		/// Zero based column of the active element.
		/// </summary>
		public int Col;

        /// <summary>
        /// The number of blocks on the Chart currently emmiting HeartBeats
        /// </summary>
        public int BlockCount;

		/// <summary>
		/// Status of the blocks in the chart represented as a byte array
		/// that is 2 x the maximum number of blocks per chart.
		/// Contextually 2 elements of the array represent how many HeartBeats
		/// were emitted in the last periodAndOffset 'bucket'
		/// [0] is number of HeartBeats that are completed after the
		/// onehalf (cyclelight periodAndOffset.
		/// [1] is the number of HeartBeats that are completed before
		/// onehalf (cyclelight periodAndOffset.
		/// </summary>
		public byte[] BlockStatus;

        /// <summary>
        /// Only Constructor.
        /// </summary>
        public ControllerEasyTracStatus()
        {
            // -1 marks a slot with no flowchart assigned.
            FlowchartExecutionOrder = -1;
            // Two bytes per block at the product maximum. For example, a maximum of 50 blocks
            // gives 100 bytes.
            BlockStatus = new byte[App.Product.MaxBlocksPerChart * 2];
        }
	}
}
