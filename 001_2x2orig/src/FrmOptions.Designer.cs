namespace EvnoZo
{
    partial class FrmOptions
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabExercises = new System.Windows.Forms.TabPage();
            this.clbExercises = new System.Windows.Forms.CheckedListBox();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.lblRepeatTime = new System.Windows.Forms.Label();
            this.numRepeatTime = new System.Windows.Forms.NumericUpDown();
            this.lblMaxTestTime = new System.Windows.Forms.Label();
            this.numMaxTestTime = new System.Windows.Forms.NumericUpDown();
            this.lblMaxExercises = new System.Windows.Forms.Label();
            this.numMaxExercises = new System.Windows.Forms.NumericUpDown();
            this.lblStartHour = new System.Windows.Forms.Label();
            this.txtStartHour = new System.Windows.Forms.TextBox();
            this.lblEndHour = new System.Windows.Forms.Label();
            this.txtEndHour = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkShowAtStart = new System.Windows.Forms.CheckBox();
            this.chkAutoStart = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabExercises.SuspendLayout();
            this.tabOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRepeatTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxTestTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxExercises)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabExercises);
            this.tabControl1.Controls.Add(this.tabOptions);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(460, 300);
            this.tabControl1.TabIndex = 0;
            // 
            // tabExercises
            // 
            this.tabExercises.Controls.Add(this.clbExercises);
            this.tabExercises.Location = new System.Drawing.Point(4, 22);
            this.tabExercises.Name = "tabExercises";
            this.tabExercises.Padding = new System.Windows.Forms.Padding(3);
            this.tabExercises.Size = new System.Drawing.Size(452, 274);
            this.tabExercises.TabIndex = 0;
            this.tabExercises.Text = "Exercises";
            this.tabExercises.UseVisualStyleBackColor = true;
            // 
            // clbExercises
            // 
            this.clbExercises.CheckOnClick = true;
            this.clbExercises.ColumnWidth = 44;
            this.clbExercises.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbExercises.MultiColumn = true;
            this.clbExercises.Name = "clbExercises";
            this.clbExercises.TabIndex = 0;
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.lblRepeatTime);
            this.tabOptions.Controls.Add(this.numRepeatTime);
            this.tabOptions.Controls.Add(this.lblMaxTestTime);
            this.tabOptions.Controls.Add(this.numMaxTestTime);
            this.tabOptions.Controls.Add(this.lblMaxExercises);
            this.tabOptions.Controls.Add(this.numMaxExercises);
            this.tabOptions.Controls.Add(this.lblStartHour);
            this.tabOptions.Controls.Add(this.txtStartHour);
            this.tabOptions.Controls.Add(this.lblEndHour);
            this.tabOptions.Controls.Add(this.txtEndHour);
            this.tabOptions.Controls.Add(this.lblPassword);
            this.tabOptions.Controls.Add(this.txtPassword);
            this.tabOptions.Controls.Add(this.chkShowAtStart);
            this.tabOptions.Controls.Add(this.chkAutoStart);
            this.tabOptions.Location = new System.Drawing.Point(4, 22);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabOptions.Size = new System.Drawing.Size(452, 274);
            this.tabOptions.TabIndex = 1;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // lblRepeatTime
            // 
            this.lblRepeatTime.AutoSize = true;
            this.lblRepeatTime.Location = new System.Drawing.Point(10, 18);
            this.lblRepeatTime.Name = "lblRepeatTime";
            this.lblRepeatTime.TabIndex = 0;
            this.lblRepeatTime.Text = "Minutes between lessons:";
            // 
            // numRepeatTime
            // 
            this.numRepeatTime.Location = new System.Drawing.Point(260, 15);
            this.numRepeatTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numRepeatTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numRepeatTime.Name = "numRepeatTime";
            this.numRepeatTime.Size = new System.Drawing.Size(120, 20);
            this.numRepeatTime.TabIndex = 1;
            // 
            // lblMaxTestTime
            // 
            this.lblMaxTestTime.AutoSize = true;
            this.lblMaxTestTime.Location = new System.Drawing.Point(10, 48);
            this.lblMaxTestTime.Name = "lblMaxTestTime";
            this.lblMaxTestTime.TabIndex = 2;
            this.lblMaxTestTime.Text = "Minutes per lesson (-1 = no limit):";
            // 
            // numMaxTestTime
            // 
            this.numMaxTestTime.Location = new System.Drawing.Point(260, 45);
            this.numMaxTestTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numMaxTestTime.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
            this.numMaxTestTime.Name = "numMaxTestTime";
            this.numMaxTestTime.Size = new System.Drawing.Size(120, 20);
            this.numMaxTestTime.TabIndex = 3;
            // 
            // lblMaxExercises
            // 
            this.lblMaxExercises.AutoSize = true;
            this.lblMaxExercises.Location = new System.Drawing.Point(10, 78);
            this.lblMaxExercises.Name = "lblMaxExercises";
            this.lblMaxExercises.TabIndex = 4;
            this.lblMaxExercises.Text = "Exercises per lesson:";
            // 
            // numMaxExercises
            // 
            this.numMaxExercises.Location = new System.Drawing.Point(260, 75);
            this.numMaxExercises.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numMaxExercises.Name = "numMaxExercises";
            this.numMaxExercises.Size = new System.Drawing.Size(120, 20);
            this.numMaxExercises.TabIndex = 5;
            // 
            // lblStartHour
            // 
            this.lblStartHour.AutoSize = true;
            this.lblStartHour.Location = new System.Drawing.Point(10, 108);
            this.lblStartHour.Name = "lblStartHour";
            this.lblStartHour.TabIndex = 6;
            this.lblStartHour.Text = "Lessons from (H:MM, empty = any time):";
            // 
            // txtStartHour
            // 
            this.txtStartHour.Location = new System.Drawing.Point(260, 105);
            this.txtStartHour.Name = "txtStartHour";
            this.txtStartHour.Size = new System.Drawing.Size(120, 20);
            this.txtStartHour.TabIndex = 7;
            // 
            // lblEndHour
            // 
            this.lblEndHour.AutoSize = true;
            this.lblEndHour.Location = new System.Drawing.Point(10, 138);
            this.lblEndHour.Name = "lblEndHour";
            this.lblEndHour.TabIndex = 8;
            this.lblEndHour.Text = "Lessons until (H:MM, empty = any time):";
            // 
            // txtEndHour
            // 
            this.txtEndHour.Location = new System.Drawing.Point(260, 135);
            this.txtEndHour.Name = "txtEndHour";
            this.txtEndHour.Size = new System.Drawing.Size(120, 20);
            this.txtEndHour.TabIndex = 9;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(10, 168);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.TabIndex = 10;
            this.lblPassword.Text = "Password (empty = none):";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(260, 165);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(120, 20);
            this.txtPassword.TabIndex = 11;
            // 
            // chkShowAtStart
            // 
            this.chkShowAtStart.AutoSize = true;
            this.chkShowAtStart.Location = new System.Drawing.Point(10, 195);
            this.chkShowAtStart.Name = "chkShowAtStart";
            this.chkShowAtStart.TabIndex = 12;
            this.chkShowAtStart.Text = "Show a lesson at start";
            this.chkShowAtStart.UseVisualStyleBackColor = true;
            // 
            // chkAutoStart
            // 
            this.chkAutoStart.AutoSize = true;
            this.chkAutoStart.Location = new System.Drawing.Point(10, 220);
            this.chkAutoStart.Name = "chkAutoStart";
            this.chkAutoStart.TabIndex = 13;
            this.chkAutoStart.Text = "Start with Windows";
            this.chkAutoStart.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(316, 320);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(397, 320);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FrmOptions
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 355);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "2x2 - Options";
            ((System.ComponentModel.ISupportInitialize)(this.numRepeatTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxTestTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxExercises)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabExercises.ResumeLayout(false);
            this.tabOptions.ResumeLayout(false);
            this.tabOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabExercises;
        private System.Windows.Forms.CheckedListBox clbExercises;
        private System.Windows.Forms.TabPage tabOptions;
        private System.Windows.Forms.Label lblRepeatTime;
        private System.Windows.Forms.NumericUpDown numRepeatTime;
        private System.Windows.Forms.Label lblMaxTestTime;
        private System.Windows.Forms.NumericUpDown numMaxTestTime;
        private System.Windows.Forms.Label lblMaxExercises;
        private System.Windows.Forms.NumericUpDown numMaxExercises;
        private System.Windows.Forms.Label lblStartHour;
        private System.Windows.Forms.TextBox txtStartHour;
        private System.Windows.Forms.Label lblEndHour;
        private System.Windows.Forms.TextBox txtEndHour;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox chkShowAtStart;
        private System.Windows.Forms.CheckBox chkAutoStart;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
