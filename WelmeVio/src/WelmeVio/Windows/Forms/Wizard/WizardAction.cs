namespace WelmeVio.Windows.Forms.Wizard
{
	/// <summary>
	/// A move of the wizard, and the button that makes it; Next is also Finish on the last step.
	/// </summary>
	public enum WizardAction
	{
		Back,
		Next,
		Cancel
	}

	public delegate void FinishHandler();

	public delegate void CloseHandler();
}
