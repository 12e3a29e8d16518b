using System.Drawing;
using System.Windows.Forms;
using Rendatro.Forms;
using Xunit;

namespace Rendatro.Tests
{
    public class MyPanelTests
    {
        class ClickablePanel : MyPanel
        {
            public void DoubleClickAt(int y) { OnDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, 10, y, 0)); }
        }

        // The panel paints its header gradient over a border; a double click on the header
        // collapses it to the header and another expands it to its size, which a Size set while
        // collapsed replaces; a double click below the header does nothing.
        [Fact]
        public void MyPanel_PaintsHeaderAndCollapsesOnHeaderDoubleClick()
        {
            using (var form = new Form { ClientSize = new Size(400, 300) })
            {
                var panel = new ClickablePanel { HeaderText = "Devices connection interface" };
                form.Controls.Add(panel);
                form.Show();
                using (var bitmap = new Bitmap(panel.Width, panel.Height))
                {
                    panel.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
                    Assert.Equal(panel.HeaderColor2.ToArgb(), bitmap.GetPixel(0, 100).ToArgb());
                    Assert.InRange(bitmap.GetPixel(5, 2).R, 60, 100);
                    Assert.Equal(panel.BackColor.ToArgb(), bitmap.GetPixel(100, 100).ToArgb());
                }

                panel.DoubleClickAt(100);
                Assert.False(panel.Collapsed);
                panel.DoubleClickAt(10);
                Assert.True(panel.Collapsed);
                Assert.Equal(25, panel.Height);
                Assert.Equal(new Size(224, 172), panel.Size);
                panel.Size = new Size(224, 200);
                Assert.Equal(25, panel.Height);
                panel.DoubleClickAt(10);
                Assert.Equal(200, panel.Height);
            }
        }
    }
}
