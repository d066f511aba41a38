/*
 * Drives a real TestForm: opens KML through OpenKml, finds the tree and picture box among its
 * controls and reads the drawn map image to see which folders are shown. HasInk reports whether
 * any pixel in rows fromY up to but not including toY is not fully transparent.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ValueStyleWithCountries.Tests
{
    public class TestFormTests
    {
        static bool HasInk(Bitmap bitmap, int fromY, int toY)
        {
            for (int y = fromY; y < toY; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    if (bitmap.GetPixel(x, y).A != 0)
                        return true;
            return false;
        }

        [Fact]
        public void OpenShowsTheTreeAndUntickingAFolderHidesItsLine()
        {
            using (TestForm form = new TestForm())
            {
                Assert.True(form.OpenKml(Kml.WriteFile(
                    "<Folder><name>Top</name><Placemark><LineString><coordinates>0,90 100,90</coordinates></LineString></Placemark></Folder>" +
                    "<Folder><name>Bottom</name><Placemark><LineString><coordinates>0,10 100,10</coordinates></LineString></Placemark></Folder>")));

                TreeView tree = form.Controls.OfType<TreeView>().Single();
                PictureBox map = form.Controls.OfType<PictureBox>().Single();
                TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Doc", root.Text);
                Assert.Equal(new[] { "Top", "Bottom" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // The lines at y 90 and 10 give an extent of y 10 to 90, widened by max(100, 80) *
                // 0.05 + 0.001 = 5.001 on each side; it stays centred on y 50, which the canvas
                // centres on the image, so the top line falls in the upper half and the bottom
                // line in the lower half.
                int middle = map.Image.Height / 2;
                Assert.True(HasInk((Bitmap)map.Image, 0, middle));

                // Unticking runs the form's AfterCheck handler, which hides the Top folder and
                // redraws into a new bitmap, so map.Image is read again below.
                root.Nodes[0].Checked = false;

                Assert.False(HasInk((Bitmap)map.Image, 0, middle));
                Assert.True(HasInk((Bitmap)map.Image, middle, map.Image.Height));
            }
        }

        [Fact]
        public void KmzWithoutKmlLeavesTheTreeEmpty()
        {
            using (TestForm form = new TestForm())
            {
                // OpenKml returns false before it touches the tree, so the new form's tree stays
                // empty.
                Assert.False(form.OpenKml(Kml.WriteKmz("readme.txt", "x")));
                Assert.Empty(form.Controls.OfType<TreeView>().Single().Nodes);
            }
        }
    }
}
