// Stand-in for the Telerik UI for WinForms controls that FormMain uses (Telerik.WinControls.UI).
// Each control is a thin subclass of the Windows Forms control that does the same job, with only
// the members FormMain's designer code and handlers call.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    /// <summary>Pages shown as tabs; a page is selected by clicking its tab.</summary>
    public class RadPageView : TabControl, ISupportInitialize
    {
        private readonly RadPageViewStripElement stripElement = new RadPageViewStripElement();

        public RadPageViewPage DefaultPage { get; set; }

        public RadPageViewPage SelectedPage
        {
            get { return (RadPageViewPage)SelectedTab; }
            set { SelectedTab = value; }
        }

        /// <summary>Index 0 is the strip that holds the page tabs.</summary>
        public object GetChildAt(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return stripElement;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RadPageViewPage : TabPage
    {
        /// <summary>Size of the page's tab; the tab strip sizes tabs itself.</summary>
        public SizeF ItemSize { get; set; }
    }

    /// <summary>The tab strip of a RadPageView: which strip buttons show, and item close buttons.</summary>
    public class RadPageViewStripElement
    {
        public StripViewButtons StripButtons { get; set; }
        public bool ShowItemCloseButton { get; set; }
    }

    [Flags]
    public enum StripViewButtons
    {
        None = 0,
        All = -1
    }

    public class RadButton : Button, ISupportInitialize
    {
        /// <summary>Button text wraps to the button's width in Windows Forms already.</summary>
        public bool TextWrap { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public enum RadGroupBoxStyle
    {
        Standard,
        Office
    }

    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        public RadGroupBoxStyle GroupBoxStyle { get; set; }

        public string HeaderText
        {
            get { return Text; }
            set { Text = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);

    public class StateChangedEventArgs : EventArgs
    {
    }

    /// <summary>A check box that raises ToggleStateChanged whenever its check state changes.</summary>
    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public event StateChangedEventHandler ToggleStateChanged;

        /// <summary>Sized to its text, as the Telerik check box is.</summary>
        public RadCheckBox()
        {
            AutoSize = true;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ToggleStateChanged?.Invoke(this, new StateChangedEventArgs());
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
