/*
 * One measured value together with the time it was taken.
 */
using System;

namespace TellaRio.ViewModels
{
    public class MeasureModel
    {
        public DateTime DateTime { get; set; }
        public double Value { get; set; }
    }
}
