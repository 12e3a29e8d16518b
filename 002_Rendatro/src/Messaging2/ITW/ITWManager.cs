/*
 * Window and control types for an IDesktop and IButton model, plus an empty ITWManager. Desktop
 * reports a fixed ID of 0 and the name Desktop, and Button exposes a Click event raised through
 * OnClick. Every other property of both types, and CreateAndAdd, throws NotImplementedException.
 */
using System;
using System.Drawing;

using Rendatro.Utility;
using Rendatro.Localization;


namespace Rendatro.Messaging2.ITW
{
    public class Desktop : IDesktop
    {
        #region IDesktop Members

        public IControl[] Controls
        {
            get { throw new NotImplementedException(); }
        }

        public IControl CreateAndAdd(int conntrolType)
        {
            throw new NotImplementedException();
        }

        public void Show()
        {
            // Show only creates a local Button and subscribes b_Click to its Click event. Nothing
            // is displayed, and b_Click throws NotImplementedException if that button's Click is
            // raised.
            Button btn = new Button();
            btn.Click += new EventHandler(b_Click);
        }

        #endregion

        #region IWindow Members

        void b_Click(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        public int ID
        {
            get { return 0; }
        }

        public string Name
        {
            get { return "Desktop"; }
        }

        public Size Size
        {
            get{ throw new NotImplementedException(); } 
            set{ throw new NotImplementedException();}
        }

        public Point Location
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion
    }

    public class Button : IButton
    {
        #region IWindow Members

        public int ID
        {
            get { throw new NotImplementedException(); }
        }

        public string Name
        {
            get { throw new NotImplementedException(); }
        }

        public bool Visible
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool Enabled
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion


        #region IControl Members

        public string Text
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }


        /// <summary>
        /// Raised only via OnClick, which derived classes may override or call.
        /// </summary>
        public event EventHandler Click;

        protected virtual void OnClick()
        {
            // The handler is read into a local so a subscriber removed between the null check and
            // the call cannot cause a NullReferenceException. With no subscribers nothing is
            // raised.
            EventHandler handler = Click;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }


        public Size Size
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public Point Location
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion
    }


    public class ITWManager
    {
        public ITWManager() { }
    }
}
