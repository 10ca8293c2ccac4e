/*
 * Hosts a DataSourceExplorer that fills the control and is exposed through ITree.TreeControl;
 * unlike the sensor tree, it restores and saves no settings.
 */
namespace Perception.DXperience.UserControls
{
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;
   using Perception.NavigatorTrees;


   /// <summary>
   /// UserControl for displaying information in a variables tree.
   /// </summary>
   internal class VariablesTreeControl : UserControl, ITree
   {
      private IContainer components = null;
      private DataSourceExplorer m_VariablesTree;

      /// <summary>
      /// Initializes a new instance of the <see cref="VariablesTreeControl"/> class.
      /// </summary>
      public VariablesTreeControl()
      {
         InitializeComponent();
      }

      #region ITree Members

      /// <summary>
      /// Gets the tree control.
      /// </summary>
      /// <value>The tree control.</value>
      public Control TreeControl
      {
         // Returns the inner explorer rather than this wrapper, so callers work with the tree
         // itself.
         get { return m_VariablesTree; }
      }

      #endregion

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
      /// Reads the initial SelectedNodes list from this control's resources; node paths use '.' as
      /// separator, and node text is owner-drawn.
      /// </summary>
      private void InitializeComponent()
      {
         ComponentResourceManager resources = new ComponentResourceManager(typeof(VariablesTreeControl));
         this.m_VariablesTree = new DataSourceExplorer();
         this.SuspendLayout();
         // 
         // m_VariablesTree
         // 
         this.m_VariablesTree.ActiveNode = null;
         this.m_VariablesTree.AllowDrop = true;
         this.m_VariablesTree.Dock = DockStyle.Fill;
         this.m_VariablesTree.DrawMode = TreeViewDrawMode.OwnerDrawText;
         this.m_VariablesTree.HideSelection = false;
         this.m_VariablesTree.Location = new Point(0, 0);
         this.m_VariablesTree.Name = "m_VariablesTree";
         this.m_VariablesTree.PathSeparator = ".";
         this.m_VariablesTree.SelectedNodes = (List<TreeNode>)resources.GetObject("m_VariablesTree.SelectedNodes");
         this.m_VariablesTree.Size = new Size(150, 150);
         this.m_VariablesTree.TabIndex = 0;
         // 
         // VariablesTreeControl
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.None;
         this.Controls.Add(this.m_VariablesTree);
         this.Name = "VariablesTreeControl";
         this.ResumeLayout(false);
      }
	  }
}
