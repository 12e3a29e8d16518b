using System.Drawing;
using System.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Rendatro.Forms
{
	/// <summary>
	/// A custom panel implementing a header with a title and collapsing on header double-click.
	/// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public class MyPanel : Panel
    {
        private Size _UncollapsedSize;

        #region Paramters

        private int _headerHeight = 25;
        private string _headerText = "Header Title";
        private Color _headerColor1 = Color.FromArgb(89, 135, 214);
        private Color _headerColor2 = Color.FromArgb(3, 56, 147);
        private Font _headerFont = new Font("Arial", 10, FontStyle.Regular);
        private Image _icon = null;
        private Color _iconTransparentColor = Color.White;
        private ContentAlignment _HeaderTextAlign = ContentAlignment.MiddleCenter;
        private Color _HeaderForeColor = Color.White;
        private bool _Collapsed = false;
        private int _CollapseHeight = -1;

        #endregion

        private IContainer components = null;

        public MyPanel()
        {
            // Double buffering with all painting in WM_PAINT keeps the gradient from flickering.
            // ResizeRedraw repaints the whole panel on resize because the border and header depend
            // on Width and Height.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Runs before Padding is set below. With the default header of 25 the top padding is
            // 25 + 4 = 29, so docked children start under the header.
            InitializeComponent();

            // Create a padding so the control can't be painted our of the header
            Padding = new Padding(5, _headerHeight + 4, 5, 4);
        }

        #region Protected Methods

        /// <summary>
		/// Toggles the collapsed state when the header is double-clicked.
		/// </summary>
		/// <param name="e"></param>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            // The cast throws InvalidCastException if OnDoubleClick is raised with plain
            // EventArgs.
            MouseEventArgs me = ((MouseEventArgs)e);
            // Only double-clicks with Y up to the header height (25 by default) toggle, and clicks
            // in the body are ignored.
            if (me.Y > _headerHeight) return;
            this.Collapsed = !this._Collapsed;
        }

        #endregion

        #region Properties

        [Category("A.ExProps"),Browsable(true)]
        public bool Collapsed
        {
            get
            {
                return this._Collapsed;
            }
            set
            {
                // The full size is saved before the flag flips and ProcessCollapse shrinks the
                // height. It is taken only while still expanded, so a collapsed height is never
                // stored.
                if (this._Collapsed == value) return;
                if (!this._Collapsed) this._UncollapsedSize = base.Size;
                this._Collapsed = value;
                this.ProcessCollapse();
            }
        }

        /// <summary>
        /// Collapsing shrinks the panel to the header height. Expanding takes the larger of the
        /// current and saved heights, so a current 25 and a saved 172 give 172.
        /// </summary>
        private void ProcessCollapse()
        {
            if (this._Collapsed)
            {
                this._CollapseHeight = this.Height;
                this.Height = this._headerHeight;
            }
            else
                this.Height = Math.Max(base.Size.Height, this._UncollapsedSize.Height);
        }

        /// <summary>
        /// Hides Control.Size, so only code typed as MyPanel reaches it, and a Control reference or
        /// Height goes past it. While collapsed, get returns the remembered expanded size and set
        /// updates it for the next expand and applies its width at once.
        /// </summary>
        public new Size Size
        {
            get
            {
                if (this._Collapsed)
                {
                    return this._UncollapsedSize;
                }
                return base.Size;
            }
            set
            {
                if (this._Collapsed)
                {
                    this._UncollapsedSize = value;
                    base.Width = value.Width;
                }
                else
                    base.Size = value;
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Any resize while collapsed, for example from docking or anchoring, snaps back to the
            // header height. Setting Height re-enters OnResize, which then changes nothing.
            if (this._Collapsed)
            {
                this.Height = this._headerHeight;
            }
        }



        /// <summary>
        /// Gets or sets the header font.
        /// </summary>
        /// <value>The header font.</value>
        [Category("A.ExProps"), Browsable(true)]
        public Font HeaderFont
        {
            get { return _headerFont; }
            set { _headerFont = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the header text.
        /// </summary>
        /// <value>The header text.</value>
        [Bindable(true)]
        [SettingsBindable(true)]
        [Category("A.ExProps"), Browsable(true)]
        public string HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the header color1.
        /// </summary>
        /// <value>The color of the header.</value>
        [Category("A.ExProps"), Browsable(true)]
        public Color HeaderColor1
        {
            get { return _headerColor1; }
            set { _headerColor1 = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the header color2.
        /// </summary>
		/// <remarks>This color is even used for the surrounding border.</remarks>
        /// <value>The color of the header.</value>
        [Category("A.ExProps"), Browsable(true)]
        public Color HeaderColor2
        {
            get { return _headerColor2; }
            set { _headerColor2 = value; Invalidate(); }
        }


        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        [Category("A.ExProps"), Browsable(true)]
        public Image Icon
        {
            get { return _icon; }
            set { _icon = value; Invalidate(); }
        }

        [Category("A.ExProps"), Browsable(true)]
        public Color IconTransparentColor
        {
            set { _iconTransparentColor = value; Invalidate(); }
            get { return _iconTransparentColor; }
        }


        [Category("A.ExProps"), Browsable(true)]
        public Color HeaderForeColor
        {
            set { _HeaderForeColor = value; this.Invalidate(); }
            get { return _HeaderForeColor; }
        }

        [Category("A.ExProps"), Browsable(true)]
        public ContentAlignment HeaderTextAlign
        {
            set { _HeaderTextAlign = value; this.Invalidate(); }
            get { return _HeaderTextAlign; }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Invokes the draw methodes in a useful order
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyPanel_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn when the header height is 1 or less. The header is painted over the
            // border's inner edge, then the text, and the icon last so it sits on top of the text.
            if (this._headerHeight > 1)
            {
                DrawBorder(e.Graphics);
                DrawHeader(e.Graphics);
                DrawText(e.Graphics);
                DrawIcon(e.Graphics);
            }
        }

        /// <summary>
        /// Paints the border
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        private void DrawBorder(Graphics graphics)
        {
            using (Pen pen = new Pen(_headerColor2))
            {
                // DrawRectangle covers width + 1 pixels, so Width - 1 keeps the right and bottom
                // edges inside the control.
                graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        /// <summary>
        /// Paints the header gradient
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        private void DrawHeader(Graphics graphics)
        {
            // Inset by one pixel so the border stays visible around the header.
            // LinearGradientBrush throws for an empty rectangle, so the panel must be wider than 2
            // pixels.
            var rect = new Rectangle(1, 1, Width - 2, _headerHeight);
            using (Brush brush = new LinearGradientBrush(rect, _headerColor1, _headerColor2, LinearGradientMode.Vertical))
            {
                graphics.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Paints the header text.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        private void DrawText(Graphics graphics)
        {
            // Null or empty text draws nothing.
            if (!string.IsNullOrEmpty(_headerText))
            {
                var size = graphics.MeasureString(_headerText, _headerFont);
                var rect = new Rectangle(1, 1, Width - 2, _headerHeight);

                using (Brush brush = new SolidBrush(HeaderForeColor))
                {
                    graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                    graphics.DrawString(_headerText, _headerFont, brush,
                        rect, this._HeaderTextAlign.ToStringFormat());
                }
            }
        }

        /// <summary>
        /// Paints an icon, if aviable.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        private void DrawIcon(Graphics graphics)
        {
            if (_icon != null)
            {
                // The icon sits two pixels from the right edge and is centred in the header. A
                // 16-pixel icon in a 25-pixel header lands at y = (25 - 16) / 2 = 4 with integer
                // division.
                var pos = new Point(Width - _icon.Width - 2, (_headerHeight - _icon.Height) / 2);
                // A copy is made so MakeTransparent does not alter the Image the caller assigned.
                using (var bmp = new Bitmap(_icon))
                {
                    bmp.MakeTransparent(_iconTransparentColor);
                    graphics.DrawImage(bmp, pos);
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MyPanel
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.Name = "MyPanel";
            this.Size = new System.Drawing.Size(224, 172);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MyPanel_Paint);
            this.ResumeLayout(false);
        }
    }
    #endregion
}
