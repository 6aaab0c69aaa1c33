using System;
using System.Windows.Forms;

namespace WelmeVio.Windows.Forms.Wizard
{
	/// <summary>
	/// A page of a wizard. It is initialized when first shown, told when it gains and loses focus,
	/// and asked before the wizard moves on; it may ask for buttons to be enabled or disabled.
	/// </summary>
	public class WizardStep : UserControl
	{
		internal event Action<WizardAction[], bool> RequestButtons;

		public string StepName { get; set; }

		public virtual void WizardInitialize()
		{
		}

		public virtual void WizardGotFocus(WizardAction action)
		{
		}

		public virtual void WizardLostFocus(WizardAction action)
		{
		}

		public virtual bool QueryMoveNext()
		{
			return true;
		}

		protected void OnRequestButtonsEnable(WizardAction[] actions)
		{
			if (RequestButtons != null)
				RequestButtons(actions, true);
		}

		protected void OnRequestButtonsDisable(WizardAction[] actions)
		{
			if (RequestButtons != null)
				RequestButtons(actions, false);
		}
	}
}
