/*
 * Shared base for the simulator's panels. By default it reports no data entry and does nothing on
 * refresh, and both the base-unit and I/O module panels override these members.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TELRITRO.Brarara
{
    internal class SimulatorUI_ModuleBaseClass : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public SimulatorUI_ModuleBaseClass()
        {
            this.InitializeComponent();
        }

        public virtual bool DataEntryActive
        {
            get
            {
                return false;
            }
        }

        public virtual void UpdateUI()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
