/*
 * Shows a Recorder's undo and redo history as two trees, one top-level node per operation labelled
 * "index, text" with a child node for each step. Setup must be called before the form loads,
 * because Load reads the recorder and FormClosed calls back into the editor. After LoadTrees fills
 * the trees, Stop, UnDo and ReDo keep them in step with the recorder by adding or moving the node
 * at index 0, then ReExpand refreshes the expansion, buttons and labels. The buttons forward to
 * the editor's Recorder_EditUnDo and Recorder_EditReDo instead of changing the trees themselves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace TELRITRO.Brarara
{
	internal class FrmRecorder : Form
	{
		private FrmMain _Host = null;
		private FrmLogicEditorBase _LogicEditor = null;
		private Recorder _Recorder = null;
		private bool _AutoExpand = true;

		private System.Windows.Forms.Button btnUnDo;
		private System.Windows.Forms.Button btnReDo;
		private System.Windows.Forms.Button btnExpand;
		private System.Windows.Forms.CheckBox chkAutoExpand;
		private System.Windows.Forms.Label lblUnDo;
		private System.Windows.Forms.Label lblReDo;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TreeView treeUnDo;
		private System.Windows.Forms.TreeView treeReDo;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent has already wired CheckedChanged, so setting Checked may run the
		/// handler, which only copies the same value back into _AutoExpand.
		/// </summary>
		public FrmRecorder()
		{
			InitializeComponent();
			_AutoExpand = true;
			chkAutoExpand.Checked = _AutoExpand;
			btnExpand.Text = _AutoExpand ? "Collapse" : "Expand";
		}

		#region Setup
		public void Setup(FrmMain host, FrmLogicEditorBase editor, Recorder recorder)
		{
			_Host = host;
			_LogicEditor = editor;
			_Recorder = recorder;
		}
		#endregion

		#region FrmRecorder_Load
		private void FrmRecorder_Load(object sender, EventArgs e)
		{
			LoadTrees();
		}
		#endregion

		#region FrmRecorder_FormClosed
		private void FrmRecorder_FormClosed(object sender, FormClosedEventArgs e)
		{
			_LogicEditor.RecorderFormClosed();
		}
		#endregion

		#region LoadTrees
		/// <summary>
		/// Each operation is numbered with the node count before it is added, so the first
		/// operation is "0, ...". The new node is selected so that its steps, numbered from 0, can
		/// be added under SelectedNode.
		/// </summary>
		private void LoadTrees()
		{
			foreach(RecorderOperation operation in _Recorder.UnDoStack)
			{
				TreeNode operationNode = new TreeNode(string.Format("{0}, {1}", treeUnDo.Nodes.Count, operation.ToString()));
				treeUnDo.Nodes.Add(operationNode);
				treeUnDo.SelectedNode = operationNode;
				for (int i = 0; i < operation.Steps.Count; i++)
				{
					RecorderStep step = operation.Steps[i];
					TreeNode stepNode = new TreeNode(string.Format("{0}, {1}", i, step.ToString()));
					treeUnDo.SelectedNode.Nodes.Add(stepNode);
				}
			}
			foreach(RecorderOperation operation in _Recorder.ReDoStack)
			{
				TreeNode operationNode = new TreeNode(string.Format("{0}, {1}", treeReDo.Nodes.Count, operation.ToString()));
				treeReDo.Nodes.Add(operationNode);
				treeReDo.SelectedNode = operationNode;
				for (int i = 0; i < operation.Steps.Count; i++)
				{
					RecorderStep step = operation.Steps[i];
					TreeNode stepNode = new TreeNode(string.Format("{0}, {1}", i, step.ToString()));
					treeReDo.SelectedNode.Nodes.Add(stepNode);
				}
			}
			ReExpand();
		}
		#endregion

		#region ReExpand
		/// <summary>
		/// With auto-expand on, each tree is collapsed and then only its node at index 0, the
		/// newest entry, is expanded. Button states follow the tree node counts, while the label
		/// texts follow the recorder's stack counts and the Description of each stack's top
		/// operation.
		/// </summary>
		private void ReExpand()
		{
			if (_AutoExpand && (treeUnDo.Nodes.Count > 0))
			{
				treeUnDo.CollapseAll();
				treeUnDo.Nodes[0].Expand();
			}
			if (_AutoExpand && (treeReDo.Nodes.Count > 0))
			{
				treeReDo.CollapseAll();
				treeReDo.Nodes[0].Expand();
			}
			btnUnDo.Enabled = treeUnDo.Nodes.Count > 0;
			btnReDo.Enabled = treeReDo.Nodes.Count > 0;

			if (_Recorder.UnDoStack.Count == 0)
				lblUnDo.Text = FlowChart_Resources.UnDo_Menu_NothingToUndo;
			else
				lblUnDo.Text = string.Format(FlowChart_Resources.UnDo_Menu, _Recorder.UnDoStack.Peek().Description) + FlowChart_Resources.UnDo_Suffix;

			if (_Recorder.ReDoStack.Count == 0)
				lblReDo.Text = FlowChart_Resources.ReDo_Menu_NothingToRedo;
			else
				lblReDo.Text = string.Format(FlowChart_Resources.ReDo_Menu, _Recorder.ReDoStack.Peek().Description) + FlowChart_Resources.ReDo_Suffix;

		}
		#endregion

		#region Stop
		/// <summary>
		/// Must be called after the recorder has pushed the finished operation, because it reads
		/// the top of UnDoStack. The node goes in at index 0 but is numbered with the count before
		/// the insert: with three nodes already shown, it is labelled "3, ...". Clearing the redo
		/// tree follows from a new operation being recorded.
		/// </summary>
		public void Stop()
		{
			RecorderOperation operation = _Recorder.UnDoStack.Peek();
			TreeNode operationNode = new TreeNode(string.Format("{0}, {1}", treeUnDo.Nodes.Count, operation.ToString()));
			treeUnDo.Nodes.Insert(0, operationNode);
			treeUnDo.SelectedNode = operationNode;
			for (int i = 0; i < operation.Steps.Count; i++)
			{
				RecorderStep step = operation.Steps[i];
				TreeNode stepNode = new TreeNode(string.Format("{0}, {1}", i, step.ToString()));
				treeUnDo.SelectedNode.Nodes.Add(stepNode);
			}
			treeReDo.Nodes.Clear();
			ReExpand();
		}
		#endregion

		#region Rewind
		public void Rewind()
		{
		}
		#endregion

		#region UnDo
		/// <summary>
		/// Moves the newest undo node, with its step children, to the top of the redo tree. The
		/// node keeps its text from the first comma onward and is renumbered with the redo count,
		/// so "3, Insert" becomes "1, Insert" when one redo node already exists. The undo tree must
		/// not be empty; the assert only checks this in debug builds.
		/// </summary>
		public void UnDo()
		{
			Debug.Assert(treeUnDo.Nodes.Count > 0, "treeUnDo.Nodes.Count > 0");
			TreeNode node = treeUnDo.Nodes[0];
			treeUnDo.Nodes.RemoveAt(0);
			node.Text = string.Format("{0}{1}", treeReDo.Nodes.Count, node.Text.Substring(node.Text.IndexOf(',')));
			treeReDo.Nodes.Insert(0, node);
			ReExpand();
		}
		#endregion

		#region ReDo
		/// <summary>
		/// Mirror of UnDo: moves the top redo node back to index 0 of the undo tree and renumbers
		/// it with the undo count.
		/// </summary>
		public void ReDo()
		{
			Debug.Assert(treeReDo.Nodes.Count > 0, "treeReDo.Nodes.Count > 0");
			TreeNode node = treeReDo.Nodes[0];
			treeReDo.Nodes.RemoveAt(0);
			node.Text = string.Format("{0}{1}", treeUnDo.Nodes.Count, node.Text.Substring(node.Text.IndexOf(',')));
			treeUnDo.Nodes.Insert(0, node);
			ReExpand();
		}
		#endregion

		#region EraseAll
		/// <summary>
		/// Clears both trees without calling ReExpand, so the buttons and labels keep their old
		/// state until the next refresh.
		/// </summary>
		public void EraseAll()
		{
			treeUnDo.Nodes.Clear();
			treeReDo.Nodes.Clear();
		}
		#endregion

		/// <summary>
		/// Removes only the newest undo node, at index 0, and does not refresh the buttons or
		/// labels.
		/// </summary>
		public void EraseLastItem()
		{
			treeUnDo.Nodes.RemoveAt(0);
		}

		public void EraseReDo()
		{
			treeReDo.Nodes.Clear();
		}

		#region btnUnDo_Click

		private void btnUnDo_Click(object sender, EventArgs e)
		{
			_LogicEditor.Recorder_EditUnDo();
		}

		#endregion

		#region btnReDo_Click

		private void btnReDo_Click(object sender, EventArgs e)
		{
			_LogicEditor.Recorder_EditReDo();
		}

		#endregion

		#region btnExpand_Click
		/// <summary>
		/// If the top node of either tree is expanded, both trees collapse. Otherwise auto-expand
		/// is forced on for one ReExpand call and then restored from the checkbox, so the button
		/// works even when auto-expand is unchecked.
		/// </summary>
		private void btnExpand_Click(object sender, EventArgs e)
		{
			if ((treeUnDo.Nodes.Count > 0 && treeUnDo.Nodes[0].IsExpanded) ||
				(treeReDo.Nodes.Count > 0 && treeReDo.Nodes[0].IsExpanded))
			{
				treeUnDo.CollapseAll();
				treeReDo.CollapseAll();
				btnExpand.Text = "Expand";
			}
			else
			{
				_AutoExpand = true;
				ReExpand();
				_AutoExpand = chkAutoExpand.Checked;
				btnExpand.Text = "Collapse";
			}
		}
		#endregion

		#region chkAutoExpand_CheckedChanged
		private void chkAutoExpand_CheckedChanged(object sender, EventArgs e)
		{
			_AutoExpand = chkAutoExpand.Checked;
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Layout and text come from the form's resources. The button, checkbox, Load and
		/// FormClosed handlers are attached here, which is why the constructor calls this before
		/// touching chkAutoExpand.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRecorder));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.treeUnDo = new System.Windows.Forms.TreeView();
			this.lblUnDo = new System.Windows.Forms.Label();
			this.treeReDo = new System.Windows.Forms.TreeView();
			this.lblReDo = new System.Windows.Forms.Label();
			this.btnUnDo = new System.Windows.Forms.Button();
			this.btnReDo = new System.Windows.Forms.Button();
			this.btnExpand = new System.Windows.Forms.Button();
			this.chkAutoExpand = new System.Windows.Forms.CheckBox();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.AccessibleDescription = null;
			this.splitContainer1.AccessibleName = null;
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.BackgroundImage = null;
			this.splitContainer1.Font = null;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.AccessibleDescription = null;
			this.splitContainer1.Panel1.AccessibleName = null;
			resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
			this.splitContainer1.Panel1.BackgroundImage = null;
			this.splitContainer1.Panel1.Controls.Add(this.treeUnDo);
			this.splitContainer1.Panel1.Controls.Add(this.lblUnDo);
			this.splitContainer1.Panel1.Font = null;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.AccessibleDescription = null;
			this.splitContainer1.Panel2.AccessibleName = null;
			resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
			this.splitContainer1.Panel2.BackgroundImage = null;
			this.splitContainer1.Panel2.Controls.Add(this.treeReDo);
			this.splitContainer1.Panel2.Controls.Add(this.lblReDo);
			this.splitContainer1.Panel2.Font = null;
			// 
			// treeUnDo
			// 
			this.treeUnDo.AccessibleDescription = null;
			this.treeUnDo.AccessibleName = null;
			resources.ApplyResources(this.treeUnDo, "treeUnDo");
			this.treeUnDo.BackgroundImage = null;
			this.treeUnDo.Name = "treeUnDo";
			// 
			// lblUnDo
			// 
			this.lblUnDo.AccessibleDescription = null;
			this.lblUnDo.AccessibleName = null;
			resources.ApplyResources(this.lblUnDo, "lblUnDo");
			this.lblUnDo.Font = null;
			this.lblUnDo.Name = "lblUnDo";
			// 
			// treeReDo
			// 
			this.treeReDo.AccessibleDescription = null;
			this.treeReDo.AccessibleName = null;
			resources.ApplyResources(this.treeReDo, "treeReDo");
			this.treeReDo.BackgroundImage = null;
			this.treeReDo.Name = "treeReDo";
			// 
			// lblReDo
			// 
			this.lblReDo.AccessibleDescription = null;
			this.lblReDo.AccessibleName = null;
			resources.ApplyResources(this.lblReDo, "lblReDo");
			this.lblReDo.Font = null;
			this.lblReDo.Name = "lblReDo";
			// 
			// btnUnDo
			// 
			this.btnUnDo.AccessibleDescription = null;
			this.btnUnDo.AccessibleName = null;
			resources.ApplyResources(this.btnUnDo, "btnUnDo");
			this.btnUnDo.BackgroundImage = null;
			this.btnUnDo.Font = null;
			this.btnUnDo.Name = "btnUnDo";
			this.btnUnDo.UseVisualStyleBackColor = true;
			this.btnUnDo.Click += new System.EventHandler(this.btnUnDo_Click);
			// 
			// btnReDo
			// 
			this.btnReDo.AccessibleDescription = null;
			this.btnReDo.AccessibleName = null;
			resources.ApplyResources(this.btnReDo, "btnReDo");
			this.btnReDo.BackgroundImage = null;
			this.btnReDo.Font = null;
			this.btnReDo.Name = "btnReDo";
			this.btnReDo.UseVisualStyleBackColor = true;
			this.btnReDo.Click += new System.EventHandler(this.btnReDo_Click);
			// 
			// btnExpand
			// 
			this.btnExpand.AccessibleDescription = null;
			this.btnExpand.AccessibleName = null;
			resources.ApplyResources(this.btnExpand, "btnExpand");
			this.btnExpand.BackgroundImage = null;
			this.btnExpand.Font = null;
			this.btnExpand.Name = "btnExpand";
			this.btnExpand.UseVisualStyleBackColor = true;
			this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
			// 
			// chkAutoExpand
			// 
			this.chkAutoExpand.AccessibleDescription = null;
			this.chkAutoExpand.AccessibleName = null;
			resources.ApplyResources(this.chkAutoExpand, "chkAutoExpand");
			this.chkAutoExpand.BackgroundImage = null;
			this.chkAutoExpand.Font = null;
			this.chkAutoExpand.Name = "chkAutoExpand";
			this.chkAutoExpand.UseVisualStyleBackColor = true;
			this.chkAutoExpand.CheckedChanged += new System.EventHandler(this.chkAutoExpand_CheckedChanged);
			// 
			// FrmRecorder
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.chkAutoExpand);
			this.Controls.Add(this.btnExpand);
			this.Controls.Add(this.btnReDo);
			this.Controls.Add(this.btnUnDo);
			this.Font = null;
			this.Icon = null;
			this.Name = "FrmRecorder";
			this.Load += new System.EventHandler(this.FrmRecorder_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmRecorder_FormClosed);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
