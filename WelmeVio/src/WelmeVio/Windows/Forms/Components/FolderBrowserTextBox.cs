/*
 * A text box filling the control sits beside a Browse button docked right. Text reads and writes
 * the text box, so typed and chosen folders share one value. Browse copies FolderBrowser's Path
 * into it only when Show returns true.
 */
using System;
using System.Windows.Forms;
using WelmeVio.IO;

namespace WelmeVio.Windows.Forms.Components
{
	/// <summary>
	/// A folder path typed in, or chosen with the Browse button.
	/// </summary>
	public class FolderBrowserTextBox : UserControl
	{
		private readonly TextBox textBox = new TextBox();
		private readonly Button button = new Button();
		private bool useShortButtonName;

		public FolderBrowserTextBox()
		{
			button.Dock = DockStyle.Right;
			button.Width = 80;
			button.Text = "&Browse...";
			button.Click += Browse;
			textBox.Dock = DockStyle.Fill;
			// Added first, the text box is docked last, so it fills what the right-docked button
			// leaves.
			Controls.Add(textBox);
			Controls.Add(button);
			Height = textBox.Height;
		}

		public string BrowserMessage { get; set; }

		public SpecialFolderType StartFolder { get; set; }

		public bool SetButtonVisible
		{
			get { return button.Visible; }
			set { button.Visible = value; }
		}

		public bool UseShortButtonName
		{
			get { return useShortButtonName; }
			set
			{
				useShortButtonName = value;
				button.Text = value ? "..." : "&Browse...";
				// The width drops from 80 to 30 to fit the short "..." text.
				button.Width = value ? 30 : 80;
			}
		}

		public override string Text
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		private void Browse(object sender, EventArgs e)
		{
			FolderBrowser browser = new FolderBrowser(StartFolder, BrowserMessage, 0);
			if (browser.Show(this))
				textBox.Text = browser.Path;
		}
	}
}
