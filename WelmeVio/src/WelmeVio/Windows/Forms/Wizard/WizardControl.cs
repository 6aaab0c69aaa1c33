/*
 * Shows registered WizardStep pages one at a time in a panel, beside a disabled side bar of step
 * names and above a Back, Next and Cancel row. AddStep must come before Ready, which shows step 0.
 * Every move goes through Move: the old step loses focus, the new one is shown, buttons and
 * caption are reset, and the step is initialized only on its first showing before it gains focus.
 * Next first asks the step's QueryMoveNext, and on the last step raises Finish instead of moving.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelmeVio.Windows.Forms.Wizard
{
	/// <summary>
	/// Shows a wizard's steps one at a time, with Back, Next (Finish on the last step) and Cancel,
	/// and a side bar of the step names.
	/// </summary>
	public class WizardControl : UserControl
	{
		public event FinishHandler Finish;
		public event CloseHandler Close;

		private readonly List<WizardStep> steps = new List<WizardStep>();
		private readonly List<WizardStep> initialized = new List<WizardStep>();
		private readonly ListBox sideBar = new ListBox();
		private readonly Panel stepPanel = new Panel();
		private readonly Button backButton = new Button();
		private readonly Button nextButton = new Button();
		private readonly Button cancelButton = new Button();
		/// <summary>
		/// Stays -1 until Ready runs, so the first Move skips WizardLostFocus.
		/// </summary>
		private int current = -1;

		public WizardControl()
		{
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			cancelButton.Text = "Cancel";
			nextButton.Text = "Next >";
			backButton.Text = "< Back";
			// With right-to-left flow the first control added sits rightmost, so the row reads
			// Back, Next, Cancel from left to right.
			buttons.Controls.AddRange(new Control[] { cancelButton, nextButton, backButton });
			sideBar.Dock = DockStyle.Left;
			sideBar.Width = 120;
			sideBar.Enabled = false;
			stepPanel.Dock = DockStyle.Fill;
			// The control added last is docked first, so the button row and side bar take their
			// edges and the Fill panel gets what is left.
			Controls.Add(stepPanel);
			Controls.Add(sideBar);
			Controls.Add(buttons);
			backButton.Click += delegate { Move(current - 1, WizardAction.Back); };
			nextButton.Click += delegate { MoveNext(); };
			cancelButton.Click += delegate { if (Close != null) Close(); };
		}

		public bool AllowMouseBack { get; set; }

		public bool SideBarVisible
		{
			get { return sideBar.Visible; }
			set { sideBar.Visible = value; }
		}

		public bool NextButtonEnabled
		{
			set { nextButton.Enabled = value; }
		}

		public bool ButtonsEnabled
		{
			set
			{
				nextButton.Enabled = cancelButton.Enabled = value;
				// Back stays disabled on the first step, even when the buttons are enabled.
				backButton.Enabled = value && current > 0;
			}
		}

		public void AddStep(WizardStep step)
		{
			steps.Add(step);
			sideBar.Items.Add(step.StepName ?? "");
			// A step can switch any of the three buttons with this, but Move turns Back, Next and
			// Cancel back on at every move.
			step.RequestButtons += delegate(WizardAction[] actions, bool enable)
			{
				foreach (WizardAction action in actions)
					ButtonOf(action).Enabled = enable;
			};
		}

		/// <summary>
		/// Shows the first step.
		/// </summary>
		public void Ready()
		{
			Move(0, WizardAction.Next);
		}

		private Button ButtonOf(WizardAction action)
		{
			return action == WizardAction.Back ? backButton : action == WizardAction.Next ? nextButton : cancelButton;
		}

		private void MoveNext()
		{
			// If the step refuses, the wizard stays on it and Finish is not raised.
			if (!steps[current].QueryMoveNext())
				return;
			if (current == steps.Count - 1)
			{
				if (Finish != null)
					Finish();
				return;
			}
			Move(current + 1, WizardAction.Next);
		}

		/// <summary>
		/// The step loses focus, the next is shown, initialized the first time, and gains focus.
		/// </summary>
		private void Move(int step, WizardAction action)
		{
			if (current >= 0)
				steps[current].WizardLostFocus(action);
			current = step;
			WizardStep shown = steps[step];
			stepPanel.Controls.Clear();
			shown.Dock = DockStyle.Fill;
			stepPanel.Controls.Add(shown);
			sideBar.SelectedIndex = step;
			backButton.Enabled = step > 0;
			nextButton.Enabled = cancelButton.Enabled = true;
			nextButton.Text = step == steps.Count - 1 ? "Finish" : "Next >";
			// A step is initialized only once, so going Back and then Next again does not call
			// WizardInitialize a second time.
			if (!initialized.Contains(shown))
			{
				initialized.Add(shown);
				shown.WizardInitialize();
			}
			shown.WizardGotFocus(action);
		}
	}
}
