/*
 * Drives a WizardControl with two recording steps that share one calls list, and clicks its
 * private Next and Back buttons found by reflection. The expected trace shows each step
 * initialized only on first display, a move reporting lost on the old step before got on the new,
 * and QueryMoveNext asked only on Next. Finish is raised only when the last step's query returns
 * true. With buttons enabled, Back stays off on the first step.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using global::WelmeVio.Windows.Forms.Wizard;
using Xunit;

namespace Tests.WelmeVio
{
	public class WizardControlTests
	{
		private class Step : WizardStep
		{
			public readonly List<string> Calls;
			public bool MayMoveNext = true;

			public Step(string name, List<string> calls)
			{
				StepName = name;
				Calls = calls;
			}

			public override void WizardInitialize() { Calls.Add(StepName + " initialize"); }
			public override void WizardGotFocus(WizardAction action) { Calls.Add(StepName + " got " + action); }
			public override void WizardLostFocus(WizardAction action) { Calls.Add(StepName + " lost " + action); }
			public override bool QueryMoveNext() { Calls.Add(StepName + " query"); return MayMoveNext; }
		}

		private static Button Button(WizardControl wizard, string name)
		{
			// Reads private fields by name, so renaming nextButton or backButton in WizardControl
			// breaks these tests.
			return (Button)typeof(WizardControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
		}

		[Fact]
		public void StepsInitializeOnceNextOnTheLastFinishesAndButtonsEnabledKeepsBackOffOnTheFirst()
		{
			List<string> calls = new List<string>();
			WizardControl wizard = new WizardControl();
			Step last = new Step("B", calls) { MayMoveNext = false };
			wizard.AddStep(new Step("A", calls));
			wizard.AddStep(last);
			int finished = 0;
			wizard.Finish += delegate { finished++; };
			wizard.Ready();
			wizard.ButtonsEnabled = false;
			// Turning buttons off and on again must not enable Back while the first step is shown.
			wizard.ButtonsEnabled = true;
			Assert.False(Button(wizard, "backButton").Enabled);
			Assert.True(Button(wizard, "nextButton").Enabled);

			Button(wizard, "nextButton").PerformClick();
			Button(wizard, "backButton").PerformClick();
			Button(wizard, "nextButton").PerformClick();
			// B refuses, so this click and the next add only "B query" with no lost, got or
			// Finish.
			Button(wizard, "nextButton").PerformClick();
			Assert.Equal(0, finished);
			last.MayMoveNext = true;
			Button(wizard, "nextButton").PerformClick();
			Assert.Equal(1, finished);
			// Trace: Next A→B queries A; Back B→A asks nothing; Next A→B queries A again without a
			// second "B initialize"; the two refused Nexts on B each add "B query". The final
			// accepted query raises Finish, so the list ends there.
			Assert.Equal(new[] { "A initialize", "A got Next", "A query", "A lost Next", "B initialize", "B got Next", "B lost Back", "A got Back",
				"A query", "A lost Next", "B got Next", "B query", "B query" }, calls);
		}
	}
}
