/*
 * Turns hover help on or off for a whole window: ToolTipEnabledProperty is an attached bool
 * (default true) inherited down the element tree, and every element that receives a new value
 * sets its ToolTipService.IsEnabled to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoCallAssistant
{
    public static class Class_ToolTipBehavior
    {
        public static readonly DependencyProperty ToolTipEnabledProperty = DependencyProperty.RegisterAttached(
            "ToolTipEnabled", typeof(bool), typeof(Class_ToolTipBehavior),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, OnToolTipEnabledChanged));

        private static void OnToolTipEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolTipService.SetIsEnabled(d, (bool)e.NewValue);
        }
    }
}
