/*
 * Exposes the shared SystemStatus object, looked up again through its singleton accessor on every
 * read of the property, so the class keeps no state of its own.
 */
using TellaRio.Mediator.Subscriber;
using TellaRio.Source;
using System.ComponentModel;

namespace TellaRio.ViewModels
{
    class StatusBitViewerViewModel
    {
        //-== Eventhandlers ==-\\

        #region Event handlers     
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        //properties
        #region Properties
        public SystemStatus SystemStatus => SingletonSystemStatus.GetSystemStatusInstance();
        #endregion
        public StatusBitViewerViewModel()
        {
        }
    }

}
