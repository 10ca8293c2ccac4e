/*
 * Hosts a sensor tree that fills the control and carries its view state across sessions through
 * Settings.Default. The constructor restores the expanded groups, the show-all-sensors flag and
 * the database view once the tree is built. Destroying the handle reads the same three values back
 * from the tree and saves them.
 */
namespace Perception.DXperience.UserControls
{
   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;
   using Perception.Controls.NavigatorTrees;
   using Perception.Properties;

   using ControlDockStyle = System.Windows.Forms.DockStyle;

   /// <summary>
   /// UserControl for displaying information in a sensor tree.
   /// </summary>
   internal class SensorsTreeControl : UserControl, ITree
   {
      private IContainer components = null;
      private SensorsTree m_SensorsTree;

      /// <summary>
      /// Initializes a new instance of the <see cref="SensorsTreeControl"/> class.
      /// </summary>
      public SensorsTreeControl()
      {
         // Creates m_SensorsTree, so it must run before the settings below are applied to it.
         InitializeComponent();

         // initialize this control
         this.m_SensorsTree.SetExpandedGroupIndexes(Settings.Default.SensorTreeExpandedGroups);
         this.m_SensorsTree.ShowAllSensors = Settings.Default.ShowAllSensors;
         this.m_SensorsTree.SetDatabaseView(Settings.Default.SensorDatabaseView);
      }

      #region overrides

      protected override void OnHandleDestroyed(EventArgs e)
      {
         // Writes back the three values that the constructor restored, then persists them with
         // Save.
         base.OnHandleDestroyed(e);

         // Saves the settings even if the form is closed abruptly without saving.
         if (this.m_SensorsTree != null)
         {
            // save the settings
            Settings.Default.SensorTreeExpandedGroups = this.m_SensorsTree.GetExpandedGroupIndexes();
            Settings.Default.ShowAllSensors = this.m_SensorsTree.ShowAllSensors;
            Settings.Default.SensorDatabaseView = this.m_SensorsTree.GetDatabaseView();
            Settings.Default.Save();
         }
      }
      #endregion
      #region ITree Members

      /// <summary>
      /// Gets the tree control.
      /// </summary>
      /// <value>The tree control.</value>
      public Control TreeControl
      {
         get { return this.m_SensorsTree; }
      }

      #endregion

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Builds the tree docked to fill this control, with drop enabled and the selection still
      /// shown when focus leaves.
      /// </summary>
      private void InitializeComponent()
      {
         this.m_SensorsTree = new SensorsTree();
         this.SuspendLayout();
         // 
         // m_SensorsTree
         // 
         this.m_SensorsTree.AllowDrop = true;
         this.m_SensorsTree.Dock = ControlDockStyle.Fill;
         this.m_SensorsTree.HideSelection = false;
         this.m_SensorsTree.Location = new Point(0, 0);
         this.m_SensorsTree.Name = "m_SensorsTree";
         this.m_SensorsTree.PathSeparator = "\t";
         this.m_SensorsTree.ShowNodeToolTips = true;
         this.m_SensorsTree.Size = new Size(150, 150);
         this.m_SensorsTree.TabIndex = 0;
         // 
         // SensorsTreeControl
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.None;
         this.Controls.Add(this.m_SensorsTree);
         this.Name = "PropertyTreeControl";
         this.ResumeLayout(false);
      }
   }
}
