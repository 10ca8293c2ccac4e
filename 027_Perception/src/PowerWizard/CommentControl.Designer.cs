namespace Perception.PowerWizard {
	partial class CommentControl {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.PowerWizard.CommentControl));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.cbtbComment = new Perception.Controls.Extended_Controls.CUEBannerPlaceholderCommentTextBox();
			this.tllComment = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.cbtbComment, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.tllComment, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// cbtbComment
			// 
			this.cbtbComment.AllowDrop = true;
			this.cbtbComment.CommentDataSource = null;
			resources.ApplyResources(this.cbtbComment, "cbtbComment");
			this.cbtbComment.Name = "cbtbComment";
			this.cbtbComment.OriginalText = "";
			// 
			// tllComment
			// 
			resources.ApplyResources(this.tllComment, "tllComment");
			this.tllComment.Name = "tllComment";
			// 
			// CommentControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "CommentControl";
			resources.ApplyResources(this, "$this");
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private Perception.Controls.Extended_Controls.CUEBannerPlaceholderCommentTextBox cbtbComment;
		private Perception.Controls.Extended_Controls.TransparentLinedLabel tllComment;
	}
}
