/*
 * A StackPanel that also carries an integer Index, stored as a plain settable value.
 */
using System;
using System.Windows.Controls;

namespace LiveChat.UserControls
{
    public class ContainerPanel : StackPanel
    {
        private int _index;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}
