/*
 * A user control that exposes a collection of hierarchy elements through the Items dependency
 * property for its XAML to display. When an IntegerTextBox inside it loads with a hierarchy value
 * element as its DataContext, code binds the box's Value two-way to that element's Value.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CalleFen.Platform.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for GrouppedListControl.xaml
    /// </summary>
    public partial class GrouppedListControl : UserControl
    {

        #region Items
        /// <summary>
        /// Registered without metadata, so Items is null until a collection is assigned.
        /// </summary>
        public static DependencyProperty ItemsProperty =
            DependencyProperty.Register(
                "Items", typeof( ObservableCollection<IHierarchyElement> ), typeof( GrouppedListControl ) );
        public ObservableCollection<IHierarchyElement> Items
        {
            get { return ( ObservableCollection<IHierarchyElement> )GetValue( ItemsProperty ); }
            set { SetValue( ItemsProperty, value ); }
        }
        #endregion
        public GrouppedListControl()
        {
            this.InitializeComponent();
        }

        // Если не удается нативно разобраться с привязкой значений потомка ItemsControl-я, используем такую упрощенку:
        private void IntegerTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception thrown while building the binding is swallowed, and the box is left
            // unbound.
            try
            {
                if ( sender is IntegerTextBox && ( sender as IntegerTextBox ).DataContext is IHierarchyValueElement )
                {
                    IntegerTextBox tb = sender as IntegerTextBox;
                    IHierarchyValueElement ve = ( sender as IntegerTextBox ).DataContext as IHierarchyValueElement;
                    Binding binding;
                    binding = new Binding();

                    // An explicit Source ties the binding to this element object, so later changes
                    // to the box's DataContext do not redirect it.
                    binding.Source = ve;
                    binding.Path = new PropertyPath( "Value" );
                    binding.Mode = BindingMode.TwoWay;
                    tb.SetBinding( IntegerTextBox.ValueProperty, binding );
                }
            }
            catch ( Exception )
            {
            }
        }
    }
}
