namespace Perception.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A drop-down list of images to choose one from: first the "no image" entry, then Images,
    /// then CustomImages (images the user added), last the "more images" entry, which lets the
    /// user add an image file to CustomImages. Value is the chosen image; ValueChanged follows it.
    /// </summary>
    public class ImageComboBox : ComboBox
    {
        private const int c_ImageSize = 32;

        private Image[] m_Images = new Image[0];
        private List<Image> m_CustomImages = new List<Image>();
        private Image m_Value;
        private string m_NoImageText = "No Image";
        private string m_MoreImagesText = "More Images...";
        private bool m_Filling;

        public event ImagePicker.ValueChangedEventHandler ValueChanged;

        public ImageComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = c_ImageSize + 4;
            Fill();
        }

        [DefaultValue(null)]
        public Image[] Images
        {
            get { return m_Images; }
            set { m_Images = value ?? new Image[0]; Fill(); }
        }

        public Image[] CustomImages
        {
            get { return m_CustomImages.ToArray(); }
            set { m_CustomImages = value == null ? new List<Image>() : value.ToList(); Fill(); }
        }

        [DefaultValue(null)]
        public Image Value
        {
            get { return m_Value; }
            set
            {
                if (ImageComparer.AreEqual(m_Value, value))
                    return;
                m_Value = value;
                SelectValue();
                ValueChanged?.Invoke(this, new ImageEventArgs(value));
            }
        }

        public string NoImageText
        {
            get { return m_NoImageText; }
            set { m_NoImageText = value; Invalidate(); }
        }

        public string MoreImagesText
        {
            get { return m_MoreImagesText; }
            set { m_MoreImagesText = value; Invalidate(); }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (m_Filling)
                return;
            if (SelectedItem is MoreEntry)
            {
                Image added = AskForImage();
                if (added != null)
                {
                    m_CustomImages.Add(added);
                    Fill();
                    Value = added;
                }
                else
                {
                    SelectValue();
                }
                return;
            }
            Value = SelectedItem as Image;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                object item = Items[e.Index];
                Rectangle bounds = e.Bounds;
                if (item is Image image)
                {
                    int size = Math.Min(c_ImageSize, bounds.Height - 2);
                    e.Graphics.DrawImage(image, new Rectangle(bounds.Left + 2, bounds.Top + (bounds.Height - size) / 2, size, size));
                }
                else
                {
                    string text = item is MoreEntry ? m_MoreImagesText : m_NoImageText;
                    TextRenderer.DrawText(e.Graphics, text, Font, bounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.HidePrefix);
                }
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Lets the user pick an image file; null when cancelled or unreadable.
        /// </summary>
        protected virtual Image AskForImage()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images|*.png;*.bmp;*.gif;*.jpg;*.jpeg;*.ico|All files|*.*";
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
                    return null;
                try
                {
                    using (Image file = Image.FromFile(dialog.FileName))
                        return new Bitmap(file);
                }
                catch (Exception ex) when (ex is OutOfMemoryException || ex is System.IO.IOException || ex is ArgumentException)
                {
                    return null;
                }
            }
        }

        private void Fill()
        {
            m_Filling = true;
            try
            {
                Items.Clear();
                Items.Add(NoneEntry.Instance);
                foreach (Image image in m_Images.Concat(m_CustomImages).Where(i => i != null))
                    Items.Add(image);
                Items.Add(MoreEntry.Instance);
            }
            finally
            {
                m_Filling = false;
            }
            SelectValue();
        }

        private void SelectValue()
        {
            m_Filling = true;
            try
            {
                int index = 0;
                if (m_Value != null)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        if (Items[i] is Image image && ImageComparer.AreEqual(image, m_Value))
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index == 0)
                    {
                        Items.Insert(Items.Count - 1, m_Value);
                        index = Items.Count - 2;
                    }
                }
                SelectedIndex = index;
            }
            finally
            {
                m_Filling = false;
            }
        }

        private sealed class NoneEntry
        {
            internal static readonly NoneEntry Instance = new NoneEntry();
        }

        private sealed class MoreEntry
        {
            internal static readonly MoreEntry Instance = new MoreEntry();
        }
    }
}
