/*
 * Converts a distance in screen pixels along an OxyPlot axis into the matching distance in data
 * units, measured at a given data value or else at the middle of the axis's screen span.
 */
using OxyPlot.Axes;
using System;

namespace TellaRio.Helper
{
    public static class AxisExtensions
    {
        public static double PixelsToDataDelta(this Axis axis, double pixelDelta, double? aroundDataValue = null)
        {
            if (axis == null)
                throw new ArgumentNullException(nameof(axis));

            bool isHorizontal = axis.Position == AxisPosition.Bottom || axis.Position == AxisPosition.Top;

            double transformedPos = aroundDataValue.HasValue
                ? axis.Transform(aroundDataValue.Value)
                : (isHorizontal
                    ? 0.5 * (axis.ScreenMin.X + axis.ScreenMax.X)
                    : 0.5 * (axis.ScreenMin.Y + axis.ScreenMax.Y));

            // Inverting two screen positions pixelDelta apart gives the data span; on a linear
            // axis at 100 px per unit, 50 px yields 0.5.
            double x1 = axis.InverseTransform(transformedPos);
            double x2 = axis.InverseTransform(transformedPos + pixelDelta);

            return Math.Abs(x2 - x1);
        }
    }
}
