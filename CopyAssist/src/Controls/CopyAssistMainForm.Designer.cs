namespace CopyAssist.Controls
{
    partial class CopyAssistMainForm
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
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonCopy = new System.Windows.Forms.Button();
            this.linkProduct = new System.Windows.Forms.LinkLabel();
            this.labelWhatToCopy = new System.Windows.Forms.Label();
            this.labelWhereToCopy = new System.Windows.Forms.Label();
            this.folderBrowserTextBox1 = new WelmeVio.Windows.Forms.Components.FolderBrowserTextBox();
            this.checkBoxTakeOwnership = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(679, 628);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(95, 24);
            this.buttonClose.TabIndex = 41;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // buttonCopy
            // 
            this.buttonCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCopy.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCopy.Image = global::CopyAssist.Properties.Resources.Start;
            this.buttonCopy.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopy.Location = new System.Drawing.Point(581, 628);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(92, 24);
            this.buttonCopy.TabIndex = 40;
            this.buttonCopy.Text = "&Copy";
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
            // 
            // linkProduct
            // 
            this.linkProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.linkProduct.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkProduct.Image = global::CopyAssist.Properties.Resources.ProductLogo;
            this.linkProduct.Location = new System.Drawing.Point(436, 617);
            this.linkProduct.Name = "linkProduct";
            this.linkProduct.Size = new System.Drawing.Size(128, 45);
            this.linkProduct.TabIndex = 50;
            this.linkProduct.Click += new System.EventHandler(this.linkProduct_Click);
            // 
            // labelWhatToCopy
            // 
            this.labelWhatToCopy.AutoSize = true;
            this.labelWhatToCopy.Location = new System.Drawing.Point(10, 9);
            this.labelWhatToCopy.Name = "labelWhatToCopy";
            this.labelWhatToCopy.Size = new System.Drawing.Size(83, 13);
            this.labelWhatToCopy.TabIndex = 10;
            this.labelWhatToCopy.Text = "&1. What to copy";
            // 
            // labelWhereToCopy
            // 
            this.labelWhereToCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelWhereToCopy.AutoSize = true;
            this.labelWhereToCopy.Location = new System.Drawing.Point(10, 578);
            this.labelWhereToCopy.Name = "labelWhereToCopy";
            this.labelWhereToCopy.Size = new System.Drawing.Size(89, 13);
            this.labelWhereToCopy.TabIndex = 20;
            this.labelWhereToCopy.Text = "&2. Where to copy";
            // 
            // folderBrowserTextBox1
            // 
            this.folderBrowserTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowserTextBox1.BrowserMessage = "Please select a folder as a destination for copying.";
            this.folderBrowserTextBox1.Location = new System.Drawing.Point(10, 594);
            this.folderBrowserTextBox1.Name = "folderBrowserTextBox1";
            this.folderBrowserTextBox1.SetButtonVisible = false;
            this.folderBrowserTextBox1.Size = new System.Drawing.Size(765, 24);
            this.folderBrowserTextBox1.StartFolder = WelmeVio.IO.SpecialFolderType.MyComputer;
            this.folderBrowserTextBox1.TabIndex = 21;
            this.folderBrowserTextBox1.UseShortButtonName = false;
            // 
            // checkBoxTakeOwnership
            // 
            this.checkBoxTakeOwnership.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxTakeOwnership.AutoSize = true;
            this.checkBoxTakeOwnership.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxTakeOwnership.Location = new System.Drawing.Point(12, 631);
            this.checkBoxTakeOwnership.Name = "checkBoxTakeOwnership";
            this.checkBoxTakeOwnership.Size = new System.Drawing.Size(207, 17);
            this.checkBoxTakeOwnership.TabIndex = 30;
            this.checkBoxTakeOwnership.Text = "Take &ownership of copied files (as {0})";
            this.checkBoxTakeOwnership.UseVisualStyleBackColor = false;
            // 
            // CopyAssistMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.checkBoxTakeOwnership);
            this.Controls.Add(this.labelWhereToCopy);
            this.Controls.Add(this.labelWhatToCopy);
            this.Controls.Add(this.linkProduct);
            this.Controls.Add(this.folderBrowserTextBox1);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCopy);
            this.MinimumSize = new System.Drawing.Size(765, 400);
            this.Name = "CopyAssistMainForm";
            this.Size = new System.Drawing.Size(784, 662);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public System.Windows.Forms.Button buttonCopy;
        public System.Windows.Forms.Button buttonClose;
        private WelmeVio.Windows.Forms.Components.FolderBrowserTextBox folderBrowserTextBox1;
        private System.Windows.Forms.CheckBox checkBoxTakeOwnership;
        private System.Windows.Forms.Label labelWhatToCopy;
        private System.Windows.Forms.Label labelWhereToCopy;
        private DirectoryControlWithActionBarCustomized directoryControl;
        private System.Windows.Forms.LinkLabel linkProduct;
    }
}
