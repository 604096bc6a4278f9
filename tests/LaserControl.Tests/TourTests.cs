/*
 * Tests that the tour manager's steps stay between 0 and 4 and that a reset ends the tour. The
 * test records each step message sent through the shared messenger and whether TourClosed was
 * raised.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using TellaRio.Messages;
using Xunit;

namespace LaserControl.Tests
{
    public class TourTests
    {
        [Fact]
        public void StepsStayWithinTheTourAndResetEndsIt()
        {
            var tour = TourManager.Instance;
            // TourManager.Instance is shared, so the tour starts from a reset.
            tour.ResetSteps();
            var shown = new List<int>();
            var recipient = new object();
            WeakReferenceMessenger.Default.Register<TourStepChangedMessage>(recipient, (r, m) => shown.Add(m.Step));
            bool closed = false;
            tour.TourClosed += (s, e) => closed = true;

            // Previous at step 0 sends no message. Six Next calls send only 1 to 4, because the
            // tour stops at 4. Previous then sends 3, and the reset sends 0 and closes the tour.
            tour.PreviousStep();
            for (int i = 0; i < 6; i++) tour.NextStep();
            tour.PreviousStep();
            tour.ResetSteps();

            Assert.Equal(new[] { 1, 2, 3, 4, 3, 0 }, shown);
            Assert.True(closed);
            // The default messenger is static, so the recipient is unregistered to stop it
            // collecting later messages.
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
        }
    }
}
