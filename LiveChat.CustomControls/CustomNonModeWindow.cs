using System.Windows.Controls;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A CustomWindow that stands beside the main console, such as a chat taken out of it. Its
    /// title bar also holds an image, a language flag and, in the Small layout, a button that
    /// puts the chat back (OnPushCell).
    /// </summary>
    public class CustomNonModeWindow : CustomWindow
    {
        public Image TitleImage;
        public Image LangImage;
        protected Button PushCellButton;

        /// <summary>
        /// Called by the title bar's push-back button.
        /// </summary>
        public virtual void OnPushCell()
        {
        }

        public override void OnApplyTemplate()
        {
            TitleImage = GetTemplateChild("TitleImage") as Image;
            LangImage = GetTemplateChild("LangImage") as Image;
            PushCellButton = GetTemplateChild("PART_PushCell") as Button;
            if (PushCellButton != null)
            {
                PushCellButton.Click += delegate { OnPushCell(); };
            }
            base.OnApplyTemplate();
        }

        protected override void ApplyLayout()
        {
            base.ApplyLayout();
            SetVisible(PushCellButton, Layout == Layout.Small);
        }
    }
}
