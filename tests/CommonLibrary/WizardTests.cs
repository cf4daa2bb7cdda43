/*
 * Checks that wizard navigation follows each step's NextStep and BackStep names, that a
 * BeforeStepChange handler can cancel or redirect a move, and that the finish step raises
 * ReInitApp. Steps are found by Name, and NoNextStep disables Next whenever it is shown.
 */
using System;
using System.Windows.Forms;
using CommonLibrary.BaseForms;
using CommonLibrary.Components.Steps;
using Xunit;

namespace Tests.CommonLibrary
{
    public class WizardTests
    {
        private class NoNextStep : ucStep
        {
            public override void ShowStep()
            {
                GetWizard().wizardControl.btnNext.Enabled = false;
                base.ShowStep();
            }
        }

        [Fact]
        public void NavigationFollowsHandlersAndPages()
        {
            Ui.Run(() =>
            {
                var form = new BaseWizardForm();
                var a = new ucStep { Name = "a", NextStep = "b" };
                var b = new ucStep { Name = "b", BackStep = "a", NextStep = "c" };
                var c = new NoNextStep { Name = "c", BackStep = "b" };
                var finish = new ucFinishStep { Name = "finish" };
                foreach (var step in new ucStep[] { a, b, c, finish }) form.Wizard.AddStep(step);
                form.Show();
                var next = form.Wizard.wizardControl.btnNext;
                var back = form.Wizard.wizardControl.btnBack;

                var cancel = true;
                // The first Next is cancelled, but the handler has already set NextStep to c, so
                // the second Next skips b.
                a.BeforeStepChange += (ucStep s, bool isNext, ref bool cancelIt) => { cancelIt = cancel; s.NextStep = "c"; };
                next.PerformClick();
                Assert.Same(a, form.Wizard.CurrentStep);

                cancel = false;
                next.PerformClick();
                Assert.Same(c, form.Wizard.CurrentStep);
                Assert.False(next.Enabled);
                // c's BackStep leads back to b.
                Assert.True(back.Enabled);

                back.PerformClick();
                Assert.Same(b, form.Wizard.CurrentStep);
                // Next is enabled again on b after c disabled it.
                Assert.True(next.Enabled);

                var reInit = 0;
                finish.ReInitApp += (s, e) => reInit++;
                b.NextStep = "finish";
                // The first click moves to finish; the second is expected to raise ReInitApp
                // exactly once.
                next.PerformClick();
                next.PerformClick();
                Assert.Equal(1, reInit);
            });
        }
    }
}
