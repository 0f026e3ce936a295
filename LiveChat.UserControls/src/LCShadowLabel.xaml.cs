/*
 * Stands in for an LCDragbleLabel inside a ContainerPanel. The constructor copies the label's
 * height, text and margin, inserts itself right after the label, and records the label's child
 * index and the panel's Index. Release copies its margin back and puts the label at the recorded
 * index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCShadowLabel : UserControl
    {
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                this.StringText.Text = _text;
            }
        }

        public int VIndex
        {
            get
            {
                return _vIndex;
            }
        }

        public int HIndex
        {
            get
            {
                return _hIndex;
            }
        }

        public ContainerPanel ParentPanel
        {
            get
            {
                // Null when the control is not hosted directly in a ContainerPanel, which Release
                // checks before touching children.
                return Parent as ContainerPanel;
            }
        }

        private string _text;
        private LCDragbleLabel _orginLabel;
        private int _vIndex;
        private int _hIndex;

        public LCShadowLabel(LCDragbleLabel originLabel, ContainerPanel parentPanel)
        {
            InitializeComponent();
            try
            {
                _orginLabel = originLabel;
                this.Height = _orginLabel.ActualHeight;
                this.Text = _orginLabel.Text;
                this.Margin = _orginLabel.Margin;

                // Example: if the label is the third child, _vIndex is 2 and this control goes in
                // at 3; if absent, IndexOf gives -1 and it goes in at 0.
                _vIndex = parentPanel.Children.IndexOf(_orginLabel);
                _hIndex = parentPanel.Index;

                parentPanel.Children.Insert(_vIndex + 1, this);
            }
            catch (Exception err)
            {
                // Failures are logged, not thrown, so setup may stop partway.
                ErrorLoger.Log(err, "Class: LCShaowLabel \r\n Method:LCShadowLabel()");
            }
        }

        public void Release(ContainerPanel despanel)
        {
            try
            {
                // Carries the margin on this control back to the original label.
                _orginLabel.Margin = this.Margin;
                ContainerPanel panel = this.ParentPanel;
                if (panel != null)
                {
                    panel.Children.Remove(this);
                    panel.Children.Insert(_vIndex, _orginLabel);
                }
            }
            catch (Exception)
            {
            }
        }

        public void MoveTo(ContainerPanel panel)
        {
        }

        public void MoveTo(int newVIndex)
        {
        }
    }
}
