namespace Perception.DXperience.UserControls
{
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// UserControl for displaying properties in a universal property tree.
   /// </summary>
   internal class PropertyTreeControl : UserControl, ITree
   {
      private IContainer components = null;
      /// <summary>
      /// The hosted property tree fills the control. TreeControl hands out this tree rather than
      /// the wrapper.
      /// </summary>
      private Perception.NavigatorTrees.PropertiesTree m_PropertyTree;

      /// <summary>
      /// Initializes a new instance of the <see cref="PropertyTreeControl"/> class.
      /// </summary>
      public PropertyTreeControl()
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
         // Returns the inner tree, so ITree callers work on it directly and not on this
         // UserControl.
         get { return m_PropertyTree; }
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
         this.m_PropertyTree = new Perception.NavigatorTrees.PropertiesTree();
         this.SuspendLayout();
         // 
         // m_PropertyTree
         // 
         this.m_PropertyTree.Dock = DockStyle.Fill;
         this.m_PropertyTree.HideSelection = false;
         this.m_PropertyTree.Item = null;
         this.m_PropertyTree.Location = new Point(0, 0);
         this.m_PropertyTree.Name = "m_PropertyTree";
         this.m_PropertyTree.Size = new Size(150, 150);
         this.m_PropertyTree.TabIndex = 0;
         this.m_PropertyTree.UseCompatibleStateImageBehavior = false;
         this.m_PropertyTree.View = View.Details;
         // 
         // PropertyTreeControl
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.None;
         this.Controls.Add(this.m_PropertyTree);
         this.Name = "PropertyTreeControl";
         this.ResumeLayout(false);
      }
   }
}
