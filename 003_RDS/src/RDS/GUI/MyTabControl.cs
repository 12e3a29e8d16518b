/*
 * Draws each tab header of a TabControl itself: a gradient fill, a border, and an optional image
 * and text placed inside a padded area. Two MyTabPageProperties objects hold the look of the
 * selected tab and of the unselected tabs. Every property setter on those objects raises
 * PropertyChanged, and the control handles it by invalidating itself. The next paint then calls
 * MyTabControl_DrawItem once per tab with the new values. Assigning a new properties object
 * through TabAppearanceSelected or TabAppearanceUnselected moves that handler from the old object
 * to the new one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Rendatro.Localization;

namespace RDS.GUI
{
    [DefaultProperty("TabPages")]
    [DefaultEvent("SelectedIndexChanged")]
    [Description("My TabControl")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [Designer("System.Windows.Forms.Design.TabControlDesigner, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]

    public class MyTabControl : TabControl
    {
        #region Constants

        private const String RES_CATEGORY = ".Extra";

        #endregion

        #region Controls

        /// <summary>
        /// Appearance used for the tab whose draw state is Selected; the constructor subscribes to
        /// its PropertyChanged so edits repaint the control.
        /// </summary>
        MyTabPageProperties _SelectedProps = new MyTabPageProperties();
        /// <summary>
        /// Appearance used for every other tab; its PropertyChanged is subscribed in the
        /// constructor, the same way as the selected one.
        /// </summary>
        MyTabPageProperties _UnSelectedProps = new MyTabPageProperties();


        Color _BackColorEx = Color.Transparent;

        #endregion

        #region Constructor

        public MyTabControl()
        {
            // Double buffering together with AllPaintingInWmPaint reduces flicker while tabs
            // repaint, and ResizeRedraw repaints the whole control on every resize.
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            this.InitializeComponent();
            // The DrawItem event below only fires in an owner-draw mode, so this line and the
            // handler subscription must stay together.
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.DrawItem += new DrawItemEventHandler(this.MyTabControl_DrawItem);
            _SelectedProps.PropertyChanged += new Action<MyTabPageProperties>(TabAppearance_PropChanged);
            _UnSelectedProps.PropertyChanged += new Action<MyTabPageProperties>(TabAppearance_PropChanged);
        }

        /// <summary>
        /// Returning false stops the focus rectangle from being drawn over the custom tab header.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }

        [LocalizedDescription("Właściwości aktywnego taba")]
        [LocalizedCategory(RES_CATEGORY)]
        public MyTabPageProperties TabAppearanceSelected
        {
            get
            {
                return _SelectedProps;
            }
            // The value must not be null, because the handler is attached to it right after the
            // assignment. Detaching from the old object first keeps a replaced properties object
            // from still repainting this control.
            set
            {
                _SelectedProps.PropertyChanged -= new Action<MyTabPageProperties>(TabAppearance_PropChanged);
                _SelectedProps = value;
                _SelectedProps.PropertyChanged += new Action<MyTabPageProperties>(TabAppearance_PropChanged);
                this.Invalidate();
            }
        }

        [LocalizedCategory(RES_CATEGORY)]
        [LocalizedDescription("Właściwości nieaktywnego taba")]
        public MyTabPageProperties TabAppearanceUnselected
        {
            get
            {
                return _UnSelectedProps;
            }
            // Same swap as TabAppearanceSelected: detach from the old object, attach to the new
            // one, then repaint so the new look shows at once.
            set
            {
                _UnSelectedProps.PropertyChanged -= new Action<MyTabPageProperties>(TabAppearance_PropChanged);
                _UnSelectedProps = value;
                _UnSelectedProps.PropertyChanged += new Action<MyTabPageProperties>(TabAppearance_PropChanged);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Shared handler for both appearance objects; any property change simply schedules a full
        /// repaint.
        /// </summary>
        void TabAppearance_PropChanged(MyTabPageProperties properties)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        [LocalizedCategory(RES_CATEGORY)]
        [Browsable(true)]
        public Color BackColorEx
        {
            get
            {
                return _BackColorEx;
            }
            set
            {
                _BackColorEx = value;
            }
        }

        /// <summary>
        /// Paints one tab header, in this order: gradient background, border, image, then text, so
        /// each later layer sits on top. The appearance is chosen per tab from the item's draw
        /// state.
        /// </summary>
        void MyTabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            Rectangle tabRect = e.Bounds;
            TabPage tabPage = this.TabPages[e.Index];
            Graphics g = e.Graphics;
            MyTabPageProperties appear;
            // The state is compared for equality with Selected; any other state value picks the
            // unselected appearance.
            if (e.State == DrawItemState.Selected)
                appear = TabAppearanceSelected;
            else
                appear = TabAppearanceUnselected;

            // Inset border: for a 100x24 tab at the origin this gives the rectangle (2,2,97,21).
            Rectangle borderRect = new Rectangle(tabRect.X + 2, tabRect.Y + 2, tabRect.Width - 3, tabRect.Height - 3);
            using (LinearGradientBrush brush = new LinearGradientBrush(tabRect, appear.GradientColor1, appear.GradientColor2, appear.GradientMode))
            {
                g.FillRectangle(brush, tabRect);
            }
            using (Pen pen = new Pen(appear.BorderColor))
            {
                g.DrawRectangle(pen, borderRect);
            }




            // The content area is the tab bounds shrunk by the appearance padding. With the
            // default Padding(5), a 100x24 tab at (0,0) gives (5,5,90,14).
            Padding p = appear.Padding;


            Rectangle imageRect = new Rectangle(tabRect.X + p.Left, tabRect.Y + p.Top, tabRect.Width - p.Left - p.Right, tabRect.Height - p.Top - p.Bottom);
            Rectangle textRect = imageRect;

            // Image placement is only worked out when an ImageList is assigned. Without one, the
            // text uses the whole padded area.
            if (this.ImageList != null)
            {
                Size imageSize = this.ImageList.ImageSize;
                int imgX = 0;
                int imgY = 0;
                int txtX = imageRect.X;
                int txtY = imageRect.Y;
                int txtWidth = imageRect.Width;
                int txtHeight = imageRect.Height;
                // Positions the image inside the padded area. Only the three Left cases shift the
                // text start past the image and narrow it by the image width; the other cases
                // leave the text sharing the full padded area. Example: with MiddleLeft, a 16x16
                // image and the area (5,5,90,14), the image goes to (5,4) and the text starts at
                // x=21 with width 74. Alignment values not listed keep the image at (0,0).
                switch (appear.ImageAlign)
                {
                    case ContentAlignment.BottomCenter:
                        imgX = imageRect.X + imageRect.Width / 2 - imageSize.Width / 2;
                        imgY = imageRect.Y + imageRect.Height - imageSize.Height;
                        break;
                    case ContentAlignment.BottomLeft:
                        imgX = imageRect.X;
                        imgY = imageRect.Y + imageRect.Height - imageSize.Height;
                        txtX = imgX + imageSize.Width;
                        txtWidth = imageRect.Width - imageSize.Width;
                        break;
                    case ContentAlignment.BottomRight:
                        imgX = imageRect.X + imageRect.Width - imageSize.Width;
                        imgY = imageRect.Y + imageRect.Height - imageSize.Height;
                        break;
                    case ContentAlignment.MiddleCenter:
                        imgX = imageRect.X + imageRect.Width / 2 - imageSize.Width / 2;
                        imgY = imageRect.Y + imageRect.Height / 2 - imageSize.Height / 2;
                        break;
                    case ContentAlignment.MiddleLeft:
                        imgX = imageRect.X;
                        imgY = imageRect.Y + imageRect.Height / 2 - imageSize.Height / 2;
                        txtX = imgX + imageSize.Width;
                        txtWidth = imageRect.Width - imageSize.Width;
                        break;
                    case ContentAlignment.MiddleRight:
                        imgX = imageRect.X + imageRect.Width - imageSize.Width;
                        imgY = imageRect.Y + imageRect.Height / 2 - imageSize.Height / 2;
                        break;
                    case ContentAlignment.TopCenter:
                        imgX = imageRect.X + imageRect.Width / 2 - imageSize.Width / 2;
                        imgY = imageRect.Y;
                        break;
                    case ContentAlignment.TopLeft:
                        imgX = imageRect.X;
                        imgY = imageRect.Y;
                        txtX = imgX + imageSize.Width;
                        txtWidth = imageRect.Width - imageSize.Width;
                        break;
                    case ContentAlignment.TopRight:
                        imgX = imageRect.X + imageRect.Width - imageSize.Width;
                        imgY = imageRect.Y;
                        break;
                    default:
                        break;
                }

                // The image key is tried first; the numeric ImageIndex is used only when the key
                // lookup gives null and the index is not -1.
                Image image = this.ImageList.Images[tabPage.ImageKey];
                if (image == null && tabPage.ImageIndex > -1)
                {
                    image = this.ImageList.Images[tabPage.ImageIndex];
                }
                if (image != null)
                {
                    Rectangle imgRect = new Rectangle(new Point(imgX, imgY), imageSize);
                    g.DrawImage(image, imgRect);
                    // The text rectangle computed by the switch applies only when an image was
                    // actually drawn; otherwise the text keeps the full padded area.
                    textRect = new Rectangle(txtX, txtY, txtWidth, txtHeight);
                }
            }

            string text = this.TabPages[e.Index].Text;
            if (!String.IsNullOrEmpty(text))
            {
                // Turns the two-character sequence backslash-n in the tab text into a real line
                // break, so one tab caption can span several lines.
                text = text.Replace(@"\n", "\n");
                using (SolidBrush brush = new SolidBrush(appear.ForeColor))
                {
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    // DrawingEx.ToStringFormat turns the ContentAlignment into the format used to
                    // align the text within textRect; text that does not fit is clipped by that
                    // rectangle.
                    g.DrawString(text, appear.Font, brush, textRect, DrawingEx.ToStringFormat(appear.TextAlign));
                }
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MyTabControl
            // 
            this.Name = "MyTabControl";
            this.Size = new Size(622, 314);
            this.ResumeLayout(false);
        }

        #endregion 
    }

    /// <summary>
    /// One tab's visual settings. ExpandableObjectConverter lets a property grid open it as nested
    /// rows under the owning control's property.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MyTabPageProperties
    {
        

        #region Constants

        private const String RES_CATEGORY = "Extra";

        #endregion

        #region Controls

        ContentAlignment _TextAlign = ContentAlignment.MiddleLeft;
        ContentAlignment _ImageAlign = ContentAlignment.MiddleLeft;
        Color _GradientColor1 = Color.FromArgb(89, 135, 214);
        Color _GradientColor2 = Color.FromArgb(3, 56, 147);
        Color _BorderColor = Color.FromArgb(3, 56, 147);
        LinearGradientMode _GradientMode = LinearGradientMode.Vertical;
        Color _ForeColor = Color.Black;
        Padding _Padding = new Padding(5);
        /// <summary>
        /// Each instance creates its own Font, so the selected and unselected appearances never
        /// share one Font object.
        /// </summary>
        Font _Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point);

        #endregion

        #region Events

        /// <summary>
        /// Raised after any property setter stores its new value; the argument is the object that
        /// changed.
        /// </summary>
        public event Action<MyTabPageProperties> PropertyChanged;

        /// <summary>
        /// The null check covers the case where nothing has subscribed yet, for example an instance
        /// not attached to a MyTabControl.
        /// </summary>
        void RaisePropChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this);
            }
        }

        #endregion


        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public Font Font
        {
            get
            {
                return _Font;
            }
            set
            {
                _Font = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public Padding Padding
        {
            get
            {
                return _Padding;
            }
            set
            {
                _Padding = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public Color ForeColor
        {
            get
            {
                return _ForeColor;
            }
            set
            {
                _ForeColor = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public ContentAlignment ImageAlign
        {
            get
            {
                return _ImageAlign;
            }
            set
            {
                _ImageAlign = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public LinearGradientMode GradientMode
        {
            get
            {
                return _GradientMode;
            }
            set
            {
                _GradientMode = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public ContentAlignment TextAlign
        {
            get
            {
                return _TextAlign;
            }
            set
            {
                _TextAlign = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public Color GradientColor1
        {
            get
            {
                return _GradientColor1;
            }
            set
            {
                _GradientColor1 = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public Color GradientColor2
        {
            get
            {
                return _GradientColor2;
            }
            set
            {
                _GradientColor2 = value;
                RaisePropChanged();
            }
        }

        [Category(RES_CATEGORY)]
        [Browsable(true)]
        public Color BorderColor
        {
            get
            {
                return _BorderColor;
            }
            set
            {
                _BorderColor = value;
                RaisePropChanged();
            }
        }


        /// <summary>
        /// The property grid shows this fixed text as the value of the collapsed row.
        /// </summary>
        public override string ToString()
        {
            return "MyTabPageProperties";
        }
    }
}
