/*
 * Binds a view to a WPF DataGrid. The whole table is refreshed on every update and cursor change,
 * and the grid is hidden when the cursor logic says so. Subclasses fill in initializeColumns and
 * fullUpdateTable.
 */
using System.Windows;
using System.Windows.Controls;

namespace telrara.Views
{
    public abstract class CDataGridView : CCursorView
    {
        protected DataGrid _dataGrid;
        /// <summary>
        /// Controls other than a DataGrid are ignored, and the columns are built each time a grid
        /// is linked.
        /// </summary>
        public override void linkWithControl(object control)
        {
            if (control is DataGrid)
            {
                _dataGrid = control as DataGrid;
                initializeColumns();
            }
        }
        public override void update()
        {
            base.update();
            fullUpdateTable();
        }
        public override void onCursorChanged()
        {
            base.onCursorChanged();
            fullUpdateTable();
        }
        protected override void setControlsVisible(bool isVisible)
        {
            base.setControlsVisible(isVisible);
            
            if(_dataGrid == null) return;
            
            // When called off the UI thread, the method re-posts itself asynchronously to the
            // grid's dispatcher and returns, so the visibility change happens later.
            if(_dataGrid.Dispatcher.CheckAccess() == false)
            {
                _dataGrid.Dispatcher.BeginInvoke(new System.Action<bool>(setControlsVisible), new object[]{isVisible});
                return;
            }
            
            // Hidden keeps the grid's layout space, unlike Collapsed.
            _dataGrid.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;
        }
        
        protected virtual void initializeColumns()
        {
            
        }
        protected virtual void fullUpdateTable()
        {
            
        }
        
        protected void addColumnTooltip(DataGridColumn column, string toolTipText)
        {
            // Replaces any existing cell and header styles on the column with styles that carry
            // only the tooltip.
            Style style_cell = new Style(typeof(DataGridCell));
            style_cell.Setters.Add(new Setter(FrameworkElement.ToolTipProperty, toolTipText));
            column.CellStyle = style_cell;
            
            
            Style style_header = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
            style_header.Setters.Add(new Setter(ToolTipService.ToolTipProperty, toolTipText));
            column.HeaderStyle = style_header;
        }
    }
}
