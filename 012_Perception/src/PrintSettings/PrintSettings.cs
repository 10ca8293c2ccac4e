/*
 * Shows the acquisition settings as printable tables and lets the user choose which to print.
 * Settings XML comes in through SetStream or LoadRecording, which OnShown also calls when the
 * dialog is opened for a file. It is split into blocks by Blocks and handed to SetBlocks, which
 * fills the check list and links each block to a TableSelectionItem kept in m_Selection by block
 * name. GetPrintLines turns the selected blocks into tab-separated text, applying the option check
 * boxes through Cells, and Preview pages that text through PrintPage. m_Selection can come from an
 * earlier dialog via Populate and goes back out through SelectionItems, so choices carry over
 * between dialogs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Perception.EngineCommon.Settings;
using Perception.PNRF.Settings;

namespace Perception.Controls.Dialogs.PrintSettings
{
	/// <summary>
	/// File > Print settings: the acquisition settings (the engine's settings stream, or those stored
	/// in a recording) as tables, one per settings block (acquisition setup, each mainframe). The
	/// user picks the tables and options and previews or prints them. Opened "from file", it asks
	/// for the recording when shown.
	/// </summary>
	public class PrintSettings : Form
	{
		private readonly bool m_bFromFile;
		private readonly CheckedListBox m_Tables = new CheckedListBox();
		private readonly CheckBox m_RemoveEmptyColumns = new CheckBox();
		private readonly CheckBox m_UseRangeFromTo = new CheckBox();
		private readonly CheckBox m_UseTUPerVolt = new CheckBox();
		private readonly CheckBox m_UseClockPulses = new CheckBox();
		private readonly Button m_Preview = new Button();
		private readonly Button m_Close = new Button();
		private readonly List<XElement> m_Blocks = new List<XElement>();
		/// <summary>
		/// Keyed by BlockName; blocks that share a name share one item, so a single choice covers
		/// all of them.
		/// </summary>
		private Dictionary<string, TableSelectionItem> m_Selection = new Dictionary<string, TableSelectionItem>();
		/// <summary>
		/// Snapshot taken by Preview, with the index PrintPage continues from on each page.
		/// </summary>
		private List<string> m_PrintLines;
		private int m_PrintLine;

		public PrintSettings(bool fromFile)
		{
			m_bFromFile = fromFile;
			Text = "Print settings";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 330);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			m_Tables.SetBounds(12, 12, 396, 170);
			m_Tables.CheckOnClick = true;
			// ItemCheck fires before the check state changes, so the new state is read from
			// e.NewValue rather than from the list.
			m_Tables.ItemCheck += (s, e) => ((TableSelectionItem)m_Tables.Items[e.Index]).Selected = e.NewValue == CheckState.Checked;
			AddOption(m_RemoveEmptyColumns, "Remove empty columns", 190);
			AddOption(m_UseRangeFromTo, "Range from/to instead of span/offset", 214);
			AddOption(m_UseTUPerVolt, "Technical units per volt", 238);
			AddOption(m_UseClockPulses, "Clock pulses per unit", 262);
			m_Preview.SetBounds(236, 294, 84, 26);
			m_Preview.Text = "Preview";
			// Stays off until SetBlocks has at least one block to show.
			m_Preview.Enabled = false;
			m_Preview.Click += (s, e) => Preview();
			m_Close.SetBounds(324, 294, 84, 26);
			m_Close.Text = "Close";
			m_Close.DialogResult = DialogResult.Cancel;
			CancelButton = m_Close;
			Controls.AddRange(new Control[] { m_Tables, m_Preview, m_Close });
		}

		public bool RemoveEmptyColumns { get { return m_RemoveEmptyColumns.Checked; } }

		public bool UseRangeFromToInsteadOfSpanOffset { get { return m_UseRangeFromTo.Checked; } }

		public bool UseTUPerVolt { get { return m_UseTUPerVolt.Checked; } }

		public bool UseClockPulsesPerUnit { get { return m_UseClockPulses.Checked; } }

		/// <summary>The tables by name with their choice.</summary>
		public Dictionary<string, TableSelectionItem> SelectionItems { get { return m_Selection; } }

		public void Initialize(bool removeEmptyColumns, bool useRangeFromTo, bool useTUPerVolt, bool useClockPulsesPerUnit)
		{
			m_RemoveEmptyColumns.Checked = removeEmptyColumns;
			m_UseRangeFromTo.Checked = useRangeFromTo;
			m_UseTUPerVolt.Checked = useTUPerVolt;
			m_UseClockPulses.Checked = useClockPulsesPerUnit;
		}

		/// <summary>The choice of an earlier dialog; null for none.</summary>
		public void Populate(Dictionary<string, TableSelectionItem> selection)
		{
			// Takes effect for blocks loaded afterwards: SetBlocks looks names up in m_Selection
			// and only adds missing ones, so entries passed here decide the initial check marks.
			if (selection != null) m_Selection = selection;
		}

		/// <summary>Reads the settings stored in a recording (engine settings and mainframe blobs).</summary>
		public void LoadRecording(string fileName)
		{
			List<XElement> blocks = new List<XElement>();
			foreach (ISettingsInfo info in new PNRFSettingsProvider(fileName).Settings)
			{
				using (Stream stream = PNRFSettingsProvider.StreamFromSettings(info))
				{
					XElement root = Parse(stream);
					// A settings stream that is not well-formed XML gives null and is skipped; the
					// other streams still load.
					if (root != null) blocks.Add(root);
				}
			}
			// Each root is split on its own, so a recording with one multi-block root and one
			// single-mainframe root yields that root's children plus the mainframe block.
			SetBlocks(blocks.SelectMany(Blocks).ToList());
		}

		/// <summary>Reads the engine's settings stream.</summary>
		public void SetStream(Stream stream)
		{
			XElement root = Parse(stream);
			SetBlocks(root == null ? new List<XElement>() : Blocks(root).ToList());
		}

		/// <summary>The lines printed for the selected tables.</summary>
		public List<string> GetPrintLines()
		{
			List<string> lines = new List<string>();
			foreach (XElement block in m_Blocks)
			{
				TableSelectionItem item;
				// A block with no entry in m_Selection is printed; only an entry whose Selected is
				// false excludes it.
				if (m_Selection.TryGetValue(BlockName(block), out item) && !item.Selected) continue;
				lines.Add(BlockName(block));
				// Every element of the block that has attributes, the block itself included,
				// becomes a row in document order, with its attributes as cells.
				List<Dictionary<string, string>> rows = block.DescendantsAndSelf().Where(e => e.HasAttributes).Select(Cells).ToList();
				// Columns are the union of all rows' attribute names in first-seen order. Example:
				// rows {A=1, B=""} and {A=2, C=3} give A, B, C; with RemoveEmptyColumns B drops
				// out because no row has text there, while C stays.
				List<string> columns = rows.SelectMany(r => r.Keys).Distinct().ToList();
				if (RemoveEmptyColumns)
					columns = columns.Where(c => rows.Any(r => r.ContainsKey(c) && r[c].Length > 0)).ToList();
				lines.Add("  " + string.Join("\t", columns));
				foreach (Dictionary<string, string> cells in rows)
				{
					// A row lacking a column prints an empty cell, so every line has the same
					// number of tab-separated fields.
					lines.Add("  " + string.Join("\t", columns.Select(c => cells.ContainsKey(c) ? cells[c] : string.Empty)));
				}
				lines.Add(string.Empty);
			}
			return lines;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (!m_bFromFile) return;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Recordings (*.pnrf)|*.pnrf|All files (*.*)|*.*";
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					Close();
					return;
				}
				LoadRecording(dialog.FileName);
			}
		}

		private void AddOption(CheckBox box, string text, int top)
		{
			box.SetBounds(12, top, 396, 22);
			box.Text = text;
			Controls.Add(box);
		}

		private static XElement Parse(Stream stream)
		{
			try
			{
				// Only XmlException is caught; the callers treat null as no settings.
				return XElement.Parse(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
			}
			catch (System.Xml.XmlException)
			{
				return null;
			}
		}

		/// <summary>A settings root holds blocks (setup, mainframes); a single mainframe's settings are one block.</summary>
		private static IEnumerable<XElement> Blocks(XElement root)
		{
			// A root with attributes or without child elements is itself the one block; otherwise
			// each child is a block. Example: a root without attributes holding two child elements
			// gives two tables.
			return root.HasAttributes || !root.HasElements ? new[] { root } : root.Elements();
		}

		private static string BlockName(XElement block)
		{
			string name = (string)block.Attribute("Name");
			// Example: an element Mainframe with Name="A" gives "Mainframe A"; without a Name
			// attribute it gives just "Mainframe".
			return string.IsNullOrEmpty(name) ? block.Name.LocalName : block.Name.LocalName + " " + name;
		}

		/// <summary>A row's cells; with "range from/to", Span and Offset become From and To.</summary>
		private Dictionary<string, string> Cells(XElement row)
		{
			// If either value is not an invariant-culture number, Span and Offset are left as they
			// are.
			Dictionary<string, string> cells = row.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
			double span, offset;
			if (UseRangeFromToInsteadOfSpanOffset && cells.ContainsKey("Span") && cells.ContainsKey("Offset")
				&& double.TryParse(cells["Span"], NumberStyles.Float, CultureInfo.InvariantCulture, out span)
				&& double.TryParse(cells["Offset"], NumberStyles.Float, CultureInfo.InvariantCulture, out offset))
			{
				cells.Remove("Span");
				cells.Remove("Offset");
				// Offset is taken as the centre and Span as the full width: Span 10 and Offset 2
				// give From -3 and To 7. From and To are added after the row's other attribute
				// names.
				cells["From"] = (offset - span / 2).ToString(CultureInfo.InvariantCulture);
				cells["To"] = (offset + span / 2).ToString(CultureInfo.InvariantCulture);
			}
			return cells;
		}

		/// <summary>Shows the blocks as tables; called from the loading thread too.</summary>
		private void SetBlocks(List<XElement> blocks)
		{
			// Invoke needs a window handle, so calls made before the form has one run directly on
			// the calling thread.
			if (IsHandleCreated && InvokeRequired)
			{
				Invoke(new Action<List<XElement>>(SetBlocks), blocks);
				return;
			}
			m_Blocks.Clear();
			m_Blocks.AddRange(blocks);
			m_Tables.Items.Clear();
			foreach (XElement block in blocks)
			{
				string name = BlockName(block);
				TableSelectionItem item;
				// Names not seen before start selected; known names keep the earlier choice.
				if (!m_Selection.TryGetValue(name, out item))
				{
					item = new TableSelectionItem(name, true);
					m_Selection[name] = item;
				}
				m_Tables.Items.Add(item, item.Selected);
			}
			m_Preview.Enabled = blocks.Count > 0;
		}

		private void Preview()
		{
			m_PrintLines = GetPrintLines();
			m_PrintLine = 0;
			using (PrintDocument document = new PrintDocument())
			using (PrintPreviewDialog preview = new PrintPreviewDialog())
			{
				document.DocumentName = Text;
				// The preview's Print button prints the same document again, so the line index is
				// reset at every print start, not only before the preview.
				document.BeginPrint += (s, e) => m_PrintLine = 0;
				document.PrintPage += PrintPage;
				preview.Document = document;
				preview.ShowDialog(this);
			}
		}

		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			using (Font font = new Font(FontFamily.GenericMonospace, 8f))
			{
				float y = e.MarginBounds.Top;
				float height = font.GetHeight(e.Graphics);
				// Lines are drawn while the next one still fits above the bottom margin. Example:
				// 1000 units between the margins and a 12-unit line height give 83 lines per page,
				// since 83 × 12 = 996 and 84 × 12 = 1008.
				while (m_PrintLine < m_PrintLines.Count && y + height <= e.MarginBounds.Bottom)
				{
					e.Graphics.DrawString(m_PrintLines[m_PrintLine++].Replace("\t", "  "), font, Brushes.Black, e.MarginBounds.Left, y);
					y += height;
				}
			}
			// m_PrintLine carries over, so the next PrintPage call continues where this page
			// stopped.
			e.HasMorePages = m_PrintLine < m_PrintLines.Count;
		}
	}
}
