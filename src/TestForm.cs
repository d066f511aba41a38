using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using ThinkGeo.MapSuite.Core;

namespace ValueStyleWithCountries
{
    /// <summary>
    /// Main window: opens a KML or KMZ file, shows its folder tree with a check box a folder and
    /// draws the features of the ticked folders.
    /// </summary>
    public partial class TestForm : Form
    {
        private KmlFeatureLayer kmlLayer;
        private KmlStyle kmlStyle = new KmlStyle();
        private double minX, minY, maxX, maxY;

        public TestForm()
        {
            InitializeComponent();
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK && !OpenKml(openFileDialog.FileName))
            {
                MessageBox.Show(this, "The archive holds no .kml file.", Text);
            }
        }

        /// <summary>
        /// Shows a .kml file, or the first .kml of a .kmz; false, with nothing changed, when a
        /// .kmz holds none.
        /// </summary>
        public bool OpenKml(string path)
        {
            if (path.EndsWith(".kmz", StringComparison.OrdinalIgnoreCase))
            {
                path = new KmlHelper().ProcessUnZip(path);
                if (path == null)
                {
                    return false;
                }
            }
            kmlLayer = new KmlFeatureLayer(path);
            kmlLayer.FeatureSource.Open();

            // The map shows the extent of all features, widened a little so that none sits on
            // the edge and a single point still has an area.
            minX = minY = double.MaxValue;
            maxX = maxY = double.MinValue;
            foreach (Feature feature in kmlLayer.FeatureSource.GetAllFeatures(new string[0]))
            {
                foreach (Vertex vertex in feature.GetShape().Vertices)
                {
                    minX = Math.Min(minX, vertex.X);
                    minY = Math.Min(minY, vertex.Y);
                    maxX = Math.Max(maxX, vertex.X);
                    maxY = Math.Max(maxY, vertex.Y);
                }
            }
            double margin = Math.Max(maxX - minX, maxY - minY) * 0.05 + 0.001;
            minX -= margin;
            minY -= margin;
            maxX += margin;
            maxY += margin;

            folderTree.Nodes.Clear();
            folderTree.Nodes.Add(CreateNode(kmlLayer.RootFolder));
            folderTree.ExpandAll();
            DrawMap();
            return true;
        }

        private TreeNode CreateNode(KMLFolderData folder)
        {
            folder.Visible = true;
            TreeNode node = new TreeNode(folder.Name);
            node.Tag = folder;
            node.Checked = true;
            foreach (KMLFolderData subfolder in folder.Subfolders)
            {
                node.Nodes.Add(CreateNode(subfolder));
            }
            return node;
        }

        private void folderTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            ((KMLFolderData)e.Node.Tag).Visible = e.Node.Checked;
            DrawMap();
        }

        private void DrawMap()
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, mapPicture.Width), Math.Max(1, mapPicture.Height));
            // With no features the extent stays empty (minX above maxX) and nothing is drawn.
            if (minX < maxX)
            {
                DrawFolder(kmlLayer.RootFolder, new GeoCanvas(bitmap, minX, minY, maxX, maxY));
            }
            Image oldImage = mapPicture.Image;
            mapPicture.Image = bitmap;
            if (oldImage != null)
            {
                oldImage.Dispose();
            }
        }

        private void DrawFolder(KMLFolderData folder, GeoCanvas canvas)
        {
            if (folder.Visible)
            {
                kmlStyle.Draw(folder.folderFeatures.InternalFeatures, canvas, new Collection<SimpleCandidate>(), new Collection<SimpleCandidate>());
            }
            foreach (KMLFolderData subfolder in folder.Subfolders)
            {
                DrawFolder(subfolder, canvas);
            }
        }
    }
}
