/*
 * Shows the VHD file copy window: a banner form whose whole body is the copy user control. The
 * static constructor loads the localized strings, the instance constructor builds the layout and
 * then localizes it, and Initialize must then be called with a controller, which wires Escape and
 * Enter to the control's buttons and its close event to this form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WelmeVio.Globalization;

namespace CopyAssist
{
    public class MainBAForm : WelmeVio.Windows.Forms.Components.BannerForm.BannerForm
	{
		[TargetedLocalizedSetting("Title")]
        private static string lsTitle = "VHD File Copy";
		[TargetedLocalizedSetting("Text")]
        private static string lsText = "BackupAssist - File Copy";
		[TargetedLocalizedSetting("Description")]
        private static string lsDescription = "Copy Files from the mounted VHD";

        private Controls.CopyAssistMainForm controlCopyAssist;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Fills the localized title, text and description fields before any instance localizes
        /// itself from them.
        /// </summary>
        static MainBAForm()
        {
            LocalizedSettings.Load(typeof(MainBAForm));
        }

        public MainBAForm()
        {
            InitializeComponent();
            LocalizedSettings.LocalizeControl(this, typeof(MainBAForm));
        }

        /// <summary>
        /// Escape and Enter map to the hosted control's Close and Copy buttons.
        /// </summary>
        public void Initialize(CopyAssistMainFormController controller)
		{
            this.CancelButton = controlCopyAssist.buttonClose;
            this.AcceptButton = controlCopyAssist.buttonCopy;
            controlCopyAssist.Initialize(controller);
            // Those buttons sit inside the user control, so the form closes through the forwarded
            // event rather than its own button.
            controlCopyAssist.OnCloseButtonPressed += buttonClose_Click;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// The control is anchored on all four sides, so it stretches with the sizable window,
        /// which cannot shrink below 800 by 500. The banner form's own buttons are hidden and
        /// disabled, so only the hosted control's buttons act.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(MainBAForm));
            this.controlCopyAssist = new CopyAssist.Controls.CopyAssistMainForm();
            this.SuspendLayout();
            // 
            // controlCopyAssist
            // 
            this.controlCopyAssist.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.controlCopyAssist.BackColor = System.Drawing.Color.Transparent;
            this.controlCopyAssist.Location = new System.Drawing.Point(1, 61);
            this.controlCopyAssist.Name = "controlCopyAssist";
            this.controlCopyAssist.Size = new System.Drawing.Size(792, 512);
            this.controlCopyAssist.TabIndex = 0;
            // 
            // MainBAForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ButtonsEnabled = false;
            this.ButtonsVisible = false;
            this.CancelButtonEnabled = false;
            this.ClientSize = new System.Drawing.Size(794, 572);
            this.ControlBox = true;
            this.Controls.Add(this.controlCopyAssist);
            this.CustomButtonEnabled = false;
            this.Description = "Copy Files from the mounted VHD";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "MainBAForm";
            this.OKButtonEnabled = false;
            this.ShowInTaskbar = true;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "BackupAssist - File Copy";
            this.Title = "VHD File Copy";
            this.Controls.SetChildIndex(this.controlCopyAssist, 0);
            this.ResumeLayout(false);

        }

        public void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
	}
}
