/*
 * Exports one pulse histogram measurement to files that share a base name chosen in a save dialog.
 * It always writes a statistics CSV, a histogram-bins CSV and a PNG of the plot, and it writes a
 * raw-values CSV only when the request asks for it. Each CSV starts with a header row. Every data
 * row repeats the timestamp and unit. Numbers use the invariant culture, so decimals always use a
 * point and stay separate from the comma delimiter.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Wpf;
using TellaRio.Model.Export;

namespace TellaRio.Services.Export
{ 
    public class CsvPngExportService : IExportService
    {
        /// <summary>
        /// Export loaded data into 4 separated file (statistics, histogram, raw values, plot png).
        /// </summary>
        public void Export(ExportRequest request)
        {
            var dlg = new SaveFileDialog
            {
                Title = "Export (CSV + PNG)",
                Filter = "CSV (*.csv)|*.csv",
                FileName = "PulseHistogram_" + request.Timestamp.ToString("yyyyMMdd_HHmmss") + "_statistics.csv"
            };

            // A cancelled or closed dialog returns false or null, and then nothing is written.
            if (dlg.ShowDialog() != true)
                return;

            var statsPath = dlg.FileName;
            var baseDir = Path.GetDirectoryName(statsPath)!;
            var baseName = Path.GetFileNameWithoutExtension(statsPath);

            // The suffix is removed so the sibling files share one stem. For example,
            // "PulseHistogram_20240101_120000_statistics.csv" gives
            // "PulseHistogram_20240101_120000", and then "..._histogram_bins.csv",
            // "..._raw_values.csv" and "..._plot.png".
            if (baseName.EndsWith("_statistics", StringComparison.OrdinalIgnoreCase))
                baseName = baseName.Substring(0, baseName.Length - "_statistics".Length);

            var histPath = Path.Combine(baseDir, baseName + "_histogram_bins.csv");
            var rawPath = Path.Combine(baseDir, baseName + "_raw_values.csv");
            var pngPath = Path.Combine(baseDir, baseName + "_plot.png");

            // UTF8Encoding(true) writes a byte-order mark. The false argument overwrites any
            // existing file rather than appending to it.
            using (var sw = new StreamWriter(statsPath, false, new UTF8Encoding(true)))
                WriteStatisticsCsv(sw, request);

            using (var sw = new StreamWriter(histPath, false, new UTF8Encoding(true)))
                WriteHistogramBinsCsv(sw, request);

            // When raw values are excluded, no raw-values file is created, and an existing file at
            // that path is left untouched.
            if (request.IncludeRawValues)
            {
                using (var sw = new StreamWriter(rawPath, false, new UTF8Encoding(true)))
                    WriteRawValuesCsv(sw, request);
            }

            // File.Create creates or truncates the PNG before the export runs. With a null plot
            // model, ExportPlotToPng returns at once and the file stays empty.
            using (var fs = File.Create(pngPath))
                ExportPlotToPng(fs, request.PlotModel, 1400, 800);
        }

        private static void WriteStatisticsCsv(StreamWriter w, ExportRequest r)
        {
            var ci = CultureInfo.InvariantCulture;

            // The header names must stay in the same order as the values concatenated in the data
            // row below.
            w.WriteLine("Timestamp,Unit,BinCount,LaserCalFactor,Mean,Rms,Sigma,Min,Max,PulseCounts,RSD_Percent,RangeDivMeanDivSigma");

            w.WriteLine(
                r.Timestamp.ToString("yyyy-MM-dd HH:mm:ss") + "," +
                Escape(r.Unit) + "," +
                r.BinCount.ToString() + "," +
                r.LaserCalFactor.ToString(ci) + "," +
                r.Stats.Mean.ToString(ci) + "," +
                r.Stats.Rms.ToString(ci) + "," +
                r.Stats.Sigma.ToString(ci) + "," +
                r.Stats.Min.ToString(ci) + "," +
                r.Stats.Max.ToString(ci) + "," +
                r.Stats.PulseCounts.ToString() + "," +
                r.Stats.RSD.ToString(ci) + "," +
                r.Stats.RangeDivMeanDivSigma.ToString(ci));
        }

        private static void WriteHistogramBinsCsv(StreamWriter w, ExportRequest r)
        {
            var ci = CultureInfo.InvariantCulture;

            w.WriteLine("Timestamp,Unit,BinIndex,BinStart,BinEnd,BinCenter,Count");

            // With no bins the file holds only the header row.
            if (r.HistogramBins == null) return;

            foreach (var b in r.HistogramBins)
            {
                w.WriteLine(
                    r.Timestamp.ToString("yyyy-MM-dd HH:mm:ss") + "," +
                    Escape(r.Unit) + "," +
                    b.BinIndex.ToString() + "," +
                    b.BinStart.ToString(ci) + "," +
                    b.BinEnd.ToString(ci) + "," +
                    b.BinCenter.ToString(ci) + "," +
                    b.Count.ToString());
            }
        }

        private static void WriteRawValuesCsv(StreamWriter w, ExportRequest r)
        {
            var ci = CultureInfo.InvariantCulture;

            w.WriteLine("Timestamp,Unit,Index,Value");

            if (r.RawValues == null) return;

            // Index is the zero-based position of the value in the RawValues array.
            for (int i = 0; i < r.RawValues.Length; i++)
            {
                w.WriteLine(
                    r.Timestamp.ToString("yyyy-MM-dd HH:mm:ss") + "," +
                    Escape(r.Unit) + "," +
                    i.ToString() + "," +
                    r.RawValues[i].ToString(ci));
            }
        }

        private static string Escape(string s)
        {
            // A null or empty unit becomes an empty field.
            if (string.IsNullOrEmpty(s)) return "";
            // A field containing a comma, quote or line break is wrapped in quotes, and each quote
            // is doubled. For example, a"b,c becomes "a""b,c".
            if (s.Contains(",") || s.Contains("\"") || s.Contains("\n") || s.Contains("\r"))
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            return s;
        }

        private static void ExportPlotToPng(Stream target, PlotModel? model, int width, int height)
        {
            if (model == null) return;

            // The lock on SyncRoot keeps the temporary background change and the render from
            // interleaving with other code that locks the same model.
            lock (model.SyncRoot)
            {
                var png = new PngExporter { Width = width, Height = height };
                var oldBg = model.Background;

                try
                {
                    // The export is forced onto a white background, and the finally block restores
                    // the original even if Export throws.
                    model.Background = OxyPlot.OxyColors.White;
                    png.Export(model, target);
                }
                finally
                {
                    model.Background = oldBg;
                }
            }
        }
    }
}
