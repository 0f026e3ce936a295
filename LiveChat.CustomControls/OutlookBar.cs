using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A navigation bar: the section buttons stand at the bottom, the selected section's content
    /// fills the rest. The toggle at the top collapses the content (Collapsed) and brings it back
    /// (Expanded).
    /// </summary>
    public class OutlookBar : TabControl
    {
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded", typeof(bool), typeof(OutlookBar), new FrameworkPropertyMetadata(true, OnIsExpandedChanged));

        public static readonly DependencyProperty IsButtonSplitterVisibleProperty = DependencyProperty.Register(
            "IsButtonSplitterVisible", typeof(bool), typeof(OutlookBar), new FrameworkPropertyMetadata(true));

        public event RoutedEventHandler Collapsed;
        public event RoutedEventHandler Expanded;
        public event RoutedPropertyChangedEventHandler<OutlookSection> SelectedSectionChanged;

        static OutlookBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OutlookBar), new FrameworkPropertyMetadata(typeof(OutlookBar)));
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public bool IsButtonSplitterVisible
        {
            get { return (bool)GetValue(IsButtonSplitterVisibleProperty); }
            set { SetValue(IsButtonSplitterVisibleProperty, value); }
        }

        public IList<OutlookSection> Sections
        {
            get { return Items.OfType<OutlookSection>().ToList(); }
        }

        public OutlookSection SelectedSection
        {
            get { return SelectedItem as OutlookSection; }
            set { SelectedItem = value; }
        }

        public int SelectedSectionIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is OutlookSection;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new OutlookSection();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedSectionChanged != null)
            {
                OutlookSection oldSection = e.RemovedItems.Count > 0 ? e.RemovedItems[0] as OutlookSection : null;
                SelectedSectionChanged(this, new RoutedPropertyChangedEventArgs<OutlookSection>(oldSection, SelectedSection));
            }
        }

        private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OutlookBar bar = (OutlookBar)d;
            RoutedEventHandler handler = (bool)e.NewValue ? bar.Expanded : bar.Collapsed;
            if (handler != null)
            {
                handler(bar, new RoutedEventArgs());
            }
        }
    }
}
