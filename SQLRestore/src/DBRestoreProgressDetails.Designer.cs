namespace SQLRestore
{
	partial class DBRestoreProgressDetails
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textLog = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// textLog
			// 
			this.textLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textLog.Location = new System.Drawing.Point(0, 0);
			this.textLog.Name = "textLog";
			this.textLog.ReadOnly = true;
			this.textLog.Size = new System.Drawing.Size(397, 190);
			this.textLog.TabIndex = 0;
			this.textLog.Text = "";
			// 
			// DBRestoreProgressDetails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.textLog);
			this.Name = "DBRestoreProgressDetails";
			this.Size = new System.Drawing.Size(397, 190);
			this.ResumeLayout(false);

		}

		#endregion

		System.Windows.Forms.RichTextBox textLog;
	}
}
