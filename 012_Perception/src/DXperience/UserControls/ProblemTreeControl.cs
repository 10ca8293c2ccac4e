namespace Perception.DXperience.UserControls
{
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// UserControl for displaying information in a universal problem tree.
   /// </summary>
   internal class ProblemTreeControl : UserControl, ITree
   {
      private IContainer components = null;
      /// <summary>
      /// The hosted tree is the only child and fills the control. TreeControl hands out this tree
      /// rather than the wrapper.
      /// </summary>
      private Perception.NavigatorTrees.ProblemTree.ProblemTree m_ProblemTree;

      /// <summary>
      /// Initializes a new instance of the <see cref="ProblemTreeControl"/> class.
      /// </summary>
      public ProblemTreeControl()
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
         // Returns the inner navigator tree, so ITree callers work on the tree directly and not on
         // this UserControl.
         get { return m_ProblemTree; }
      }

      #endregion

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         // InitializeComponent never creates a container here, so components stays null and only
         // base disposal runs.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.m_ProblemTree = new Perception.NavigatorTrees.ProblemTree.ProblemTree();
         this.SuspendLayout();
         // 
         // m_ProblemTree
         // 
         this.m_ProblemTree.Dock = DockStyle.Fill;
         this.m_ProblemTree.Location = new Point(0, 0);
         this.m_ProblemTree.Name = "m_ProblemTree";
         this.m_ProblemTree.ShowNodeToolTips = true;
         this.m_ProblemTree.Size = new Size(150, 150);
         this.m_ProblemTree.TabIndex = 0;
         this.m_ProblemTree.Sorted = true;
         // 
         // ProblemTreeControl
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.None;
         this.Controls.Add(this.m_ProblemTree);
         this.Name = "ProblemTreeControl";
         this.ResumeLayout(false);
      }
	  }
}
