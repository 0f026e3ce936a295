using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A button with an arrow beside it: the button raises Click, the arrow opens the
    /// ContextMenu, whose items are also reached as Items.
    /// </summary>
    public class SplitButton : Button
    {
        static SplitButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitButton), new FrameworkPropertyMetadata(typeof(SplitButton)));
        }

        public ItemCollection Items
        {
            get
            {
                if (ContextMenu == null)
                {
                    ContextMenu = new ContextMenu();
                }
                return ContextMenu.Items;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button dropDown = GetTemplateChild("PART_DropDown") as Button;
            if (dropDown != null)
            {
                dropDown.Click += DropDown_Click;
            }
        }

        private void DropDown_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (ContextMenu != null && ContextMenu.Items.Count > 0)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenu.IsOpen = true;
            }
        }
    }
}
