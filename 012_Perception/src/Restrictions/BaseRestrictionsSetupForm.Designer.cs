using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Perception.Common.Helpers;
using Perception.DXperience;
using Perception.Win32;

namespace Perception.Restrictions
{
    partial class BaseRestrictionsSetupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Button btnOK;
        private Button btnCancel;
        private ListView listViewMenus;
        private Button btnApply;
        private ColumnHeader columnHeader1;
        private TreeView treeViewMenuItems;
        private Label lblRestrictionItem;
        private Label label2;
        private Button btnResetAll;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseRestrictionsSetupForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.listViewMenus = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.btnApply = new System.Windows.Forms.Button();
            this.treeViewMenuItems = new System.Windows.Forms.TreeView();
            this.lblRestrictionItem = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnResetAll = new System.Windows.Forms.Button();
            this.lblDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // listViewMenus
            // 
            resources.ApplyResources(this.listViewMenus, "listViewMenus");
            this.listViewMenus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewMenus.FullRowSelect = true;
            this.listViewMenus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewMenus.HideSelection = false;
            this.listViewMenus.MultiSelect = false;
            this.listViewMenus.Name = "listViewMenus";
            this.listViewMenus.ShowGroups = false;
            this.listViewMenus.UseCompatibleStateImageBehavior = false;
            this.listViewMenus.View = System.Windows.Forms.View.Details;
            this.listViewMenus.SelectedIndexChanged += new System.EventHandler(this.listViewMenus_SelectedIndexChanged);
            this.listViewMenus.SizeChanged += new System.EventHandler(this.listViewMenus_SizeChanged);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // treeViewMenuItems
            // 
            resources.ApplyResources(this.treeViewMenuItems, "treeViewMenuItems");
            this.treeViewMenuItems.FullRowSelect = true;
            this.treeViewMenuItems.Name = "treeViewMenuItems";
            this.treeViewMenuItems.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewMenuItems_AfterCheck);
            this.treeViewMenuItems.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewMenuItems_NodeMouseClick);
            // 
            // lblRestrictionItem
            // 
            this.lblRestrictionItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(196)))), ((int)(((byte)(228)))));
            this.lblRestrictionItem.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblRestrictionItem, "lblRestrictionItem");
            this.lblRestrictionItem.Name = "lblRestrictionItem";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(196)))), ((int)(((byte)(228)))));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Name = "label2";
            // 
            // btnResetAll
            // 
            resources.ApplyResources(this.btnResetAll, "btnResetAll");
            this.btnResetAll.Name = "btnResetAll";
            this.btnResetAll.Click += new System.EventHandler(this.btnResetAll_Click);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.BorderColor = System.Drawing.Color.Black;
            this.lblDescription.Name = "lblDescription";
            //
            // BaseRestrictionsSetupForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnResetAll);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblRestrictionItem);
            this.Controls.Add(this.treeViewMenuItems);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.listViewMenus);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseRestrictionsSetupForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }
        #endregion
        private Controls.Extended_Controls.BorderedLabel lblDescription;
    }
}
