/*
 * Shows a Project in a PropertyGrid inside a sizable tool-window dialog that stays out of the
 * taskbar. The caller constructs the form, which builds both controls from resources, then calls
 * Setup to bind the project before showing it. The single button closes the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using AppUtilities;
using BusinessObjects;

namespace TELRITRO.Brarara
{
	internal sealed class DlgProjectProperties : Form
	{
		private PropertyGrid ProjectProperties;
        private Button button1;
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructor

		public DlgProjectProperties()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion
		#region External Actions

		/// <summary>
		/// Must run after the constructor, since the grid only exists once InitializeComponent has
		/// created it.
		/// </summary>
		public void Setup(Project project)
		{
			// Edits made in the grid are applied directly to this project instance, so nothing has
			// to be copied back when the dialog closes.
			ProjectProperties.SelectedObject = project;
		}

		#endregion
		#region Event Handlers

		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The components container is only created when designer-managed components exist,
                // so it can still be null here.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgProjectProperties));
            this.ProjectProperties = new System.Windows.Forms.PropertyGrid();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ProjectProperties
            // 
            this.ProjectProperties.AccessibleDescription = null;
            this.ProjectProperties.AccessibleName = null;
            resources.ApplyResources(this.ProjectProperties, "ProjectProperties");
            this.ProjectProperties.BackgroundImage = null;
            this.ProjectProperties.Font = null;
            this.ProjectProperties.Name = "ProjectProperties";
            // 
            // button1
            // 
            this.button1.AccessibleDescription = null;
            this.button1.AccessibleName = null;
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackgroundImage = null;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // DlgProjectProperties
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.ProjectProperties);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = null;
            this.Name = "DlgProjectProperties";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
