/*
 * Declares a class with only a private constructor, so outside code cannot instantiate it.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
namespace LiveChat.UserControls
{
    public class LCTextRange
    {
        private LCTextRange()
        {
        }
    }
}
