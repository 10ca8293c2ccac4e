namespace Perception.DXperience.UserControls
{
   using System;
   using System.ComponentModel;
   using System.Collections.Generic;
   using System.Drawing;
   using System.IO;
   using System.Windows.Forms;
   using Perception.Common;
   using Perception.ILO.Engine;
   using Perception.NavigatorTrees;
   using Perception.NavigatorTrees.EventArguments;
   using Perception.Interfaces;


   /// <summary>
   /// RecordingTree Control
   /// </summary>
   internal class RecordingTreeControl : UserControl, ITree
   {
      private IContainer components = null;
      private RecordingExplorer m_RecordingTree;

      /// <summary>
      /// Initializes a new instance of the <see cref="RecordingTreeControl"/> class.
      /// </summary>
      public RecordingTreeControl()
      {
         InitializeComponent();

         // initialize this control
         this.m_RecordingTree.ShowAdvancedRecordingActions = Properties.Settings.Default.ShowAdvancedRecordingActions;

         // Flags are loaded from settings before the change handlers are attached, so this initial
         // load is not written back into settings.
         this.m_RecordingTree.SetShowDialog(RXDialog.DoubleClickRecording, Properties.Settings.Default.ShowRecordingDoubleClickWarning);
         this.m_RecordingTree.SetShowDialog(RXDialog.RemoveFolder, Properties.Settings.Default.ShowFolderRemoveWarning);

         this.m_RecordingTree.ShowAdvancedRecordingActionsChanged += new EventHandler(RecordingTree_ShowAdvancedRecordingActionsChanged);
         this.m_RecordingTree.ShowDialogChanged += new RecordingExplorer.ShowDialogChangedEventHandler(RecordingTree_ShowDialogChanged);

         // attach to the recording open event
         this.m_RecordingTree.RecordingOpened += new RecordingExplorer.RecordingOpenedEventHandler(this.RecordingTree_RecordingOpened);
         // Settings.Default is application-wide and outlives this control. Dispose must remove
         // this handler, or the settings object keeps this control reachable and keeps calling
         // into it.
         Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);
      }

      #region EventHandlers
      /// <summary>
      /// Handles the RecordingOpened event of the RecordingTree control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="Perception.NavigatorTrees.EventArguments.RecordingOpenedEventArgs"/> instance containing the event data.</param>
      private void RecordingTree_RecordingOpened(object sender, RecordingOpenedEventArgs e)
      {
         // RecordingOpened may be raised off the UI thread. The call is re-posted to the control's
         // thread and this invocation returns. BeginInvoke does not wait, so the raiser continues
         // before the sheet exists.
         if (this.InvokeRequired)
         {
            BeginInvoke(new RecordingExplorer.RecordingOpenedEventHandler(RecordingTree_RecordingOpened), new object[] { sender, e });
            return;
         }

         // Opens the recording on a new display in a new sheet.
         RmOpenRecording recording = e.OpenRecording;
         // With no recording there is nothing to open and no sheet is created.
         if (recording == null)
            return;

         // Add recording name
         List<string> recordingList = new List<string>(1);
         recordingList.Add(recording.FullPath);

         // Display and sheet are named after the file without folder or extension, e.g.
         // "C:\data\run1.dat" gives "run1".
         string recordingName = Path.GetFileNameWithoutExtension(recording.FullPath);

         Perception.Dialogs.LoadRecording.OpenRecording(Dialogs.LoadRecording.AddNewDisplayToNewSheet(GlobalManager.Instance.Workbench.PrimaryWorkbook, recordingName),
            Perception.Dialogs.LoadRecording.InternalName.FileName, recordingName, recordingList, Perception.Dialogs.LoadRecording.RecordingDestination.NewSheet);
         recording = null;
      }

      /// <summary>
      /// Handles the ShowAdvancedRecordingActionsChanged event of the recording tree control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      private void RecordingTree_ShowAdvancedRecordingActionsChanged(object sender, EventArgs e)
      {
         // Writing only on a real difference stops an echo loop. Setting the value raises
         // PropertyChanged, and Default_PropertyChanged then finds the tree already equal.
         if (Properties.Settings.Default.ShowAdvancedRecordingActions != this.m_RecordingTree.ShowAdvancedRecordingActions)
            Properties.Settings.Default.ShowAdvancedRecordingActions = this.m_RecordingTree.ShowAdvancedRecordingActions;
      }

      /// <summary>
      /// Handles the ShowDialogChanged event of the recording tree control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="ShowDialogChangedEventArgs"/> instance containing the event data.</param>
      private void RecordingTree_ShowDialogChanged(object sender, ShowDialogChangedEventArgs e)
      {
         // Only these two dialogs are mirrored in settings. Any other dialog value is ignored.
         switch (e.Dialog)
         {
            case RXDialog.DoubleClickRecording:
               if (Properties.Settings.Default.ShowRecordingDoubleClickWarning != e.Value)
                  Properties.Settings.Default.ShowRecordingDoubleClickWarning = e.Value;
               break;

            case RXDialog.RemoveFolder:
               if (Properties.Settings.Default.ShowFolderRemoveWarning != e.Value)
                  Properties.Settings.Default.ShowFolderRemoveWarning = e.Value;
               break;
         }
      }

      /// <summary>
      /// Handles the PropertyChanged event of Settings.Default object
      /// </summary>
      /// <param name="sender">this</param>
      /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data</param>
      private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // This is the reverse direction: a settings change made elsewhere is pushed into the
         // tree. The inequality checks here and in the tree handlers keep the two sides from
         // ping-ponging.
         if (e.PropertyName.Equals("ShowRecordingDoubleClickWarning"))
         {
            if (this.m_RecordingTree.GetShowDialog(RXDialog.DoubleClickRecording) != Properties.Settings.Default.ShowRecordingDoubleClickWarning)
               this.m_RecordingTree.SetShowDialog(RXDialog.DoubleClickRecording, Properties.Settings.Default.ShowRecordingDoubleClickWarning);
         }
         else if (e.PropertyName.Equals("ShowFolderRemoveWarning"))
         {
            if (this.m_RecordingTree.GetShowDialog(RXDialog.RemoveFolder) != Properties.Settings.Default.ShowFolderRemoveWarning)
               this.m_RecordingTree.SetShowDialog(RXDialog.RemoveFolder, Properties.Settings.Default.ShowFolderRemoveWarning);
         }
         else if (e.PropertyName.Equals("ShowAdvancedRecordingActions"))
         {
            if (this.m_RecordingTree.ShowAdvancedRecordingActions != Properties.Settings.Default.ShowAdvancedRecordingActions)
               this.m_RecordingTree.ShowAdvancedRecordingActions = Properties.Settings.Default.ShowAdvancedRecordingActions;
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
         get { return this.m_RecordingTree; }
      }

      #endregion


      /// <summary>
      /// Releases all resources used by the <see cref="T:System.ComponentModel.Component"/>.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (this.components != null)
            {
               this.components.Dispose();
            }
            // A new delegate with the same target and method removes the earlier subscription,
            // because delegates compare by target and method.
            Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(Default_PropertyChanged);
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         ComponentResourceManager resources = new ComponentResourceManager(typeof(RecordingTreeControl));
         this.m_RecordingTree = new RecordingExplorer();
         this.SuspendLayout();
         // 
         // m_RecordingTree
         // 
         this.m_RecordingTree.ActiveNode = null;
         this.m_RecordingTree.AllowDrop = true;
         this.m_RecordingTree.Dock = DockStyle.Fill;
         this.m_RecordingTree.DrawMode = TreeViewDrawMode.OwnerDrawText;
         this.m_RecordingTree.HideSelection = false;
         this.m_RecordingTree.Location = new Point(0, 0);
         this.m_RecordingTree.Name = "m_RecordingTree";
         this.m_RecordingTree.PathSeparator = ".";
         this.m_RecordingTree.SelectedNodes = (List<TreeNode>)resources.GetObject("m_RecordingTree.SelectedNodes");
         this.m_RecordingTree.ShowAdvancedRecordingActions = false;
         this.m_RecordingTree.ShowNodeToolTips = true;
         this.m_RecordingTree.Size = new Size(150, 150);
         this.m_RecordingTree.TabIndex = 0;
         // 
         // RecordingTreeControl
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.None;
         this.Controls.Add(this.m_RecordingTree);
         this.Name = "RecordingTreeControl";
         this.ResumeLayout(false);
      }
   }
}
