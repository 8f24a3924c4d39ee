namespace pdb2mobiGUI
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
            if (disposing && (components != null))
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
            this.txtInputFolder = new System.Windows.Forms.TextBox();
            this.btnInputFolderSelect = new System.Windows.Forms.Button();
            this.txtOutputFolder = new System.Windows.Forms.TextBox();
            this.btnOutputFolderSelect = new System.Windows.Forms.Button();
            this.lblLog = new System.Windows.Forms.Label();
            this.btnStartBatchConversion = new System.Windows.Forms.Button();
            this.FolderDialogOutput = new System.Windows.Forms.FolderBrowserDialog();
            this.FolderDialogInput = new System.Windows.Forms.FolderBrowserDialog();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.txtLog = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // txtInputFolder
            // 
            this.txtInputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInputFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtInputFolder.Location = new System.Drawing.Point(13, 13);
            this.txtInputFolder.Name = "txtInputFolder";
            this.txtInputFolder.ReadOnly = true;
            this.txtInputFolder.Size = new System.Drawing.Size(852, 20);
            this.txtInputFolder.TabIndex = 1;
            // 
            // btnInputFolderSelect
            // 
            this.btnInputFolderSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInputFolderSelect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInputFolderSelect.Location = new System.Drawing.Point(871, 10);
            this.btnInputFolderSelect.Name = "btnInputFolderSelect";
            this.btnInputFolderSelect.Size = new System.Drawing.Size(75, 23);
            this.btnInputFolderSelect.TabIndex = 1;
            this.btnInputFolderSelect.Text = "Input folder";
            this.btnInputFolderSelect.UseVisualStyleBackColor = true;
            this.btnInputFolderSelect.Click += new System.EventHandler(this.btnInputFolderSelect_Click);
            // 
            // txtOutputFolder
            // 
            this.txtOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutputFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOutputFolder.Location = new System.Drawing.Point(13, 39);
            this.txtOutputFolder.Name = "txtOutputFolder";
            this.txtOutputFolder.ReadOnly = true;
            this.txtOutputFolder.Size = new System.Drawing.Size(852, 20);
            this.txtOutputFolder.TabIndex = 1;
            // 
            // btnOutputFolderSelect
            // 
            this.btnOutputFolderSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutputFolderSelect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOutputFolderSelect.Location = new System.Drawing.Point(871, 36);
            this.btnOutputFolderSelect.Name = "btnOutputFolderSelect";
            this.btnOutputFolderSelect.Size = new System.Drawing.Size(75, 23);
            this.btnOutputFolderSelect.TabIndex = 2;
            this.btnOutputFolderSelect.Text = "Output folder";
            this.btnOutputFolderSelect.UseVisualStyleBackColor = true;
            this.btnOutputFolderSelect.Click += new System.EventHandler(this.btnOutputFolderSelect_Click);
            // 
            // lblLog
            // 
            this.lblLog.AutoSize = true;
            this.lblLog.Location = new System.Drawing.Point(12, 121);
            this.lblLog.Name = "lblLog";
            this.lblLog.Size = new System.Drawing.Size(24, 13);
            this.lblLog.TabIndex = 3;
            this.lblLog.Text = "log:";
            // 
            // btnStartBatchConversion
            // 
            this.btnStartBatchConversion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartBatchConversion.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnStartBatchConversion.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStartBatchConversion.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btnStartBatchConversion.Location = new System.Drawing.Point(13, 66);
            this.btnStartBatchConversion.Name = "btnStartBatchConversion";
            this.btnStartBatchConversion.Size = new System.Drawing.Size(933, 23);
            this.btnStartBatchConversion.TabIndex = 0;
            this.btnStartBatchConversion.Text = "Start batch conversion";
            this.btnStartBatchConversion.UseVisualStyleBackColor = false;
            this.btnStartBatchConversion.Click += new System.EventHandler(this.btnStartBatchConversion_Click);
            // 
            // FolderDialogOutput
            // 
            this.FolderDialogOutput.RootFolder = global::pdb2mobiGUI.Properties.Settings.Default.OutputRootFolder;
            this.FolderDialogOutput.SelectedPath = global::pdb2mobiGUI.Properties.Settings.Default.OutputSelectedPath;
            // 
            // FolderDialogInput
            // 
            this.FolderDialogInput.RootFolder = global::pdb2mobiGUI.Properties.Settings.Default.InputRootFolder;
            this.FolderDialogInput.SelectedPath = global::pdb2mobiGUI.Properties.Settings.Default.InputSelectedPath;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(13, 95);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(933, 23);
            this.progressBar1.TabIndex = 5;
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.BackColor = System.Drawing.SystemColors.Info;
            this.txtLog.ForeColor = System.Drawing.SystemColors.InfoText;
            this.txtLog.Location = new System.Drawing.Point(12, 137);
            this.txtLog.Name = "txtLog";
            this.txtLog.Size = new System.Drawing.Size(934, 222);
            this.txtLog.TabIndex = 11;
            this.txtLog.Text = "";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(958, 371);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnStartBatchConversion);
            this.Controls.Add(this.lblLog);
            this.Controls.Add(this.btnOutputFolderSelect);
            this.Controls.Add(this.btnInputFolderSelect);
            this.Controls.Add(this.txtOutputFolder);
            this.Controls.Add(this.txtInputFolder);
            this.MinimumSize = new System.Drawing.Size(600, 300);
            this.Name = "MainForm";
            this.Text = "pdb2mobi batch converter";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TextBox txtInputFolder;
        private System.Windows.Forms.Button btnInputFolderSelect;
        private System.Windows.Forms.TextBox txtOutputFolder;
        private System.Windows.Forms.Button btnOutputFolderSelect;
        private System.Windows.Forms.Label lblLog;
        private System.Windows.Forms.FolderBrowserDialog FolderDialogInput;
        private System.Windows.Forms.FolderBrowserDialog FolderDialogOutput;
        private System.Windows.Forms.Button btnStartBatchConversion;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.RichTextBox txtLog;
    }
}
