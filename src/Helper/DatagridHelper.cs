/*
 * Mouse-driven editing helpers for WPF DataGrids, called from event handlers with the sender
 * passed in. Hovering a cell makes it the grid's current cell, starts editing and focuses its
 * content. Leaving a containing Grid commits pending edits in every DataGrid found beneath it and
 * clears keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TellaRio.Helpers;

namespace TellaRio.Helper
{
    public class DatagridHelper
    {
        public static void ActivateCellbyHover(object sender, MouseEventArgs e)
        {
            var dataGrid = sender as DataGrid;

            if (dataGrid != null)
            {
                // Returns early while a TextBox has keyboard focus, so hovering elsewhere does not
                // pull focus away from text being typed.
                if (Keyboard.FocusedElement is System.Windows.Controls.TextBox)
                {
                    return;
                }

                var mousePosition = e.GetPosition(dataGrid);
                var testResult = VisualTreeHelper.HitTest(dataGrid, mousePosition);
                if (testResult == null)
                {

                    return;
                }

                // The hit element is often a part drawn inside the cell, so FindParent is used and
                // the code goes on only when it yields a DataGridCell.
                if (VisualTreeHelperExtensions.FindParent<DataGridCell>(testResult.VisualHit) is DataGridCell cell)
                {
                    if (cell.IsVisible)
                    {
                        // Setting the CurrentCell of the DataGrid starts editing on the cell under the cursor.
                        var column = cell.Column;
                        var rowItem = cell.DataContext;
                        dataGrid.CurrentCell = new DataGridCellInfo(rowItem, column);

                        if (!cell.IsEditing)
                        {
                            dataGrid.BeginEdit();
                        }

                        // Focusing the cell's content after BeginEdit moves keyboard input into
                        // the element the cell now shows for editing.
                        if (cell.Content is FrameworkElement rootInCell)
                        {

                            rootInCell.Focus();
                            Keyboard.Focus(rootInCell);
                        }
                    }
                }
            }
        }

        public static void DeactivateAllDatagridCellsByLeave(object sender)
        {
            var grid = sender as System.Windows.Controls.Grid;

            if (grid != null)
            {
                // Nothing is done while the pointer is still over the Grid or any element inside
                // it, since IsMouseOver covers those.
                if (grid.IsMouseOver)
                {
                    return;
                }
                var dataGrids = VisualTreeHelperExtensions.FindChildren<DataGrid>(grid);
                foreach (var dataGrid in dataGrids)
                {
                    // The cell-level commit runs before the row-level one so the edited value
                    // reaches the cell before the row item is committed.
                    dataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                    dataGrid.CommitEdit(DataGridEditingUnit.Row, true);
                    dataGrid.CancelEdit(DataGridEditingUnit.Cell);
                    dataGrid.CancelEdit(DataGridEditingUnit.Row);
                }

                Keyboard.ClearFocus();
            }
        }
    }
}
