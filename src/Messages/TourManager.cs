/*
 * Keeps one shared tour position between 0 and 4 and sends each change through the default
 * WeakReferenceMessenger as a TourStepChangedMessage, so listeners need no reference to the
 * manager. NextStep and PreviousStep move one step inside that range and do nothing at its ends.
 * ResetSteps sets 0, which sends a message even when the tour is already at 0, and then raises
 * TourClosed.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;



namespace TellaRio.Messages
{
    public class TourManager
    {
        private static readonly TourManager _instance = new TourManager();
        private int _currentStep = 0;
        private const int TotalSteps = 5;

        public event EventHandler TourClosed;

        public static TourManager Instance => _instance;

        public int CurrentStep
        {
            get => _currentStep;
            private set
            {
                _currentStep = value;
                // Send a strongly–typed message.
                WeakReferenceMessenger.Default.Send(new TourStepChangedMessage(_currentStep));
            }
        }

        public void ResetSteps()
        {
            CurrentStep = 0;
            TourClosed?.Invoke(this, EventArgs.Empty);
        }

        public void NextStep()
        {
            // With five steps the last index is 4, so a call at step 4 changes nothing and sends
            // no message.
            if (_currentStep < TotalSteps - 1)
            {
                CurrentStep++;
            }
        }

        public void PreviousStep()
        {
            if (_currentStep > 0)
            {
                CurrentStep--;
            }
        }


        public int GetCurrentStep()
        {
            return _currentStep;
        }

       
    }

    // Strongly–typed message for TourManager.
    // Other ViewModels can subscribe to this message via WeakReferenceMessenger.

    public class TourStepChangedMessage
    {
        public int Step { get; }
        public TourStepChangedMessage(int step)
        {
            Step = step;
        }
    }

}
