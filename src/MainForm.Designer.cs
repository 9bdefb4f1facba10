namespace ImageProcessing_CL
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.tabControl_CL = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.ipBatchControl1 = new ImageProcessingLibrary.IPBatchControl();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbLanguage = new System.Windows.Forms.ComboBox();
			this.btnOpenErrFolder = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.btnSetErrorsFolder = new System.Windows.Forms.Button();
			this.txtErrorsFolder = new System.Windows.Forms.TextBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.dgvSamples = new System.Windows.Forms.DataGridView();
			this.dgvParameters = new System.Windows.Forms.DataGridView();
			this.Parameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label3 = new System.Windows.Forms.Label();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.label2 = new System.Windows.Forms.Label();
			this.linkLabel_Mail = new System.Windows.Forms.LinkLabel();
			this.linkLabel_www = new System.Windows.Forms.LinkLabel();
			this.label_Version = new System.Windows.Forms.Label();
			this.labelAppName = new System.Windows.Forms.Label();
			this.button_Activate = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.Sample = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tabControl_CL.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvSamples)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).BeginInit();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl_CL
			// 
			resources.ApplyResources(this.tabControl_CL, "tabControl_CL");
			this.tabControl_CL.Controls.Add(this.tabPage1);
			this.tabControl_CL.Controls.Add(this.tabPage2);
			this.tabControl_CL.Controls.Add(this.tabPage3);
			this.tabControl_CL.Name = "tabControl_CL";
			this.tabControl_CL.SelectedIndex = 0;
			this.tabControl_CL.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
			this.toolTip1.SetToolTip(this.tabControl_CL, resources.GetString("tabControl_CL.ToolTip"));
			// 
			// tabPage1
			// 
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.ipBatchControl1);
			this.tabPage1.Controls.Add(this.label6);
			this.tabPage1.Controls.Add(this.cmbLanguage);
			this.tabPage1.Controls.Add(this.btnOpenErrFolder);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.btnSetErrorsFolder);
			this.tabPage1.Controls.Add(this.txtErrorsFolder);
			this.tabPage1.Name = "tabPage1";
			this.toolTip1.SetToolTip(this.tabPage1, resources.GetString("tabPage1.ToolTip"));
			// 
			// ipBatchControl1
			// 
			resources.ApplyResources(this.ipBatchControl1, "ipBatchControl1");
			this.ipBatchControl1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ipBatchControl1.Name = "ipBatchControl1";
			this.ipBatchControl1.SaveProfileSuspended = false;
			this.toolTip1.SetToolTip(this.ipBatchControl1, resources.GetString("ipBatchControl1.ToolTip"));
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
			// 
			// cmbLanguage
			// 
			resources.ApplyResources(this.cmbLanguage, "cmbLanguage");
			this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLanguage.FormattingEnabled = true;
			this.cmbLanguage.Items.AddRange(new object[] {
            resources.GetString("cmbLanguage.Items"),
            resources.GetString("cmbLanguage.Items1"),
            resources.GetString("cmbLanguage.Items2")});
			this.cmbLanguage.Name = "cmbLanguage";
			this.toolTip1.SetToolTip(this.cmbLanguage, resources.GetString("cmbLanguage.ToolTip"));
			// 
			// btnOpenErrFolder
			// 
			resources.ApplyResources(this.btnOpenErrFolder, "btnOpenErrFolder");
			this.btnOpenErrFolder.Name = "btnOpenErrFolder";
			this.toolTip1.SetToolTip(this.btnOpenErrFolder, resources.GetString("btnOpenErrFolder.ToolTip"));
			this.btnOpenErrFolder.UseVisualStyleBackColor = true;
			this.btnOpenErrFolder.Click += new System.EventHandler(this.btnOpenErrFolder_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
			// 
			// btnSetErrorsFolder
			// 
			resources.ApplyResources(this.btnSetErrorsFolder, "btnSetErrorsFolder");
			this.btnSetErrorsFolder.Name = "btnSetErrorsFolder";
			this.toolTip1.SetToolTip(this.btnSetErrorsFolder, resources.GetString("btnSetErrorsFolder.ToolTip"));
			this.btnSetErrorsFolder.UseVisualStyleBackColor = true;
			this.btnSetErrorsFolder.Click += new System.EventHandler(this.btnSetErrorsFolder_Click);
			// 
			// txtErrorsFolder
			// 
			resources.ApplyResources(this.txtErrorsFolder, "txtErrorsFolder");
			this.txtErrorsFolder.Name = "txtErrorsFolder";
			this.toolTip1.SetToolTip(this.txtErrorsFolder, resources.GetString("txtErrorsFolder.ToolTip"));
			// 
			// tabPage2
			// 
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Controls.Add(this.dgvSamples);
			this.tabPage2.Controls.Add(this.dgvParameters);
			this.tabPage2.Controls.Add(this.label3);
			this.tabPage2.Name = "tabPage2";
			this.toolTip1.SetToolTip(this.tabPage2, resources.GetString("tabPage2.ToolTip"));
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// dgvSamples
			// 
			resources.ApplyResources(this.dgvSamples, "dgvSamples");
			this.dgvSamples.AllowUserToAddRows = false;
			this.dgvSamples.AllowUserToDeleteRows = false;
			this.dgvSamples.AllowUserToResizeRows = false;
			this.dgvSamples.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvSamples.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dgvSamples.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvSamples.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvSamples.ColumnHeadersVisible = false;
			this.dgvSamples.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Sample});
			this.dgvSamples.MultiSelect = false;
			this.dgvSamples.Name = "dgvSamples";
			this.dgvSamples.RowHeadersVisible = false;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
			this.dgvSamples.RowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvSamples.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvSamples.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.toolTip1.SetToolTip(this.dgvSamples, resources.GetString("dgvSamples.ToolTip"));
			this.dgvSamples.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvSamples_EditingControlShowing);
			// 
			// dgvParameters
			// 
			resources.ApplyResources(this.dgvParameters, "dgvParameters");
			this.dgvParameters.AllowUserToAddRows = false;
			this.dgvParameters.AllowUserToDeleteRows = false;
			this.dgvParameters.AllowUserToResizeRows = false;
			this.dgvParameters.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dgvParameters.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dgvParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Parameter,
            this.Description});
			this.dgvParameters.MultiSelect = false;
			this.dgvParameters.Name = "dgvParameters";
			this.dgvParameters.RowHeadersVisible = false;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
			this.dgvParameters.RowsDefaultCellStyle = dataGridViewCellStyle2;
			this.dgvParameters.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.toolTip1.SetToolTip(this.dgvParameters, resources.GetString("dgvParameters.ToolTip"));
			this.dgvParameters.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgvParameters_ColumnWidthChanged);
			this.dgvParameters.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvParameters_EditingControlShowing);
			// 
			// Parameter
			// 
			resources.ApplyResources(this.Parameter, "Parameter");
			this.Parameter.Name = "Parameter";
			// 
			// Description
			// 
			this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.Description, "Description");
			this.Description.Name = "Description";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.ForeColor = System.Drawing.Color.Navy;
			this.label3.Name = "label3";
			this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
			// 
			// tabPage3
			// 
			resources.ApplyResources(this.tabPage3, "tabPage3");
			this.tabPage3.Controls.Add(this.label2);
			this.tabPage3.Controls.Add(this.linkLabel_Mail);
			this.tabPage3.Controls.Add(this.linkLabel_www);
			this.tabPage3.Controls.Add(this.label_Version);
			this.tabPage3.Controls.Add(this.labelAppName);
			this.tabPage3.Controls.Add(this.button_Activate);
			this.tabPage3.Name = "tabPage3";
			this.toolTip1.SetToolTip(this.tabPage3, resources.GetString("tabPage3.ToolTip"));
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label2.Name = "label2";
			this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
			// 
			// linkLabel_Mail
			// 
			resources.ApplyResources(this.linkLabel_Mail, "linkLabel_Mail");
			this.linkLabel_Mail.LinkColor = System.Drawing.Color.DodgerBlue;
			this.linkLabel_Mail.Name = "linkLabel_Mail";
			this.linkLabel_Mail.TabStop = true;
			this.toolTip1.SetToolTip(this.linkLabel_Mail, resources.GetString("linkLabel_Mail.ToolTip"));
			this.linkLabel_Mail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_Mail_LinkClicked);
			// 
			// linkLabel_www
			// 
			resources.ApplyResources(this.linkLabel_www, "linkLabel_www");
			this.linkLabel_www.LinkColor = System.Drawing.Color.DodgerBlue;
			this.linkLabel_www.Name = "linkLabel_www";
			this.linkLabel_www.TabStop = true;
			this.toolTip1.SetToolTip(this.linkLabel_www, resources.GetString("linkLabel_www.ToolTip"));
			this.linkLabel_www.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_www_LinkClicked);
			// 
			// label_Version
			// 
			resources.ApplyResources(this.label_Version, "label_Version");
			this.label_Version.ForeColor = System.Drawing.Color.Gray;
			this.label_Version.Name = "label_Version";
			this.toolTip1.SetToolTip(this.label_Version, resources.GetString("label_Version.ToolTip"));
			// 
			// labelAppName
			// 
			resources.ApplyResources(this.labelAppName, "labelAppName");
			this.labelAppName.ForeColor = System.Drawing.Color.Gray;
			this.labelAppName.Name = "labelAppName";
			this.toolTip1.SetToolTip(this.labelAppName, resources.GetString("labelAppName.ToolTip"));
			// 
			// button_Activate
			// 
			resources.ApplyResources(this.button_Activate, "button_Activate");
			this.button_Activate.Name = "button_Activate";
			this.toolTip1.SetToolTip(this.button_Activate, resources.GetString("button_Activate.ToolTip"));
			this.button_Activate.UseVisualStyleBackColor = true;
			this.button_Activate.Click += new System.EventHandler(this.button_Activate_Click);
			// 
			// Sample
			// 
			resources.ApplyResources(this.Sample, "Sample");
			this.Sample.Name = "Sample";
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl_CL);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.tabControl_CL.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvSamples)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).EndInit();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TabControl tabControl_CL;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button button_Activate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel linkLabel_Mail;
		private System.Windows.Forms.LinkLabel linkLabel_www;
		private System.Windows.Forms.Label label_Version;
		private System.Windows.Forms.Label labelAppName;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DataGridView dgvParameters;
		private System.Windows.Forms.DataGridView dgvSamples;
		private System.Windows.Forms.DataGridViewTextBoxColumn Sample;
		private System.Windows.Forms.Button btnOpenErrFolder;
		private System.Windows.Forms.Button btnSetErrorsFolder;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtErrorsFolder;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cmbLanguage;
		private System.Windows.Forms.DataGridViewTextBoxColumn Parameter;
		private System.Windows.Forms.DataGridViewTextBoxColumn Description;
		private ImageProcessingLibrary.IPBatchControl ipBatchControl1;
	}
}
