/*
 * Carries everything one export needs: a time stamp, unit, bin count, calibration factor,
 * statistics, one row per histogram bin, optional raw values and an OxyPlot plot model.
 * HistogramBinRow describes one bin's range, centre and 64-bit count.
 */
using TellaRio.Model.Common;
using System;
using System.Collections.Generic;
using System.Windows;

namespace TellaRio.Model.Export
{
    public class ExportRequest
    {
        public DateTime Timestamp { get; set; }

        public string Unit { get; set; }

        public int BinCount { get; set; }

        public float LaserCalFactor { get; set; }

        public StatisticDataModel Stats { get; set; }

        // One row per histogram bin
        public List<HistogramBinRow> HistogramBins { get; set; }

        // Raw measure values
        public bool      IncludeRawValues { get; set; }
        /// <summary>
        /// Setting IncludeRawValues does not fill or clear this array.
        /// </summary>
        public float[]   RawValues        { get; set; }

        public OxyPlot.PlotModel PlotModel { get; set; }

    }

    public class HistogramBinRow
    {
        public int     BinIndex  { get; set; }
        public float   BinStart  { get; set; }
        public float   BinEnd    { get; set; }
        public float   BinCenter { get; set; }
        public long    Count     { get; set; }
    }
}
