/*
 * Defines a bindable option item for building nested option lists. Each option carries a label,
 * checked and enabled state and several flags that raise PropertyChanged for binding. It owns two
 * collections of child options, one for a first level and one for a second level. It also holds
 * three slots typed as the outer container class, which itself carries no data.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TellaRio.Model
{
    /// <summary>
    /// Has no members besides its empty constructor and the nested TriggerOption type.
    /// </summary>
    public class ExplorerDashboardModel
    {

        public ExplorerDashboardModel()
        {

        }

        public class TriggerOption : INotifyPropertyChanged
        {

            private bool _isChecked;
            private bool _isEnabled;
            private bool _isMainFeature;
            private string _labelName;
            private bool _hasSubMode;
            private bool _isNotSupported;
            /// <summary>
            /// Name is a plain auto-property without notification, while LabelName notifies on
            /// change.
            /// </summary>
            public string Name { get; set; }
            public string LabelName 
            { 
                get => _labelName;
                set {
                    // Strings compare by value, so setting the same text twice raises only one
                    // event.
                    if (_labelName != value)
                    {
                        _labelName = value;
                        OnPropertyChanged(nameof(LabelName));
                    } 
                }
            }
            /// <summary>
            /// Unlike the other setters, this one raises PropertyChanged on every assignment, so
            /// writing the current value again still reaches listeners.
            /// </summary>
            public bool IsChecked
            {
                get => _isChecked;
                set
                {
                    _isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
            public bool IsEnabled
            {
                get => _isEnabled;
                set
                {
                    if (_isEnabled != value)
                    {
                        _isEnabled = value;
                        OnPropertyChanged(nameof(IsEnabled));
                    }
                }
            }

            public bool IsMainFeature
            {
                get => _isMainFeature;
                set
                {
                    if (_isMainFeature != value)
                    {
                        _isMainFeature = value;
                        OnPropertyChanged(nameof(IsMainFeature));
                    }
                }
            }

            public bool HasSubMode
            {
                get => _hasSubMode;
                set
                {
                    if (_hasSubMode != value)
                    {
                        _hasSubMode = value;
                        OnPropertyChanged(nameof(HasSubMode));
                    }
                }
            }

            public bool IsNotSupported
            {
                get => _isNotSupported;
                set
                {
                    if (_isNotSupported != value)
                    {
                        _isNotSupported = value;
                        OnPropertyChanged(nameof(IsNotSupported));
                    }
                }
            }

            /// <summary>
            /// Back SubTriggerOption1, SubTriggerOption2 and SubSubTriggerOption1; their setters
            /// compare by reference, so only a different instance raises a notification.
            /// </summary>
            private ExplorerDashboardModel _sub1Lv1;
            private ExplorerDashboardModel _sub2Lv1;
            private ExplorerDashboardModel _sub1Lv2;
            private bool _isPlaceHolder;

            public ExplorerDashboardModel SubTriggerOption1
            {
                get => _sub1Lv1;
                set
                {
                    if (_sub1Lv1 != value)
                    {
                        _sub1Lv1 = value;
                        OnPropertyChanged(nameof(SubTriggerOption1));
                    }
                }
            }

            public ExplorerDashboardModel SubTriggerOption2
            {
                get => _sub2Lv1;
                set
                {
                    if (_sub2Lv1 != value)
                    {
                        _sub2Lv1 = value;
                        OnPropertyChanged(nameof(SubTriggerOption2));
                    }
                }
            }

            public ExplorerDashboardModel SubSubTriggerOption1
            {
                get => _sub1Lv2;
                set
                {
                    if (_sub1Lv2 != value)
                    {
                        _sub1Lv2 = value;
                        OnPropertyChanged(nameof(SubSubTriggerOption1));
                    }
                }
            }

            /// <summary>
            /// IsPlaceHolder and IsNotSupported are plain notifying flags; setting them does not
            /// change IsEnabled or IsChecked in this class.
            /// </summary>
            public bool IsPlaceHolder
            {
                get => _isPlaceHolder;
                set
                {
                    if (_isPlaceHolder != value)
                    {
                        _isPlaceHolder = value;
                        OnPropertyChanged(nameof(IsPlaceHolder));
                    }
                }
            }


            /// <summary>
            /// Hold child options one and two levels down; both are created in the constructor, and
            /// their setters can replace them without notification.
            /// </summary>
            public ObservableCollection<TriggerOption> SubOptionsLV1 { get; set; }
            public ObservableCollection<TriggerOption> SubOptionsLV2 { get; set; }

            /// <summary>
            /// Creating both lists up front lets callers add children straight away without null
            /// checks.
            /// </summary>
            public TriggerOption()
            {
                SubOptionsLV1 = new ObservableCollection<TriggerOption>();
                SubOptionsLV2 = new ObservableCollection<TriggerOption>();
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Each setter passes nameof explicitly, so the CallerMemberName default is not relied
            /// on here.
            /// </summary>
            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }

}
