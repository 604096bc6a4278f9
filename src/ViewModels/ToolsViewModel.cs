using CommunityToolkit.Mvvm.ComponentModel;
using TellaRio.Commands;
using TellaRio.Service;
using System.Windows.Input;

namespace TellaRio.ViewModels
{
    public class ToolsViewModel : ViewModelBase
    {
        /// <summary>
        /// This is not checked for null. A null service only fails when a command runs, not at
        /// construction.
        /// </summary>
        private readonly WindowService _windowService;

        private ICommand _OpenBurstFPS_Window;
        /// <summary>
        /// Открытие окна настройки пачек с параметрами
        /// </summary>
        public ICommand OpenBurstFPS_Window
        {
            get => _OpenBurstFPS_Window;
            set => _OpenBurstFPS_Window = value;
        }

        private ICommand _OpenPulseHistogramm_Window;
        /// <summary>
        /// Открытие окна распределения пачек по параметрам
        /// </summary>
        public ICommand OpenPulseHistogramm_Window
        {
            get => _OpenPulseHistogramm_Window;
            set => _OpenPulseHistogramm_Window = value;
        }

        /// <summary>
        /// Конструктор класса. Инициализация начальных параметров
        /// </summary>
        public ToolsViewModel(WindowService windowService)
        {
            // Назначить начальное состояние параметра
            this._windowService = windowService;

            // Both commands are created once here. Their setters raise no change notification, so
            // replacing a command later will not reach controls already bound to the old one.
            OpenBurstFPS_Window = new RelayCommand(OpenBurstAndFpsSetupWindow);
            OpenPulseHistogramm_Window = new RelayCommand(OpenPulseHistogrammWindow);
        }

        /// <summary>
        /// Отрыть окно мастера настройки пачек и FPS
        /// </summary>
        void OpenBurstAndFpsSetupWindow(object obj)
        {
            // The command parameter is ignored, so any CommandParameter set in the view has no
            // effect.
            _windowService.ShowFPSBurstWindow();
        }

        /// <summary>
        /// Отрыть окно анализа параметров пачек
        /// </summary>
        void OpenPulseHistogrammWindow(object obj)
        {
            _windowService.ShowPulseHistogrammWindow();
        }
    }
}
