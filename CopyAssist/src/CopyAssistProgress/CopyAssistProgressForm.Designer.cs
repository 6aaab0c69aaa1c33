#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace CopyAssist.CopyAssistProgress
{
    partial class CopyAssistProgressForm
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        LinkLabel linkProduct;

        Button buttonClose;
        private WelmeVio.BA.Activities.Controls.ActivityMonitor activityMonitor1;
        private Button buttonCancel;
        private Button buttonErrors;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyAssistProgressForm));
            this.activityMonitor1 = new WelmeVio.BA.Activities.Controls.ActivityMonitor();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonErrors = new System.Windows.Forms.Button();
            this.linkProduct = new System.Windows.Forms.LinkLabel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // activityMonitor1
            // 
            this.activityMonitor1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.activityMonitor1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.activityMonitor1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.activityMonitor1.GroupSubActivities = true;
            this.activityMonitor1.Location = new System.Drawing.Point(12, 12);
            this.activityMonitor1.Name = "activityMonitor1";
            this.activityMonitor1.Size = new System.Drawing.Size(710, 240);
            this.activityMonitor1.TabIndex = 100;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(522, 261);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(97, 24);
            this.buttonCancel.TabIndex = 20;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.button_cancelCopy_Click);
            // 
            // buttonErrors
            // 
            this.buttonErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonErrors.Enabled = false;
            this.buttonErrors.Image = global::CopyAssist.Properties.Resources.Warning;
            this.buttonErrors.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonErrors.Location = new System.Drawing.Point(399, 261);
            this.buttonErrors.Name = "buttonErrors";
            this.buttonErrors.Size = new System.Drawing.Size(117, 24);
            this.buttonErrors.TabIndex = 10;
            this.buttonErrors.Text = "&Warnings...";
            this.buttonErrors.UseVisualStyleBackColor = true;
            this.buttonErrors.Visible = false;
            this.buttonErrors.Click += new System.EventHandler(this.button_showMessage_Click);
            // 
            // linkProduct
            // 
            this.linkProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkProduct.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkProduct.Image = global::CopyAssist.Properties.Resources.ProductLogo;
            this.linkProduct.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkProduct.Location = new System.Drawing.Point(12, 254);
            this.linkProduct.Name = "linkProduct";
            this.linkProduct.Size = new System.Drawing.Size(128, 40);
            this.linkProduct.TabIndex = 50;
            this.linkProduct.Click += new System.EventHandler(this.linkProduct_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Enabled = false;
            this.buttonClose.Location = new System.Drawing.Point(625, 261);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(97, 24);
            this.buttonClose.TabIndex = 30;
            this.buttonClose.Text = "&Done";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // CopyAssistProgressForm
            // 
            this.AcceptButton = this.buttonClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(734, 294);
            this.ControlBox = false;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.linkProduct);
            this.Controls.Add(this.buttonErrors);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.activityMonitor1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 310);
            this.Name = "CopyAssistProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Copying...";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
