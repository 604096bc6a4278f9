/*
 * Holds a set of float statistics and one integer count as properties that a data-binding view can
 * observe. Nothing is computed here: each value is stored exactly as a caller assigns it, with no
 * range checks and no consistency checks between fields, so Min can end up above Max if a caller
 * sets them that way. Every setter writes its backing field and then calls RaisePropertyChanged,
 * which names the changed property so that listeners refresh only that property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TellaRio.Model.Common
{
    public class StatisticDataModel : INotifyPropertyChanged
    {
        private float _mean;
        private float _rms;
        private float _max;
        private float _min;
        private float _sigma;
        private float _rsd;
        private float _rangeDivMeanDivSigma;
        private float _pulsesMean2cnd2end;
        private float _pulsesMean2cnd2endCumulativeOverAll;
        private float _firstPulse;
        private float _firstPulseMeanCumulativeOverAll;
        private float _firstPulseRelFault;
        private int _pulseCounts;
        /// <summary>
        /// The event stays null until something subscribes, which is why it is invoked with the
        /// null-conditional operator.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName makes the compiler pass the calling property's name, so each setter
        /// calls this with no argument; a call from anywhere other than a property must pass the
        /// name explicitly.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            // An empty name would tell binding listeners that every property changed, so it is
            // dropped rather than raised.
            if (!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        public int PulseCounts
        {
            get
            {
                return _pulseCounts;
            }
            set
            {
                // The event fires on every assignment, even when the new value equals the old one,
                // so listeners can see repeated notifications.
                _pulseCounts = value;
                RaisePropertyChanged();
            }
        }
        public float Mean
        {
            get
            {
                return _mean;
            }
            set
            {
                _mean = value;
                RaisePropertyChanged();
            }
        }
        public float Rms
        {
            get
            {
                return _rms;
            }
            set
            {
                _rms = value;
                RaisePropertyChanged();
            }
        }
        public float Max
        {
            get
            {
                return _max;
            }
            set
            {
                _max = value;
                RaisePropertyChanged();
            }
        }
        public float Min
        {
            get
            {
                return _min;
            }
            set
            {
                _min = value;
                RaisePropertyChanged();
            }
        }
        public float Sigma
        {
            get
            {
                return _sigma;
            }
            set
            {
                _sigma = value;
                RaisePropertyChanged();
            }
        }

        public float RSD
        {
            get
            {
                return _rsd;
            }
            set
            {
                _rsd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This value is not derived from Max, Min, Mean or Sigma; a caller that changes those
        /// inputs must assign it too.
        /// </summary>
        public float RangeDivMeanDivSigma
        {
            get
            {
                return _rangeDivMeanDivSigma;
            }
            set
            {
                _rangeDivMeanDivSigma = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The property is spelled with a capital L in "ALl", unlike its field, and bindings must
        /// use this exact spelling or they will not resolve.
        /// </summary>
        public float PulsesMean2cnd2endCumulativeOverALl
        {
            get
            {
                return _pulsesMean2cnd2endCumulativeOverAll;
            }
            set
            {
                _pulsesMean2cnd2endCumulativeOverAll = value;
                RaisePropertyChanged();
            }
        }
        public float PulsesMean2cnd2end
        {
            get
            {
                return _pulsesMean2cnd2end;
            }
            set
            {
                _pulsesMean2cnd2end = value;
                RaisePropertyChanged();
            }
        }
        public float FirstPulseMeanCumulativeOverAll
        {
            get
            {
                return _firstPulseMeanCumulativeOverAll;
            }
            set
            {
                _firstPulseMeanCumulativeOverAll = value;
                RaisePropertyChanged();
            }
        }
        public float FirstPulse
        {
            get
            {
                return _firstPulse;
            }
            set
            {
                _firstPulse = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// This value is stored as given and is not recalculated from FirstPulse or
        /// FirstPulseMeanCumulativeOverAll, so updating either of them leaves it unchanged.
        /// </summary>
        public float FirstPulseRelFault
        {
            get
            {
                return _firstPulseRelFault;
            }
            set
            {
                _firstPulseRelFault = value;
                RaisePropertyChanged();
            }
        }
    }


}
