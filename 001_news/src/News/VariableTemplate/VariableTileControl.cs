/*
 * Lets a grid view give each tile its own size: as each item's container is prepared, the item's
 * column and row spans are copied onto that container, where a VariableSizedWrapGrid panel reads
 * them.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;
using News.Common;
using News.Data;

namespace News.VariableTemplate
{
    public class VariableTileControl: GridView
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // This compares exact runtime types, so an item of a subclass of either data type
            // matches neither branch.
            if (item.GetType() == typeof(HubPageDataItem))
            {
                HubPageDataItem data = item as HubPageDataItem;
                element.SetValue(VariableSizedWrapGrid.ColumnSpanProperty, data.ColSpan);
                element.SetValue(VariableSizedWrapGrid.RowSpanProperty, data.RowSpan);
                // The spans are set first, then the usual preparation runs on the same item.
                base.PrepareContainerForItemOverride(element, data);
            }
            else if (item.GetType() == typeof(SemanticDataItem))
            {
                SemanticDataItem sdata = item as SemanticDataItem;
                element.SetValue(VariableSizedWrapGrid.ColumnSpanProperty, sdata.ColSpan);
                element.SetValue(VariableSizedWrapGrid.RowSpanProperty, sdata.RowSpan);
                base.PrepareContainerForItemOverride(element, sdata);
            }
           
        }
    }
}
