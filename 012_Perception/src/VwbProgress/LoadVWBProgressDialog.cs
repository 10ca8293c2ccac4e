using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.XmlTools;
using Perception.XmlTools.Enumerations;

namespace Perception
{
	/// <summary>
	/// The progress of a workbench or experiment load: picture, text, title, a bar with the total
	/// progress and, under "Details", every step with its category and result. It runs on its own
	/// UI thread (Workbench.ShowProgress); Process and the other calls may come from the loading
	/// thread. After Finished it closes itself when AutoClose is set and no error was logged.
	/// </summary>
	public class LoadVWBProgressDialog : Form
	{
		private readonly PictureBox m_Picture = new PictureBox();
		private readonly Label m_Text = new Label();
		private readonly ProgressBar m_Progress = new ProgressBar();
		private readonly ListView m_Details = new ListView();
		private readonly CheckBox m_ShowDetails = new CheckBox();
		private readonly CheckBox m_AutoClose = new CheckBox();
		private readonly Button m_Close = new Button();
		private readonly List<ProgressEventArgs> m_Pending = new List<ProgressEventArgs>();
		private bool m_bHasErrors;

		public LoadVWBProgressDialog()
		{
			Text = "Perception";
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(520, 360);
			MinimumSize = new Size(360, 200);
			ShowInTaskbar = true;

			m_Picture.SetBounds(12, 12, 40, 40);
			m_Picture.SizeMode = PictureBoxSizeMode.Zoom;
			m_Text.SetBounds(62, 12, 446, 40);
			m_Text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_Progress.SetBounds(12, 60, 496, 20);
			m_Progress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_Details.SetBounds(12, 88, 496, 224);
			m_Details.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_Details.View = View.Details;
			m_Details.FullRowSelect = true;
			m_Details.Columns.Add("Category", 90);
			m_Details.Columns.Add("Action", 300);
			m_Details.Columns.Add("Result", 90);
			m_ShowDetails.SetBounds(12, 324, 120, 24);
			m_ShowDetails.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_ShowDetails.Text = "Details";
			m_ShowDetails.Checked = true;
			m_ShowDetails.CheckedChanged += (s, e) => m_Details.Visible = m_ShowDetails.Checked;
			m_AutoClose.SetBounds(140, 324, 200, 24);
			m_AutoClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_AutoClose.Text = "Close when finished";
			m_Close.SetBounds(428, 322, 80, 26);
			m_Close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_Close.Text = "Close";
			m_Close.Enabled = false;
			m_Close.Click += (s, e) => Close();
			Controls.AddRange(new Control[] { m_Picture, m_Text, m_Progress, m_Details, m_ShowDetails, m_AutoClose, m_Close });
		}

		public Image Picture
		{
			get { return m_Picture.Image; }
			set { m_Picture.Image = value; }
		}

		public bool AutoClose
		{
			get { return m_AutoClose.Checked; }
			set { m_AutoClose.Checked = value; }
		}

		public bool ShowDetails
		{
			get { return m_ShowDetails.Checked; }
			set { m_ShowDetails.Checked = value; }
		}

		/// <summary>True once an error step was shown.</summary>
		public bool HasErrors
		{
			get { return m_bHasErrors; }
		}

		/// <summary>The steps shown so far (category, action, result).</summary>
		public IEnumerable<ListViewItem> Steps
		{
			get { foreach (ListViewItem item in m_Details.Items) yield return item; }
		}

		public void SetText(string text)
		{
			RunOnOwnThread(() => m_Text.Text = text);
		}

		public void SetTitle(string title)
		{
			RunOnOwnThread(() => Text = title);
		}

		/// <summary>The engine's connection step can be skipped: the bar shows it runs without a known end.</summary>
		public void SkippableProgress(bool skipPossible)
		{
			RunOnOwnThread(() => m_Progress.Style = skipPossible ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks);
		}

		/// <summary>Shows the given steps; the caller may clear its list afterwards.</summary>
		public void Process(List<ProgressEventArgs> steps)
		{
			ProgressEventArgs[] copy = steps.ToArray();
			lock (m_Pending)
			{
				m_Pending.AddRange(copy);
			}
			RunOnOwnThread(ShowPending);
		}

		/// <summary>The load has ended: the bar is full and Close is offered.</summary>
		public void Finished()
		{
			RunOnOwnThread(() =>
			{
				m_Progress.Style = ProgressBarStyle.Blocks;
				m_Progress.Value = m_Progress.Maximum;
				m_Close.Enabled = true;
			});
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_Details.Visible = m_ShowDetails.Checked;
			ShowPending();
		}

		private void ShowPending()
		{
			ProgressEventArgs[] steps;
			lock (m_Pending)
			{
				steps = m_Pending.ToArray();
				m_Pending.Clear();
			}
			foreach (ProgressEventArgs step in steps)
			{
				string action = string.IsNullOrEmpty(step.LocalizedActionInfo) ? step.ActionInfo : step.LocalizedActionInfo;
				ListViewItem item = new ListViewItem(new[] { step.Category ?? string.Empty, action ?? string.Empty, step.EntryType.ToString() });
				if (step.EntryType == EntryType.Error)
				{
					m_bHasErrors = true;
					item.ForeColor = Color.Red;
				}
				else if (step.EntryType == EntryType.Warning)
				{
					item.ForeColor = Color.DarkOrange;
				}
				m_Details.Items.Add(item);
				m_Progress.Value = Math.Max(m_Progress.Minimum, Math.Min(m_Progress.Maximum, step.TotalPercentage));
			}
		}

		/// <summary>Runs now when on the dialog's thread or before its handle exists, else on its thread.</summary>
		private void RunOnOwnThread(Action action)
		{
			if (IsDisposed) return;
			if (IsHandleCreated && InvokeRequired) BeginInvoke(action);
			else action();
		}
	}
}
