/*
 * Works out each panel's share of the grid's current rendered width by dividing ActualWidth evenly
 * among the panels in ChildPanels. ChildPanels must be assigned before either computed property is
 * read.
 */
using System.Collections.Generic;
using LiveChat.CustomControls;
using System.Windows;
using System.Windows.Controls;
namespace LiveChat.UserControls
{
    public class ContainerGrid:Grid
    {
        #region Fields
        private List<ContainerPanel> _childPanels = null;
        #endregion

        #region Properties
        public List<ContainerPanel> ChildPanels
        {
            get { return _childPanels; }
            set { _childPanels = value; }
        }

        public int PanelCount
        {
            get
            {
                return _childPanels.Count;
            }
        }

        public double PanelWidth
        {
            get
            {
                // Evenly split: 600 pixels with 3 panels gives 200 each. With no panels, the
                // double division yields infinity.
                return ActualWidth / PanelCount;
            }
        }
        #endregion
    }
}
