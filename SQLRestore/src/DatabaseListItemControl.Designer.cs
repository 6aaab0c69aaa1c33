namespace SQLRestore
{
	partial class DatabaseListItemControl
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
			this.databaseLabel = new System.Windows.Forms.Label();
			this.statusLabel = new System.Windows.Forms.Label();
			this.isOperationalPictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.isOperationalPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// databaseLabel
			// 
			this.databaseLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.databaseLabel.AutoSize = true;
			this.databaseLabel.Location = new System.Drawing.Point(20, 13);
			this.databaseLabel.Name = "databaseLabel";
			this.databaseLabel.Size = new System.Drawing.Size(63, 13);
			this.databaseLabel.TabIndex = 0;
			this.databaseLabel.Text = "<database>";
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.statusLabel.AutoSize = true;
			this.statusLabel.Location = new System.Drawing.Point(211, 13);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(47, 13);
			this.statusLabel.TabIndex = 1;
			this.statusLabel.Text = "<status>";
			// 
			// isOperationalPictureBox
			// 
			this.isOperationalPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.isOperationalPictureBox.Location = new System.Drawing.Point(184, 9);
			this.isOperationalPictureBox.Name = "isOperationalPictureBox";
			this.isOperationalPictureBox.Size = new System.Drawing.Size(20, 20);
			this.isOperationalPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.isOperationalPictureBox.TabIndex = 2;
			this.isOperationalPictureBox.TabStop = false;
			// 
			// DatabaseListItemControl
			// 
			this.Controls.Add(this.isOperationalPictureBox);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.databaseLabel);
			this.Name = "DatabaseListItemControl";
			this.Size = new System.Drawing.Size(304, 38);
			((System.ComponentModel.ISupportInitialize)(this.isOperationalPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label databaseLabel;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.PictureBox isOperationalPictureBox;
	}
}
