/*
 * Supplies the Xceed grid with a GroupConfiguration for each group. A null group is passed to the
 * base selector, and any other group receives a new, default GroupConfiguration.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.DataGrid;

public class ViewGroupConfigurationSelector : GroupConfigurationSelector
{
    /// <summary>
    /// Used only to look up resources; FindResource searches from this grid up through its element
    /// tree and then the application resources.
    /// </summary>
    private DataGridControl grid;

    public ViewGroupConfigurationSelector(DataGridControl grid)
    {
        this.grid = grid;
    }

    public override GroupConfiguration SelectGroupConfiguration(int groupLevel, CollectionViewGroup collectionViewGroup, GroupDescription groupDescription)
    {
        if (collectionViewGroup == null)
            return base.SelectGroupConfiguration(groupLevel, collectionViewGroup, groupDescription);

        GroupConfiguration groupConfiguration = new GroupConfiguration();

		DataTemplate header = new DataTemplate();
		// The header's visual tree is a horizontal StackPanel holding one TextBlock with fixed
		// text and a left margin of 3 units.
		FrameworkElementFactory headerPanel = new FrameworkElementFactory(typeof(StackPanel));
		headerPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
		FrameworkElementFactory headerText = new FrameworkElementFactory(typeof(TextBlock));
		headerText.SetValue(TextBlock.TextProperty, "Test description");
		headerText.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 0, 0, 0));
		headerPanel.AppendChild(headerText);
		header.VisualTree = headerPanel;

		DataTemplate headerDetail = new DataTemplate();
		FrameworkElementFactory headerDetailPanel = new FrameworkElementFactory(typeof(StackPanel));
		headerDetailPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
		FrameworkElementFactory headerDetailText = new FrameworkElementFactory(typeof(TextBlock));
		headerDetailText.SetValue(TextBlock.TextProperty, "Test description");
		headerDetailText.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 0, 0, 0));
		headerDetailPanel.AppendChild(headerDetailText);
		headerDetail.VisualTree = headerDetailPanel;

		// FindResource throws ResourceReferenceKeyNotFoundException when "aggregatedGroupHeader"
		// is not found. That key must therefore exist in the grid's resource scope whenever a
		// non-null group is configured.
		var headerTemplateAggregated = grid.FindResource("aggregatedGroupHeader") as DataTemplate;

        return groupConfiguration;
        
    }
}
