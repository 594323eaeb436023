/*
 * Picks a WPF DataTemplate for each hierarchy element by looking up resource keys from the
 * container. Group elements get the group template, value elements get a template chosen by their
 * value type, and any other item gets the generic parameter template. The map from value type to
 * resource key is static, built on first use and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CalleFen.Platform.Wpf.Controls
{
    class ConfigFileTemplateSelector : DataTemplateSelector
    {
            private const string GroupTemplateName = "GroupTemplate";
            private const string ParameterTemplateName = "ParameterTemplate";
            
            /// <summary>
            /// Stays null until the Templates getter first runs and fills it.
            /// </summary>
            private static Dictionary<ValueType, string> templates = null;

            private static Dictionary<ValueType, string> Templates
            {
                get
                {
                    if( templates == null )
                    {
                        templates = Initialize();
                    }
                    return templates;
                }
            }

            private static Dictionary<ValueType, string> Initialize()
            {
                return new Dictionary<ValueType, string>
                    {
                        {ValueType.Boolean, "BooleanParameterTemplate"},
                        {ValueType.Integer, "NumericParameterTemplate"},
                        {ValueType.String, "StringParameterTemplate"},
                    };
            }
        #region Переопределение сторонних методов

            /// <summary>
            /// Возвращает DataTemplate для элемента из списка библиотек.
            /// </summary>
            /// <param name="item">Элемент для определения TEMPLATE.</param>
            /// <param name="container">Контейнер, хранящий и управляющий объектом.</param>
            /// <returns>DataTemplate для указанного объекта.</returns>
            public override DataTemplate SelectTemplate( object item, DependencyObject container )
            {
                // Resource lookup goes through the container, so a container that is not a
                // FrameworkElement yields no template at all.
                if( container is FrameworkElement == false )
                {
                    return null;
                }

                FrameworkElement feContainer = container as FrameworkElement;

                // The parameter template is the default and is kept when the item is neither a
                // group nor a value element.
                DataTemplate returnableTemplate =
                    feContainer.TryFindResource( ParameterTemplateName ) as DataTemplate;

                if( item is IHierarchyGroupElement )
                {
                    returnableTemplate = feContainer.TryFindResource( GroupTemplateName ) as DataTemplate;
                }
                else
                    if( item is IHierarchyValueElement )
                    {
                        IHierarchyValueElement element = item as IHierarchyValueElement;
                        // If the type-specific key, such as StringParameterTemplate, is not in
                        // scope, TryFindResource returns null and the ?? tries the parameter
                        // template instead.
                        returnableTemplate =( feContainer.TryFindResource( Templates[ element.ValueType ] )
                                ?? feContainer.TryFindResource( ParameterTemplateName ) ) as DataTemplate;
                    }

                return returnableTemplate;
            }
        #endregion
    }
}
