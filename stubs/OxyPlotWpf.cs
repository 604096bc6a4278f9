// Stand-in for the OxyPlot.Wpf library (not served here): PlotView shows its model as a picture
// rendered by OxyPlot.SkiaSharp, and PngExporter hands on to OxyPlot.SkiaSharp's exporter.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    /// <summary>Writes a plot model as a PNG picture.</summary>
    public class PngExporter
    {
        public int Width { get; set; } = 600;
        public int Height { get; set; } = 400;

        public void Export(IPlotModel model, Stream stream)
        {
            new OxyPlot.SkiaSharp.PngExporter { Width = Width, Height = Height }.Export(model, stream);
        }
    }

    /// <summary>Shows a plot model; the model's InvalidatePlot redraws it.</summary>
    public class PlotView : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(PlotModel), typeof(PlotView),
            new PropertyMetadata(null, (d, e) => ((PlotView)d).OnModelChanged((PlotModel)e.OldValue, (PlotModel)e.NewValue)));

        private ImageSource _picture;

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public PlotModel ActualModel => Model;
        Model IView.ActualModel => Model;
        /// <summary>
        /// There is no controller, so mouse and key interaction such as zooming, panning and the
        /// tracker does not exist here, unlike the library's PlotView.
        /// </summary>
        public IController ActualController => null;
        public OxyRect ClientArea => new OxyRect(0, 0, ActualWidth, ActualHeight);

        private void OnModelChanged(PlotModel oldModel, PlotModel newModel)
        {
            ((IPlotModel)oldModel)?.AttachPlotView(null);
            ((IPlotModel)newModel)?.AttachPlotView(this);
            InvalidatePlot();
        }

        /// <summary>Renders the model at the view's size, on the UI thread.</summary>
        public void InvalidatePlot(bool updateData = true)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var model = Model;
                int width = (int)ActualWidth, height = (int)ActualHeight;
                if (model == null || width <= 0 || height <= 0)
                {
                    _picture = null;
                }
                else
                {
                    using var png = new MemoryStream();
                    lock (model.SyncRoot)
                        new PngExporter { Width = width, Height = height }.Export(model, png);
                    png.Position = 0;
                    var picture = new BitmapImage();
                    picture.BeginInit();
                    picture.CacheOption = BitmapCacheOption.OnLoad;
                    picture.StreamSource = png;
                    picture.EndInit();
                    picture.Freeze();
                    _picture = picture;
                }
                InvalidateVisual();
            }));
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            InvalidatePlot(false);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_picture != null)
                drawingContext.DrawImage(_picture, new Rect(RenderSize));
        }

        /// <summary>
        /// These tracker and zoom-rectangle calls do nothing here. The library's PlotView draws
        /// both.
        /// </summary>
        public void HideTracker() { }
        public void HideZoomRectangle() { }
        public void SetClipboardText(string text) => Clipboard.SetText(text);
        public void ShowTracker(TrackerHitResult trackerHitResult) { }
        public void ShowZoomRectangle(OxyRect rectangle) { }
        public void SetCursorType(CursorType cursorType) { }
    }
}
