using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Perception.Properties;
using Perception.Win32;

namespace Perception.Dialogs
{
    /// <summary>
    /// The start-up trace window: a small window that shows what the start is doing. It lives on
    /// the thread that starts the program, before that thread runs its message loop, so each new
    /// text is drawn at once. SetInformation formats a resource string with its arguments; Trace
    /// writes it to the log, Screen shows it in the window.
    /// </summary>
    internal class StartupDlgHost
    {
        private Form m_Form;
        private Label m_Label;

        public void CreateDialog()
        {
            if (m_Form != null)
            {
                return;
            }

            m_Label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            m_Form = new Form
            {
                Text = Application.ProductName,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                ClientSize = new Size(360, 60),
            };
            m_Form.Controls.Add(m_Label);
            ShowDialog();
        }

        public void SetInformation(InformationMode mode, string resourceName, params object[] args)
        {
            string text = Resources.ResourceManager.GetString(resourceName, Resources.Culture) ?? resourceName;
            try
            {
                if (args != null && args.Length > 0)
                {
                    text = string.Format(text, args);
                }
            }
            catch (FormatException e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            if ((mode & InformationMode.Trace) == InformationMode.Trace)
            {
                Trace.TraceInformation(text);
            }

            if ((mode & InformationMode.Screen) == InformationMode.Screen && m_Form != null)
            {
                m_Label.Text = text;
                m_Form.Update();
            }
        }

        public void HideDialog()
        {
            m_Form?.Hide();
        }

        public void ShowDialog()
        {
            if (m_Form != null)
            {
                m_Form.Show();
                m_Form.Update();
            }
        }

        public void DestroyDialog()
        {
            if (m_Form != null)
            {
                m_Form.Close();
                m_Form.Dispose();
                m_Form = null;
            }
        }
    }
}
