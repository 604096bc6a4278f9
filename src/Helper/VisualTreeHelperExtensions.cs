/*
 * Searches run depth-first. FindChild takes the first hit of the lazy FindChildren walk, which
 * yields a match before its own descendants. FindParent starts at the element's parent, so the
 * element itself never counts.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TellaRio.Helper
{
    /// <summary>
    /// Walks the visual tree up to the nearest parent, or down to the first or every child, of a type.
    /// </summary>
    public static class VisualTreeHelperExtensions
    {
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // A null start gives null rather than an exception.
            var parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && parent is not T)
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }

        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            foreach (var child in FindChildren<T>(parent))
                return child;
            return null;
        }

        public static IEnumerable<T> FindChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            // A null parent yields nothing, so FindChild then returns null.
            if (parent == null) yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match) yield return match;
                // The walk still descends below a match, so matches nested inside matches are
                // yielded too.
                foreach (var nested in FindChildren<T>(child))
                    yield return nested;
            }
        }
    }
}
