/*
 * Edits a comment that can be bound to an ICommentDataSource. Typing is written to the source's
 * OriginalText, and the source's OriginalTextChanged shows its text again. m_Updating marks a
 * transfer in either direction, so the write and the event don't bounce back and forth. Dropped
 * text goes in at the caret.
 */
namespace Perception.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Perception.Interfaces.InfoComment;

    /// <summary>
    /// A multi-line text box for a comment that may hold placeholders. With a comment data source
    /// it shows the source's text, writes what the user types back into it (unless the source is
    /// read-only) and follows the source's changes. Text dropped on it is inserted at the caret.
    /// </summary>
    public class PlaceholderCommentTextBox : TextBox
    {
        private ICommentDataSource m_CommentDataSource;
        private bool m_Updating;

        public PlaceholderCommentTextBox()
        {
            Multiline = true;
            AllowDrop = true;
        }

        /// <summary>
        /// The comment as the user typed it, placeholders unexpanded.
        /// </summary>
        [DefaultValue("")]
        public string OriginalText
        {
            get { return Text; }
            // null is stored as an empty string.
            set { Text = value ?? string.Empty; }
        }

        [DefaultValue(null), Browsable(false)]
        public ICommentDataSource CommentDataSource
        {
            get { return m_CommentDataSource; }
            set
            {
                // Returning early for the same source keeps the handler from being subscribed
                // twice.
                if (m_CommentDataSource == value)
                    return;
                // Unhooks the old source so that it stops updating this box.
                if (m_CommentDataSource != null)
                    m_CommentDataSource.OriginalTextChanged -= CommentDataSource_OriginalTextChanged;
                m_CommentDataSource = value;
                if (m_CommentDataSource != null)
                {
                    m_CommentDataSource.OriginalTextChanged += CommentDataSource_OriginalTextChanged;
                    // ReadOnly is taken from the source only here, while OnTextChanged checks
                    // ReadOnlyDS again on every change. Setting the source to null leaves ReadOnly
                    // and the text as they were.
                    ReadOnly = m_CommentDataSource.ReadOnlyDS;
                    ShowSourceText();
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Skipped while ShowSourceText sets Text, so text that came from the source is not
            // written back to it.
            if (!m_Updating && m_CommentDataSource != null && !m_CommentDataSource.ReadOnlyDS)
            {
                m_Updating = true;
                try
                {
                    // The source may raise OriginalTextChanged during this write; m_Updating makes
                    // the handler ignore it.
                    m_CommentDataSource.OriginalText = Text;
                }
                finally
                {
                    m_Updating = false;
                }
            }
            base.OnTextChanged(e);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            // Only text is accepted, and only while the box is editable; otherwise the effect
            // stays as the base left it.
            if (!ReadOnly && drgevent.Data != null && drgevent.Data.GetDataPresent(DataFormats.Text))
                drgevent.Effect = DragDropEffects.Copy;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            if (ReadOnly || drgevent.Data == null || !drgevent.Data.GetDataPresent(DataFormats.Text))
                return;
            // Replaces the selection, or inserts at the caret when nothing is selected; the change
            // reaches the source through OnTextChanged.
            SelectedText = (string)drgevent.Data.GetData(DataFormats.Text);
            Focus();
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the source so that its event no longer holds this control.
            if (disposing)
                CommentDataSource = null;
            base.Dispose(disposing);
        }

        private void CommentDataSource_OriginalTextChanged(object sender, EventArgs e)
        {
            if (!m_Updating)
                ShowSourceText();
        }

        private void ShowSourceText()
        {
            m_Updating = true;
            try
            {
                // Only called while a source is set; a null text shows as empty.
                Text = m_CommentDataSource.OriginalText ?? string.Empty;
            }
            finally
            {
                m_Updating = false;
            }
        }
    }
}
