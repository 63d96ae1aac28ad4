/*
 * Shows three buttons, one per object kind. Clicking one stores that kind in ChartType, sets
 * DialogResult to OK and closes the form. Closing any other way keeps the Cancel and None values
 * set in the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// Offers three object kinds. Read ChartType after the dialog closes; it is meaningful only
	/// when DialogResult is OK.
	/// </summary>
	public class DlgSelectObjectType : System.Windows.Forms.Form
	{
		#region		"	Local Variables				"

		/// <summary>
		/// Public field written only by the constructor and the three click handlers; read it after
		/// ShowDialog returns.
		/// </summary>
		public AppUtilities.ChartTypes ChartType;

		#region Windows Form Designer generated code
		private System.Windows.Forms.Button btnActionObject;

		private System.Windows.Forms.Button btnTestObject;
		private System.Windows.Forms.Button btnTaskObject;
		#endregion


		#endregion

		#region		"	Constructors				"

		public DlgSelectObjectType()
		{
			InitializeComponent();
			// Closing without pressing a button leaves Cancel and Undefined, so callers can tell
			// that nothing was chosen.
			DialogResult = DialogResult.Cancel;
			ChartType = AppUtilities.ChartTypes.None;
		}

		#endregion

		#region		"	Event Code					"

		/// <summary>
		/// Each button sets the result and its chart type together, so OK always comes with a
		/// defined ChartType.
		/// </summary>
		private void btnActionObject_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			ChartType = AppUtilities.ChartTypes.ActionObject;
			// Closing after both assignments lets ShowDialog return OK with ChartType already set.
			this.Close();
		}

		private void btnTestObject_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			ChartType = AppUtilities.ChartTypes.TestObj;
			this.Close();
		}

		private void btnTaskObject_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			ChartType = AppUtilities.ChartTypes.TaskChart;
			this.Close();
		}

		#endregion

		#region		"	Dispose and InitializeComponent	"

		//'Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;

		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so this branch is skipped and
			// base.Dispose releases the buttons.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The buttons are 40 pixels tall at y 0, 41 and 82, filling the 122-pixel client height,
		/// and their tab order follows that top-to-bottom order.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnActionObject = new System.Windows.Forms.Button();
			this.btnTestObject = new System.Windows.Forms.Button();
			this.btnTaskObject = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnActionObject
			// 
			this.btnActionObject.Location = new System.Drawing.Point(0, 0);
			this.btnActionObject.Name = "btnActionObject";
			this.btnActionObject.Size = new System.Drawing.Size(215, 40);
			this.btnActionObject.TabIndex = 0;
			this.btnActionObject.Text = "Create Action Object";
			this.btnActionObject.UseVisualStyleBackColor = true;
			this.btnActionObject.Click += new System.EventHandler(this.btnActionObject_Click);
			// 
			// btnTestObject
			// 
			this.btnTestObject.Location = new System.Drawing.Point(0, 41);
			this.btnTestObject.Name = "btnTestObject";
			this.btnTestObject.Size = new System.Drawing.Size(215, 40);
			this.btnTestObject.TabIndex = 1;
			this.btnTestObject.Text = "Create Test Object";
			this.btnTestObject.UseVisualStyleBackColor = true;
			this.btnTestObject.Click += new System.EventHandler(this.btnTestObject_Click);
			// 
			// btnTaskObject
			// 
			this.btnTaskObject.Location = new System.Drawing.Point(0, 82);
			this.btnTaskObject.Name = "btnTaskObject";
			this.btnTaskObject.Size = new System.Drawing.Size(215, 40);
			this.btnTaskObject.TabIndex = 2;
			this.btnTaskObject.Text = "Create Task Object";
			this.btnTaskObject.UseVisualStyleBackColor = true;
			this.btnTaskObject.Click += new System.EventHandler(this.btnTaskObject_Click);
			// 
			// DlgSelectChartType
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(214, 122);
			this.Controls.Add(this.btnTaskObject);
			this.Controls.Add(this.btnTestObject);
			this.Controls.Add(this.btnActionObject);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "DlgSelectChartType";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Object Type";
			this.ResumeLayout(false);

		}


		#endregion

	}
}
