/*
 * A modal WinForms form that asks the user to choose one of three overwrite options for a
 * destination folder and previews the result. The constructor builds the controls, localizes them,
 * and draws the preview for the default option. ShowDialog(path, caption) fills in the message and
 * shows the form modally. Checking a radio button runs its handler, which stores the option in
 * SelectedOption and redraws preview rows 3 to 5 through the matching UpdateExample method.
 * Setting SelectedOption from outside checks the matching button, so it goes through that same
 * handler and redraws the preview.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WelmeVio.Globalization;

namespace CopyAssist.Popups
{
	/// <summary>
	/// Modal dialog that asks how to treat a non-empty destination folder and previews the result
	/// for five kinds of file. SelectedOption holds the choice after it closes, and buttonOK and
	/// buttonCancel set the DialogResult.
	/// </summary>
	public class OverwritingOptionsPopup : System.Windows.Forms.Form
	{
		/// <summary>
		/// A caller can set this before showing the form to preselect an option. For example,
		/// setting Mirror over the default checks radioButtonMirror, and its handler sets Mirror
		/// again (no change, so nothing more happens) and draws the Mirror preview.
		/// </summary>
		public OverwritingOptions SelectedOption
		{
			// Returns the last option selected whatever button closed the form, so a caller must
			// check the DialogResult before acting on it.
			get { return selectedOption; }
			set 
			{ 
				// Checking a radio button raises its CheckedChanged, whose handler sets this
				// property again with the same value. This change test ends that round trip.
				bool isChanged = selectedOption != value; 
				selectedOption = value;
				if( isChanged )
				{
					switch(selectedOption)
					{
						case OverwritingOptions.AddNewFilesOnly:
							// Checking one button unchecks its siblings in the same parent. The
							// sibling's handler sees Checked false and returns, so only the newly
							// checked option is stored.
							radioButtonAddNewFiles.Checked = true;
							break;
						case OverwritingOptions.AddNewCopyUpdatedFilesOnly:
							radioButtonUpdateCopy.Checked = true;
							break;
						case OverwritingOptions.Mirror:
							radioButtonMirror.Checked = true;
							break;
						// A value outside the three options is stored, but the radio buttons stay
						// as they were.
						default: break;
					}
				}
			}
		}
		/// <summary>
		/// Must agree with the designer, which checks radioButtonUpdateCopy, and with the preview
		/// drawn by SetExampleTexts.
		/// </summary>
		private OverwritingOptions selectedOption = OverwritingOptions.AddNewCopyUpdatedFilesOnly;

		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.RadioButton radioButtonMirror;
		private System.Windows.Forms.RadioButton radioButtonUpdateCopy;
		private System.Windows.Forms.RadioButton radioButtonAddNewFiles;
		private System.Windows.Forms.PictureBox pictureBoxWarning;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panelTornPage;
		private System.Windows.Forms.Label labelDstFileAfter1;
		private System.Windows.Forms.Label labelAction5;
		private System.Windows.Forms.Label labelDstFileAfter5;
		private System.Windows.Forms.Label labelAction4;
		private System.Windows.Forms.Label labelDstFileAfter2;
		private System.Windows.Forms.Label labelAction3;
		private System.Windows.Forms.Label labelDstFileAfter3;
		private System.Windows.Forms.Label labelAction2;
		private System.Windows.Forms.Label labelDstFileAfter4;
		private System.Windows.Forms.Label labelAction1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureArrow1;
		private System.Windows.Forms.PictureBox pictureArrow2;
		private System.Windows.Forms.PictureBox pictureArrow3;
		private System.Windows.Forms.PictureBox pictureFile5;
		private System.Windows.Forms.PictureBox pictureFile4;
		private System.Windows.Forms.PictureBox pictureFile3;
		private System.Windows.Forms.PictureBox pictureFile2;
		private System.Windows.Forms.PictureBox pictureFile1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// These use the same face, size and character set as the designer's labels, so switching
		/// labelDstFileAfter5 between them changes only the strikeout.
		/// </summary>
		private Font normalFont    = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
		/// <summary>
		/// The form creates and holds this font, and labelDstFileAfter5 shares it while Mirror is
		/// shown.
		/// </summary>
		private Font strikethroughFont = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Strikeout, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
		private string destinationPath = string.Empty;

		public OverwritingOptionsPopup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent so that the controls exist to receive localized
			// texts.
			WelmeVio.Globalization.LocalizedSettings.LocalizeControl(this, typeof(OverwritingOptionsPopup));

			// The designer checks radioButtonUpdateCopy before it attaches the CheckedChanged
			// handler, so no handler runs at start-up. The first preview is drawn here instead.
			SetExampleTexts();
		}

		/// <summary>
		/// The control box is hidden, so the dialog closes through buttonOK, buttonCancel, or the
		/// Enter and Escape keys that AcceptButton and CancelButton map to them. The value returned
		/// is their DialogResult.
		/// </summary>
		public DialogResult ShowDialog(string destinationPath, string caption)
		{
			this.destinationPath = destinationPath;
			// Replaces the localized template with the formatted text for this one path. A
			// translation needs {0} to show the path, and a stray brace in it makes string.Format
			// throw.
			labelText.Text = string.Format(lsLabelTextText, destinationPath);
			this.Text = caption;

			return ShowDialog();
		}

		/// <summary>
		/// The action labels are excluded from targeted localization. Their texts come from the ls
		/// fields assigned here and in the UpdateExample methods.
		/// </summary>
		private void SetExampleTexts()
		{
			// Rows 1 and 2 read the same under every option, so they are set only once.
			labelAction1.Text = lsAdded;
			labelAction2.Text = lsKept;
			// The preview is drawn for update-copy because selectedOption starts at that value and
			// the designer checks radioButtonUpdateCopy.
			UpdateExample_UpdateCopy();
		}

		/// <summary>
		/// Each UpdateExample method writes every control that any of the three changes, so the
		/// preview is right whatever option was shown before. Row 3 is old files, row 4 is modified
		/// at destination, and row 5 is not in source.
		/// </summary>
		private void UpdateExample_AddNewFiles()
		{
			// Only the first arrow shows. Rows 3 to 5 are grayed and read lsKept because this
			// option overwrites nothing, and their icons are hidden.
			pictureArrow1.Visible = true;
			pictureArrow2.Visible = false;
			pictureArrow3.Visible = false;
			pictureFile3.Visible = false;
			pictureFile4.Visible = false;
			pictureFile5.Visible = false;
			labelDstFileAfter3.Enabled = false;
			labelDstFileAfter4.Enabled = false;
			labelDstFileAfter5.Enabled = false;
			// Undoes the strikethrough that Mirror applies.
			labelDstFileAfter5.Font = normalFont;
			labelAction3.Enabled = false;
			labelAction4.Enabled = false;
			labelAction5.Enabled = false;
			labelAction3.Text = lsKept;
			labelAction4.Text = lsKept;
			labelAction5.Text = lsKept;
		}

		private void UpdateExample_UpdateCopy()
		{
			// The second arrow shows. Rows 3 and 4 are active; row 4 warns that a newer source
			// file replaces changes made at the destination. Row 5 stays grayed because files
			// missing from the source are left alone.
			pictureArrow1.Visible = false;
			pictureArrow2.Visible = true;
			pictureArrow3.Visible = false;
			pictureFile3.Visible = true;
			pictureFile4.Visible = true;
			pictureFile5.Visible = false;
			labelDstFileAfter3.Enabled = true;
			labelDstFileAfter4.Enabled = true;
			labelDstFileAfter5.Enabled = false;
			labelDstFileAfter5.Font = normalFont;
			labelAction3.Enabled = true;
			labelAction4.Enabled = true;
			labelAction5.Enabled = false;
			labelAction3.Text = lsOverwritten;
			labelAction4.Text = lsNewerIsChosen;
			labelAction5.Text = lsKept;
		}

		private void UpdateExample_Mirror()
		{
			// The third arrow shows and every row is active. Row 4 says all destination changes
			// are lost, and row 5 is removed.
			pictureArrow1.Visible = false;
			pictureArrow2.Visible = false;
			pictureArrow3.Visible = true;
			pictureFile3.Visible = true;
			pictureFile4.Visible = true;
			pictureFile5.Visible = true;
			labelDstFileAfter3.Enabled = true;
			labelDstFileAfter4.Enabled = true;
			labelDstFileAfter5.Enabled = true;
			// Strikethrough marks the files that Mirror deletes from the destination.
			labelDstFileAfter5.Font = strikethroughFont;
			labelAction3.Enabled = true;
			labelAction4.Enabled = true;
			labelAction5.Enabled = true;
			labelAction3.Text = lsOverwritten;
			labelAction4.Text = lsOverwrittenChangesLost;
			labelAction5.Text = lsRemoved;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.labelText = new System.Windows.Forms.Label();
			this.radioButtonMirror = new System.Windows.Forms.RadioButton();
			this.radioButtonUpdateCopy = new System.Windows.Forms.RadioButton();
			this.radioButtonAddNewFiles = new System.Windows.Forms.RadioButton();
			this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelTornPage = new System.Windows.Forms.Panel();
			this.pictureFile5 = new System.Windows.Forms.PictureBox();
			this.pictureFile4 = new System.Windows.Forms.PictureBox();
			this.pictureFile3 = new System.Windows.Forms.PictureBox();
			this.pictureFile2 = new System.Windows.Forms.PictureBox();
			this.pictureFile1 = new System.Windows.Forms.PictureBox();
			this.labelDstFileAfter1 = new System.Windows.Forms.Label();
			this.labelAction5 = new System.Windows.Forms.Label();
			this.labelDstFileAfter5 = new System.Windows.Forms.Label();
			this.labelAction4 = new System.Windows.Forms.Label();
			this.labelDstFileAfter2 = new System.Windows.Forms.Label();
			this.labelAction3 = new System.Windows.Forms.Label();
			this.labelDstFileAfter3 = new System.Windows.Forms.Label();
			this.labelAction2 = new System.Windows.Forms.Label();
			this.labelDstFileAfter4 = new System.Windows.Forms.Label();
			this.labelAction1 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureArrow1 = new System.Windows.Forms.PictureBox();
			this.pictureArrow2 = new System.Windows.Forms.PictureBox();
			this.pictureArrow3 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
			this.panelTornPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureArrow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureArrow2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureArrow3)).BeginInit();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelText.Location = new System.Drawing.Point(65, 9);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(474, 39);
			this.labelText.TabIndex = 10;
			this.labelText.Text = "{0} is not empty. How to overwrite its content?";
			// 
			// radioButtonMirror
			// 
			this.radioButtonMirror.AutoSize = true;
			this.radioButtonMirror.Location = new System.Drawing.Point(133, 100);
			this.radioButtonMirror.Name = "radioButtonMirror";
			this.radioButtonMirror.Size = new System.Drawing.Size(69, 17);
			this.radioButtonMirror.TabIndex = 24;
			this.radioButtonMirror.Text = "1:1 &Mirror";
			this.radioButtonMirror.UseVisualStyleBackColor = true;
			this.radioButtonMirror.CheckedChanged += new System.EventHandler(this.radioButtonMirror_CheckedChanged);
			// 
			// radioButtonUpdateCopy
			// 
			this.radioButtonUpdateCopy.AutoSize = true;
			this.radioButtonUpdateCopy.Checked = true;
			this.radioButtonUpdateCopy.Location = new System.Drawing.Point(133, 76);
			this.radioButtonUpdateCopy.Name = "radioButtonUpdateCopy";
			this.radioButtonUpdateCopy.Size = new System.Drawing.Size(217, 17);
			this.radioButtonUpdateCopy.TabIndex = 23;
			this.radioButtonUpdateCopy.TabStop = true;
			this.radioButtonUpdateCopy.Text = "Add &new files and only overwrite if newer";
			this.radioButtonUpdateCopy.UseVisualStyleBackColor = true;
			this.radioButtonUpdateCopy.CheckedChanged += new System.EventHandler(this.radioButtonUpdateCopy_CheckedChanged);
			// 
			// radioButtonAddNewFiles
			// 
			this.radioButtonAddNewFiles.AutoSize = true;
			this.radioButtonAddNewFiles.Location = new System.Drawing.Point(133, 52);
			this.radioButtonAddNewFiles.Name = "radioButtonAddNewFiles";
			this.radioButtonAddNewFiles.Size = new System.Drawing.Size(231, 17);
			this.radioButtonAddNewFiles.TabIndex = 22;
			this.radioButtonAddNewFiles.Text = "&Add new files only (don\'t overwrite anything)";
			this.radioButtonAddNewFiles.UseVisualStyleBackColor = true;
			this.radioButtonAddNewFiles.CheckedChanged += new System.EventHandler(this.radioButtonAddNewFiles_CheckedChanged);
			// 
			// pictureBoxWarning
			// 
			this.pictureBoxWarning.BackgroundImage = global::CopyAssist.Properties.Resources.Warning48x48;
			this.pictureBoxWarning.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pictureBoxWarning.Location = new System.Drawing.Point(12, 9);
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.Size = new System.Drawing.Size(47, 50);
			this.pictureBoxWarning.TabIndex = 36;
			this.pictureBoxWarning.TabStop = false;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(359, 296);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 50;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(440, 296);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 51;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// panelTornPage
			// 
			this.panelTornPage.BackgroundImage = global::CopyAssist.Properties.Resources.TornPage;
			this.panelTornPage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.panelTornPage.Controls.Add(this.pictureFile5);
			this.panelTornPage.Controls.Add(this.pictureFile4);
			this.panelTornPage.Controls.Add(this.pictureFile3);
			this.panelTornPage.Controls.Add(this.pictureFile2);
			this.panelTornPage.Controls.Add(this.pictureFile1);
			this.panelTornPage.Controls.Add(this.labelDstFileAfter1);
			this.panelTornPage.Controls.Add(this.labelAction5);
			this.panelTornPage.Controls.Add(this.labelDstFileAfter5);
			this.panelTornPage.Controls.Add(this.labelAction4);
			this.panelTornPage.Controls.Add(this.labelDstFileAfter2);
			this.panelTornPage.Controls.Add(this.labelAction3);
			this.panelTornPage.Controls.Add(this.labelDstFileAfter3);
			this.panelTornPage.Controls.Add(this.labelAction2);
			this.panelTornPage.Controls.Add(this.labelDstFileAfter4);
			this.panelTornPage.Controls.Add(this.labelAction1);
			this.panelTornPage.Location = new System.Drawing.Point(27, 170);
			this.panelTornPage.Name = "panelTornPage";
			this.panelTornPage.Size = new System.Drawing.Size(504, 112);
			this.panelTornPage.TabIndex = 52;
			// 
			// pictureFile5
			// 
			this.pictureFile5.BackColor = System.Drawing.Color.Transparent;
			this.pictureFile5.BackgroundImage = global::CopyAssist.Properties.Resources.RemovedFiles12x12;
			this.pictureFile5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureFile5.Location = new System.Drawing.Point(21, 71);
			this.pictureFile5.Name = "pictureFile5";
			this.pictureFile5.Size = new System.Drawing.Size(12, 12);
			this.pictureFile5.TabIndex = 51;
			this.pictureFile5.TabStop = false;
			// 
			// pictureFile4
			// 
			this.pictureFile4.BackColor = System.Drawing.Color.Transparent;
			this.pictureFile4.BackgroundImage = global::CopyAssist.Properties.Resources.OverwrittenFiles12x12;
			this.pictureFile4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureFile4.Location = new System.Drawing.Point(21, 56);
			this.pictureFile4.Name = "pictureFile4";
			this.pictureFile4.Size = new System.Drawing.Size(12, 12);
			this.pictureFile4.TabIndex = 50;
			this.pictureFile4.TabStop = false;
			// 
			// pictureFile3
			// 
			this.pictureFile3.BackColor = System.Drawing.Color.Transparent;
			this.pictureFile3.BackgroundImage = global::CopyAssist.Properties.Resources.UpdatedFiles12x12;
			this.pictureFile3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureFile3.Location = new System.Drawing.Point(21, 40);
			this.pictureFile3.Name = "pictureFile3";
			this.pictureFile3.Size = new System.Drawing.Size(14, 18);
			this.pictureFile3.TabIndex = 49;
			this.pictureFile3.TabStop = false;
			// 
			// pictureFile2
			// 
			this.pictureFile2.BackColor = System.Drawing.Color.Transparent;
			this.pictureFile2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureFile2.Location = new System.Drawing.Point(21, 26);
			this.pictureFile2.Name = "pictureFile2";
			this.pictureFile2.Size = new System.Drawing.Size(12, 12);
			this.pictureFile2.TabIndex = 48;
			this.pictureFile2.TabStop = false;
			// 
			// pictureFile1
			// 
			this.pictureFile1.BackColor = System.Drawing.Color.Transparent;
			this.pictureFile1.BackgroundImage = global::CopyAssist.Properties.Resources.AddFiles12x12;
			this.pictureFile1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureFile1.Location = new System.Drawing.Point(21, 11);
			this.pictureFile1.Name = "pictureFile1";
			this.pictureFile1.Size = new System.Drawing.Size(12, 12);
			this.pictureFile1.TabIndex = 47;
			this.pictureFile1.TabStop = false;
			// 
			// labelDstFileAfter1
			// 
			this.labelDstFileAfter1.AutoSize = true;
			this.labelDstFileAfter1.BackColor = System.Drawing.Color.Transparent;
			this.labelDstFileAfter1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelDstFileAfter1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelDstFileAfter1.Location = new System.Drawing.Point(35, 11);
			this.labelDstFileAfter1.Name = "labelDstFileAfter1";
			this.labelDstFileAfter1.Size = new System.Drawing.Size(50, 13);
			this.labelDstFileAfter1.TabIndex = 4;
			this.labelDstFileAfter1.Text = "New files";
			// 
			// labelAction5
			// 
			this.labelAction5.AutoSize = true;
			this.labelAction5.BackColor = System.Drawing.Color.Transparent;
			this.labelAction5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelAction5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelAction5.Location = new System.Drawing.Point(162, 71);
			this.labelAction5.Name = "labelAction5";
			this.labelAction5.Size = new System.Drawing.Size(136, 13);
			this.labelAction5.TabIndex = 46;
			this.labelAction5.Text = "- Removed from destination";
			// 
			// labelDstFileAfter5
			// 
			this.labelDstFileAfter5.AutoSize = true;
			this.labelDstFileAfter5.BackColor = System.Drawing.Color.Transparent;
			this.labelDstFileAfter5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Strikeout, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelDstFileAfter5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelDstFileAfter5.Location = new System.Drawing.Point(35, 70);
			this.labelDstFileAfter5.Name = "labelDstFileAfter5";
			this.labelDstFileAfter5.Size = new System.Drawing.Size(70, 13);
			this.labelDstFileAfter5.TabIndex = 8;
			this.labelDstFileAfter5.Text = "Not in source";
			// 
			// labelAction4
			// 
			this.labelAction4.AutoSize = true;
			this.labelAction4.BackColor = System.Drawing.Color.Transparent;
			this.labelAction4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelAction4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelAction4.Location = new System.Drawing.Point(162, 56);
			this.labelAction4.Name = "labelAction4";
			this.labelAction4.Size = new System.Drawing.Size(213, 13);
			this.labelAction4.TabIndex = 45;
			this.labelAction4.Text = "- Overwritten if newer (changes may be lost)";
			// 
			// labelDstFileAfter2
			// 
			this.labelDstFileAfter2.AutoSize = true;
			this.labelDstFileAfter2.BackColor = System.Drawing.Color.Transparent;
			this.labelDstFileAfter2.Enabled = false;
			this.labelDstFileAfter2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelDstFileAfter2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelDstFileAfter2.Location = new System.Drawing.Point(35, 25);
			this.labelDstFileAfter2.Name = "labelDstFileAfter2";
			this.labelDstFileAfter2.Size = new System.Drawing.Size(84, 13);
			this.labelDstFileAfter2.TabIndex = 5;
			this.labelDstFileAfter2.Text = "Unchanged files";
			// 
			// labelAction3
			// 
			this.labelAction3.AutoSize = true;
			this.labelAction3.BackColor = System.Drawing.Color.Transparent;
			this.labelAction3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelAction3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelAction3.Location = new System.Drawing.Point(163, 41);
			this.labelAction3.Name = "labelAction3";
			this.labelAction3.Size = new System.Drawing.Size(121, 13);
			this.labelAction3.TabIndex = 44;
			this.labelAction3.Text = "- Overwritten with newer";
			// 
			// labelDstFileAfter3
			// 
			this.labelDstFileAfter3.AutoSize = true;
			this.labelDstFileAfter3.BackColor = System.Drawing.Color.Transparent;
			this.labelDstFileAfter3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelDstFileAfter3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelDstFileAfter3.Location = new System.Drawing.Point(35, 41);
			this.labelDstFileAfter3.Name = "labelDstFileAfter3";
			this.labelDstFileAfter3.Size = new System.Drawing.Size(44, 13);
			this.labelDstFileAfter3.TabIndex = 6;
			this.labelDstFileAfter3.Text = "Old files";
			// 
			// labelAction2
			// 
			this.labelAction2.AutoSize = true;
			this.labelAction2.BackColor = System.Drawing.Color.Transparent;
			this.labelAction2.Enabled = false;
			this.labelAction2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelAction2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelAction2.Location = new System.Drawing.Point(162, 26);
			this.labelAction2.Name = "labelAction2";
			this.labelAction2.Size = new System.Drawing.Size(35, 13);
			this.labelAction2.TabIndex = 43;
			this.labelAction2.Text = "- Kept";
			// 
			// labelDstFileAfter4
			// 
			this.labelDstFileAfter4.AutoSize = true;
			this.labelDstFileAfter4.BackColor = System.Drawing.Color.Transparent;
			this.labelDstFileAfter4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelDstFileAfter4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelDstFileAfter4.Location = new System.Drawing.Point(35, 56);
			this.labelDstFileAfter4.Name = "labelDstFileAfter4";
			this.labelDstFileAfter4.Size = new System.Drawing.Size(113, 13);
			this.labelDstFileAfter4.TabIndex = 7;
			this.labelDstFileAfter4.Text = "Modified at destination";
			// 
			// labelAction1
			// 
			this.labelAction1.AutoSize = true;
			this.labelAction1.BackColor = System.Drawing.Color.Transparent;
			this.labelAction1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelAction1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelAction1.Location = new System.Drawing.Point(162, 11);
			this.labelAction1.Name = "labelAction1";
			this.labelAction1.Size = new System.Drawing.Size(44, 13);
			this.labelAction1.TabIndex = 42;
			this.labelAction1.Text = "- Added";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(65, 149);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(67, 13);
			this.label1.TabIndex = 53;
			this.label1.Text = "Copy results:";
			// 
			// pictureArrow1
			// 
			this.pictureArrow1.BackColor = System.Drawing.Color.Transparent;
			this.pictureArrow1.BackgroundImage = global::CopyAssist.Properties.Resources.Arrow1;
			this.pictureArrow1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureArrow1.Location = new System.Drawing.Point(82, 68);
			this.pictureArrow1.Name = "pictureArrow1";
			this.pictureArrow1.Size = new System.Drawing.Size(47, 76);
			this.pictureArrow1.TabIndex = 54;
			this.pictureArrow1.TabStop = false;
			this.pictureArrow1.Visible = false;
			// 
			// pictureArrow2
			// 
			this.pictureArrow2.BackColor = System.Drawing.Color.Transparent;
			this.pictureArrow2.BackgroundImage = global::CopyAssist.Properties.Resources.Arrow2;
			this.pictureArrow2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureArrow2.Location = new System.Drawing.Point(97, 90);
			this.pictureArrow2.Name = "pictureArrow2";
			this.pictureArrow2.Size = new System.Drawing.Size(33, 50);
			this.pictureArrow2.TabIndex = 55;
			this.pictureArrow2.TabStop = false;
			this.pictureArrow2.Visible = false;
			// 
			// pictureArrow3
			// 
			this.pictureArrow3.BackColor = System.Drawing.Color.Transparent;
			this.pictureArrow3.BackgroundImage = global::CopyAssist.Properties.Resources.Arrow3;
			this.pictureArrow3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureArrow3.Location = new System.Drawing.Point(115, 114);
			this.pictureArrow3.Name = "pictureArrow3";
			this.pictureArrow3.Size = new System.Drawing.Size(17, 26);
			this.pictureArrow3.TabIndex = 56;
			this.pictureArrow3.TabStop = false;
			this.pictureArrow3.Visible = false;
			// 
			// OverwritingOptionsPopup
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(539, 332);
			this.ControlBox = false;
			this.Controls.Add(this.pictureArrow3);
			this.Controls.Add(this.pictureArrow2);
			this.Controls.Add(this.pictureArrow1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panelTornPage);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.pictureBoxWarning);
			this.Controls.Add(this.radioButtonMirror);
			this.Controls.Add(this.radioButtonUpdateCopy);
			this.Controls.Add(this.radioButtonAddNewFiles);
			this.Controls.Add(this.labelText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OverwritingOptionsPopup";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
			this.panelTornPage.ResumeLayout(false);
			this.panelTornPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureFile1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureArrow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureArrow2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureArrow3)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// Each handler acts on the button being checked only: acting on the one being unchecked
		// would set its option back while another is being selected.
		private void radioButtonAddNewFiles_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!radioButtonAddNewFiles.Checked)
				return;
			// The button is already checked when this runs, so the setter's own assignment to
			// Checked changes nothing and raises no second event.
			SelectedOption = OverwritingOptions.AddNewFilesOnly;
			// The preview is redrawn after the option is stored, so the preview and SelectedOption
			// agree when the dialog returns.
			UpdateExample_AddNewFiles();
		}

		private void radioButtonUpdateCopy_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!radioButtonUpdateCopy.Checked)
				return;
			SelectedOption = OverwritingOptions.AddNewCopyUpdatedFilesOnly;
			UpdateExample_UpdateCopy();
		}

		private void radioButtonMirror_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!radioButtonMirror.Checked)
				return;
			SelectedOption = OverwritingOptions.Mirror;
			UpdateExample_Mirror();
		}

		#region Localized Settings
		/// <summary>
		/// Each attribute pairs a field with a control name and a property of that control, as its
		/// string array gives them. The designer's texts are what show before LocalizeControl runs.
		/// </summary>
		[TargetedLocalizedSetting(new string[] {"label1", "Text"})]
		static string lsLabel1Text = "After copying you'll have:";
		[TargetedLocalizedSetting(new string[] {"buttonCancel", "Text"})]
		static string lsButtonCancelText = "Cancel";
		[TargetedLocalizedSetting(new string[] {"labelDstFileAfter1", "Text"})]
		static string lsLabelDstFileAfter1Text = "New files";
		[TargetedLocalizedSetting(new string[] {"labelDstFileAfter2", "Text"})]
		static string lsLabelDstFileAfter2Text = "Unchanged files";
		[TargetedLocalizedSetting(new string[] {"labelDstFileAfter3", "Text"})]
		static string lsLabelDstFileAfter3Text = "Old files";
		[TargetedLocalizedSetting(new string[] {"labelDstFileAfter4", "Text"})]
		static string lsLabelDstFileAfter4Text = "Modified at destination";
		[TargetedLocalizedSetting(new string[] {"labelDstFileAfter5", "Text"})]
		static string lsLabelDstFileAfter5Text = "Not in source";
		/// <summary>
		/// The action labels change with the chosen option, so fixed targeted texts would be
		/// overwritten. Their shown texts come from the untargeted fields below.
		/// </summary>
		[IgnoreTargetedLocalizedSetting(new string[] {"labelAction1", "Text"})]
		static string lsLabelAction1Text = "- Added";
		[IgnoreTargetedLocalizedSetting(new string[] {"labelAction2", "Text"})]
		static string lsLabelAction2Text = "- Kept";
		[IgnoreTargetedLocalizedSetting(new string[] {"labelAction3", "Text"})]
		static string lsLabelAction3Text = "- Overwritten with newer";
		[IgnoreTargetedLocalizedSetting(new string[] {"labelAction4", "Text"})]
		static string lsLabelAction4Text = "- Overwritten (changes lost)";
		[IgnoreTargetedLocalizedSetting(new string[] {"labelAction5", "Text"})]
		static string lsLabelAction5Text = "- Removed from destination";
		[TargetedLocalizedSetting(new string[] {"radioButtonAddNewFiles", "Text"})]
		static string lsRadioButtonAddNewFilesText = "&Add new files only (don't overwrite anything)";
		[TargetedLocalizedSetting(new string[] {"radioButtonUpdateCopy", "Text"})]
		static string lsRadioButtonUpdateCopyText = "Add &new files and only overwrite if newer";
		[TargetedLocalizedSetting(new string[] {"radioButtonMirror", "Text"})]
		static string lsRadioButtonMirrorText = "1:1 &Mirror";
		[TargetedLocalizedSetting(new string[] {"buttonOK", "Text"})]
		static string lsButtonOKText = "OK";
		[TargetedLocalizedSetting(new string[] {"labelText", "Text"})]
		static string lsLabelTextText = "{0} is not empty. How to overwrite its content?";
		/// <summary>
		/// These static strings are shared by every instance and assigned to the labels at run time
		/// by SetExampleTexts and the UpdateExample methods. Changing one alters the preview for
		/// each option that uses it.
		/// </summary>
		[LocalizedSetting] static string lsAdded = "- Added";
		[LocalizedSetting] static string lsOverwritten = "- Overwritten with newer";
		[LocalizedSetting] static string lsKept = "- Kept";
		[LocalizedSetting] static string lsRemoved = "- Removed from destination";
		/// <summary>
		/// Only the Mirror preview uses this, on row 4.
		/// </summary>
		[LocalizedSetting] static string lsOverwrittenChangesLost = "- Overwritten (all changes lost)";
		/// <summary>
		/// Only the update-copy preview uses this, on row 4.
		/// </summary>
		[LocalizedSetting] static string lsNewerIsChosen = "- Overwritten if newer (changes may be lost)";
		#endregion
	}
}
