namespace MountToolUI.MountImageWizard.Controls.WizardSteps.MountDriveStep
{
    partial class DriveMountControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The controller outlives this control, so its events stop reaching it here.
            if (disposing)
            {
                controller.DriveLettersAvailableChanged -= new System.EventHandler<DriveLettersAvailableChangedEventArgs>(MountedDriveController_DriveLettersAvailableChanged);
                controller.RestoreDestinationTypeChanged -= new System.EventHandler(controller_RestoreDestinationTypeChanged);
                controller.restoreDestinationPathChanged -= new System.EventHandler(controller_restoreDestinationPathChanged);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mountAsLabel = new System.Windows.Forms.Label();
            this.mountAsComboBox = new System.Windows.Forms.ComboBox();
            this.originalVolumeCheckBox = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.destinationPathLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mountAsLabel
            // 
            this.mountAsLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.mountAsLabel.AutoSize = true;
            this.mountAsLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mountAsLabel.Location = new System.Drawing.Point(211, 6);
            this.mountAsLabel.Name = "mountAsLabel";
            this.mountAsLabel.Size = new System.Drawing.Size(61, 14);
            this.mountAsLabel.TabIndex = 10;
            this.mountAsLabel.Text = "Mount as:";
            // 
            // mountAsComboBox
            // 
            this.mountAsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mountAsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mountAsComboBox.FormattingEnabled = true;
            this.mountAsComboBox.Items.AddRange(new object[] {
            "F:",
            "E:",
            "W:"});
            this.mountAsComboBox.Location = new System.Drawing.Point(278, 3);
            this.mountAsComboBox.Name = "mountAsComboBox";
            this.mountAsComboBox.Size = new System.Drawing.Size(50, 21);
            this.mountAsComboBox.TabIndex = 8;
            this.mountAsComboBox.SelectedIndexChanged += new System.EventHandler(this.mountAsComboBox_SelectedIndexChanged);
            // 
            // originalVolumeCheckBox
            // 
            this.originalVolumeCheckBox.AutoSize = true;
            this.originalVolumeCheckBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.originalVolumeCheckBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.originalVolumeCheckBox.Location = new System.Drawing.Point(5, 5);
            this.originalVolumeCheckBox.Name = "originalVolumeCheckBox";
            this.originalVolumeCheckBox.Size = new System.Drawing.Size(123, 18);
            this.originalVolumeCheckBox.TabIndex = 11;
            this.originalVolumeCheckBox.Text = "C: (Local Volume)";
            this.originalVolumeCheckBox.UseVisualStyleBackColor = true;
            this.originalVolumeCheckBox.CheckedChanged += new System.EventHandler(this.originalVolumeCheckBox_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.mountAsComboBox);
            this.flowLayoutPanel1.Controls.Add(this.mountAsLabel);
            this.flowLayoutPanel1.Controls.Add(this.destinationPathLabel);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(190, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(331, 29);
            this.flowLayoutPanel1.TabIndex = 12;
            // 
            // destinationPathLabel
            // 
            this.destinationPathLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.destinationPathLabel.AutoSize = true;
            this.destinationPathLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.destinationPathLabel.Location = new System.Drawing.Point(128, 6);
            this.destinationPathLabel.Name = "destinationPathLabel";
            this.destinationPathLabel.Size = new System.Drawing.Size(77, 14);
            this.destinationPathLabel.TabIndex = 11;
            this.destinationPathLabel.Text = "[destination]";
            this.destinationPathLabel.Visible = false;
            // 
            // DriveMountControl
            // 
            this.Controls.Add(this.originalVolumeCheckBox);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "DriveMountControl";
            this.Size = new System.Drawing.Size(521, 29);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label destinationPathLabel;
        private System.Windows.Forms.Label mountAsLabel;
        private System.Windows.Forms.ComboBox mountAsComboBox;
        private System.Windows.Forms.CheckBox originalVolumeCheckBox;
    }
}
