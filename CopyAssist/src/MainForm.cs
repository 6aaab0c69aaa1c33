/*
 * Hosts one copy control that fills the window. Initialize passes it the controller and wires the
 * form's buttons, title and close handling to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CopyAssist
{
	class MainForm : Form
	{
        private Controls.CopyAssistMainForm controlCopyAssist;
        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wiring matches the banner form. The title comes from the application name resource
        /// instead of localized settings.
        /// </summary>
        public void Initialize(CopyAssistMainFormController controller)
		{
			// With these set, Escape presses the control's Close button and Enter presses Copy,
			// whichever control has focus.
			this.CancelButton = controlCopyAssist.buttonClose;
            this.AcceptButton = controlCopyAssist.buttonCopy;
            controlCopyAssist.Initialize(controller);
            // Without this subscription the control's Close button would not close the window.
            controlCopyAssist.OnCloseButtonPressed += buttonClose_Click;
            this.Text = CopyAssist.Properties.Resources.AppName;
		}
	
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never fills components, so it stays null and only the base
			// disposal runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.controlCopyAssist = new CopyAssist.Controls.CopyAssistMainForm();
            this.SuspendLayout();
            // 
            // controlCopyAssist
            // 
            this.controlCopyAssist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlCopyAssist.Location = new System.Drawing.Point(0, 0);
            this.controlCopyAssist.Name = "controlCopyAssist";
            this.controlCopyAssist.Size = new System.Drawing.Size(784, 562);
            this.controlCopyAssist.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.controlCopyAssist);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Closes the form when the hosted control's Close button is pressed.
        /// </summary>
        public void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
	}
}
