// Compile-only stand-in for Xceed's DataGrid for WPF: the XAML namespace that part 012's
// ViewCard.xaml maps as xcdg. Nothing here runs a grid.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid.Views")]
