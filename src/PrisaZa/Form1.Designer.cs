using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace PrisaZa
{
    public partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.tbLog = new System.Windows.Forms.TextBox();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnAvvia = new System.Windows.Forms.Button();
            this.btnFerma = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ckAutoStart = new System.Windows.Forms.CheckBox();
            this.cmbCAT = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnExitClose = new System.Windows.Forms.Button();
            this.btnMinimize = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.ckAbilitaDebug = new System.Windows.Forms.CheckBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.ckAssocia = new System.Windows.Forms.CheckBox();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbLog
            // 
            this.tbLog.Location = new System.Drawing.Point(222, 28);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ReadOnly = true;
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbLog.Size = new System.Drawing.Size(322, 325);
            this.tbLog.TabIndex = 1;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "PrisaZa";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // btnAvvia
            // 
            this.btnAvvia.Location = new System.Drawing.Point(10, 28);
            this.btnAvvia.Name = "btnAvvia";
            this.btnAvvia.Size = new System.Drawing.Size(75, 23);
            this.btnAvvia.TabIndex = 2;
            this.btnAvvia.Text = "Start";
            this.btnAvvia.UseVisualStyleBackColor = true;
            this.btnAvvia.Click += new System.EventHandler(this.btnAvvia_Click);
            // 
            // btnFerma
            // 
            this.btnFerma.Enabled = false;
            this.btnFerma.Location = new System.Drawing.Point(125, 28);
            this.btnFerma.Name = "btnFerma";
            this.btnFerma.Size = new System.Drawing.Size(75, 23);
            this.btnFerma.TabIndex = 3;
            this.btnFerma.Text = "Stop";
            this.btnFerma.UseVisualStyleBackColor = true;
            this.btnFerma.Click += new System.EventHandler(this.btnFerma_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 124);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "IP Address (leave 0 for all)";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(152, 140);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(48, 20);
            this.txtPort.TabIndex = 8;
            this.txtPort.Text = "52002";
            this.txtPort.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(152, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Port";
            // 
            // ckAutoStart
            // 
            this.ckAutoStart.AutoSize = true;
            this.ckAutoStart.Location = new System.Drawing.Point(13, 195);
            this.ckAutoStart.Name = "ckAutoStart";
            this.ckAutoStart.Size = new System.Drawing.Size(137, 17);
            this.ckAutoStart.TabIndex = 9;
            this.ckAutoStart.Text = "Auto-start in system tray";
            this.ckAutoStart.UseVisualStyleBackColor = true;
            this.ckAutoStart.CheckedChanged += new System.EventHandler(this.ckAutoStart_CheckedChanged);
            // 
            // cmbCAT
            // 
            this.cmbCAT.FormattingEnabled = true;
            this.cmbCAT.Items.AddRange(new object[] {
            "CatPridania",
            "IC706_PRIDANIA",
            "IC7000PRIDANIA",
            "IC7100PRIDANIA",
            "IC7300PRIDANIA"});
            this.cmbCAT.Location = new System.Drawing.Point(79, 72);
            this.cmbCAT.Name = "cmbCAT";
            this.cmbCAT.Size = new System.Drawing.Size(121, 21);
            this.cmbCAT.TabIndex = 10;
            this.cmbCAT.SelectionChangeCommitted += new System.EventHandler(this.cmbCAT_SelectionChangeCommitted);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Select CAT";
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(13, 358);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(58, 23);
            this.btnExit.TabIndex = 12;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnExitClose
            // 
            this.btnExitClose.Location = new System.Drawing.Point(79, 358);
            this.btnExitClose.Name = "btnExitClose";
            this.btnExitClose.Size = new System.Drawing.Size(121, 23);
            this.btnExitClose.TabIndex = 13;
            this.btnExitClose.Text = "Exit And Close CAT";
            this.btnExitClose.UseVisualStyleBackColor = true;
            this.btnExitClose.Click += new System.EventHandler(this.btnExitClose_Click);
            // 
            // btnMinimize
            // 
            this.btnMinimize.Location = new System.Drawing.Point(13, 307);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new System.Drawing.Size(187, 23);
            this.btnMinimize.TabIndex = 14;
            this.btnMinimize.Text = "Minimize in tray";
            this.btnMinimize.UseVisualStyleBackColor = true;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(13, 263);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(187, 23);
            this.btnUpdate.TabIndex = 15;
            this.btnUpdate.Text = "Check for update";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // ckAbilitaDebug
            // 
            this.ckAbilitaDebug.AutoSize = true;
            this.ckAbilitaDebug.Location = new System.Drawing.Point(315, 361);
            this.ckAbilitaDebug.Name = "ckAbilitaDebug";
            this.ckAbilitaDebug.Size = new System.Drawing.Size(92, 17);
            this.ckAbilitaDebug.TabIndex = 16;
            this.ckAbilitaDebug.Text = "Enable debug";
            this.ckAbilitaDebug.UseVisualStyleBackColor = true;
            this.ckAbilitaDebug.Click += new System.EventHandler(this.ckAbilitaDebug_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(222, 357);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 17;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // ckAssocia
            // 
            this.ckAssocia.AutoSize = true;
            this.ckAssocia.Location = new System.Drawing.Point(13, 228);
            this.ckAssocia.Name = "ckAssocia";
            this.ckAssocia.Size = new System.Drawing.Size(180, 17);
            this.ckAssocia.TabIndex = 18;
            this.ckAssocia.Text = "Enable automatic reply from CAT";
            this.ckAssocia.UseVisualStyleBackColor = true;
            this.ckAssocia.Click += new System.EventHandler(this.ckAssocia_Click);
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(10, 139);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(130, 20);
            this.txtIP.TabIndex = 19;
            this.txtIP.Text = "0.0.0.0";
            this.txtIP.TextChanged += new System.EventHandler(this.txtIP_TextChanged_1);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(458, 357);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(86, 23);
            this.btnHelp.TabIndex = 20;
            this.btnHelp.Text = "OnLine Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(565, 392);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.ckAssocia);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.ckAbilitaDebug);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnMinimize);
            this.Controls.Add(this.btnExitClose);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbCAT);
            this.Controls.Add(this.ckAutoStart);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnFerma);
            this.Controls.Add(this.btnAvvia);
            this.Controls.Add(this.tbLog);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "PrisaZa";
            this.Shown += new System.EventHandler(this.Form1_Show);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        #endregion

        private TextBox tbLog;
        private NotifyIcon notifyIcon1;
        private Button btnAvvia;
        private Button btnFerma;
        private Label label1;
        private TextBox txtPort;
        private Label label2;
        private CheckBox ckAutoStart;
        private ComboBox cmbCAT;
        private Label label3;
        private Button btnExit;
        private Button btnExitClose;
        private Button btnMinimize;
        private Button btnUpdate;
        private CheckBox ckAbilitaDebug;
        private Button btnClear;
        private CheckBox ckAssocia;
        private TextBox txtIP;
        private Button btnHelp;
    }

}
