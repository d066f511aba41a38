namespace ValueStyleWithCountries
{
    partial class TestForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.openButton = new System.Windows.Forms.Button();
            this.folderTree = new System.Windows.Forms.TreeView();
            this.mapPicture = new System.Windows.Forms.PictureBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.mapPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // openButton
            // 
            this.openButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(800, 28);
            this.openButton.TabIndex = 0;
            this.openButton.Text = "Open...";
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // folderTree
            // 
            this.folderTree.CheckBoxes = true;
            this.folderTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.folderTree.Name = "folderTree";
            this.folderTree.Size = new System.Drawing.Size(220, 572);
            this.folderTree.TabIndex = 1;
            this.folderTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.folderTree_AfterCheck);
            // 
            // mapPicture
            // 
            this.mapPicture.BackColor = System.Drawing.Color.White;
            this.mapPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapPicture.Name = "mapPicture";
            this.mapPicture.Size = new System.Drawing.Size(580, 572);
            this.mapPicture.TabIndex = 2;
            this.mapPicture.TabStop = false;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "KML files (*.kml;*.kmz)|*.kml;*.kmz";
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.mapPicture);
            this.Controls.Add(this.folderTree);
            this.Controls.Add(this.openButton);
            this.Name = "TestForm";
            this.Text = "KML viewer";
            ((System.ComponentModel.ISupportInitialize)(this.mapPicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button openButton;
        private System.Windows.Forms.TreeView folderTree;
        private System.Windows.Forms.PictureBox mapPicture;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
    }
}
