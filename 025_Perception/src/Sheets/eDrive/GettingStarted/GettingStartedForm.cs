/*
 * Plays a getting-started video from a Help folder beside the entry assembly, with a "show at
 * start" checkbox and a website link. A static field tracks the open instance. The constructor
 * sets it, and closing the form or discarding it unshown clears it, so ShowModeless does nothing
 * while that field is set. ShowAtStart builds the form at most once per process. It shows the form
 * on the first Application.Idle only if the saved setting, the checkbox and the video file all
 * allow it, and disposes it unshown if the owner is disposed first. On closing, the checkbox value
 * is written back to user settings.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using Perception.Core.Binding;
using Perception.Sheets.eDrive;

namespace Perception.Sheets.eDrive.GettingStarted
{
    /// <summary>
    /// Summary description for GettingStartedForm.
    /// </summary>
    internal class GettingStartedForm : DXperience.PerceptionForm
    {
        #region construction

        private GettingStartedForm()
        {
            // This is set before anything else, so every constructed form blocks ShowModeless.
            // That includes one built by ShowAtStart that is still waiting for idle.
            _currentInstance = this;

            InitializeComponent();

            // playback
            _player = new Perception.Controls.Generic.MediaPlayerControl();

            string mediaPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // The video is looked up beside the entry assembly's executable, not in the current
            // directory, and ShowWhenApplicationIdle checks this same path for existence.
            mediaPath = Path.Combine(mediaPath, "Help", "ePower_Getting started.mp4");
            _playerViewModel = new Perception.Controls.Generic.MediaPlaybackViewModel(_player, new Uri(mediaPath));
            _playerViewModel.AutoPlay = true;
            _player.DataContext = _playerViewModel;
            // The WPF player is hosted inside the WinForms ElementHost, with the view model as its
            // data context so playback starts automatically.
            this.elementHost1.Child = _player;

            // the following statement makes the icon button disapper 
            ShowIcon = false;

            // initial checkbox state
            try
            {
                this.checkShowAtStart.Checked = Properties.Settings.Default.ShowGettingStarted;
            }
            catch
            {
                // If the setting cannot be read, the form defaults to showing at start.
                this.checkShowAtStart.Checked = true;
            }

            // make the link
            int indexInText = llblWebsite.Text.IndexOf("www.");
            llblWebsite.LinkArea = new LinkArea(indexInText, this.WebPage.Length);
        }

        /// <summary>
        /// Opens the form on demand, owned by the given form or, when null, by the active form.
        /// </summary>
        static internal void ShowModeless(Form owner)
        {
            // only one can show at a time
            if (_currentInstance != null)
                return;

            // default to the active form
            if (owner == null)
                owner = Form.ActiveForm;

            GettingStartedForm form = new GettingStartedForm();
            form.Show(owner);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cleared first so that a new instance can be opened even if saving the setting fails.
            _currentInstance = null;

            try
            {
                // save the user's choice
                Perception.Sheets.eDrive.Properties.Settings.Default.ShowGettingStarted = this.checkShowAtStart.Checked;
                Perception.Sheets.eDrive.Properties.Settings.Default.Save();
            }
            catch
            {
                // If saving throws, the in-memory value falls back to true instead of keeping the
                // unsaved choice.
                Perception.Sheets.eDrive.Properties.Settings.Default.ShowGettingStarted = true;
            }

            base.OnClosing (e);
        }

        #endregion construction

        #region event handling

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close ();
        }

        #endregion event handling

        #region show once per session

        /// <summary>
        /// In silent mode this returns before the flag is set, so a later non-silent call can still
        /// show the form.
        /// </summary>
        static internal void ShowAtStart(Control owner)
        {
            if (Common.ProgramProvider.SilentMode)
            {
                // don't start a new instance in silent mode
                return;
            }

            if (!_autoStartShown)
            {
                _autoStartShown = true;
                GettingStartedForm form = new GettingStartedForm();
                form.ShowWhenApplicationIdle(owner);
            }
        }

        /// <summary>
        /// The checkbox was initialised from the same setting in the constructor. If any check
        /// fails, the form releases the instance slot and disposes itself without ever appearing.
        /// </summary>
        private void ShowWhenApplicationIdle(Control owner)
        {
            bool showThisForm = true;

            // don't show if the user doesn't want it shown
            try
            {
                if (!Perception.Sheets.eDrive.Properties.Settings.Default.ShowGettingStarted)
                {
                    showThisForm = false;
                }
            }
            catch
            {
            }

            if (!this.checkShowAtStart.Checked)
            {
                showThisForm = false;
            }

            if (!File.Exists(this._playerViewModel.Source.LocalPath))
            {
                showThisForm = false;
            }

            if (showThisForm)
            {
                // wait until the application is free of work before displaying this form
                this._owner = owner;
                // Watching the owner's disposal lets a pending form clean itself up if the owner
                // goes away before the application becomes idle.
                this._owner.Disposed += new EventHandler(this.OnOwnerDisposed);
                // Idle is raised once the message queue is empty, so the form appears only after
                // start-up work has been processed.
                Application.Idle += new System.EventHandler(this.Application_Idle);
            }
            else
            {
                // don't need this form
                _currentInstance = null;
                this.Dispose ();
            }
        }

        private void OnOwnerDisposed(object sender, EventArgs e)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // subscription made earlier.
            Application.Idle -= new EventHandler(this.Application_Idle);
            this._owner = null;

            // don't need this form
            _currentInstance = null;
            this.Dispose ();
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            // Idle is raised repeatedly, so the handler detaches first; otherwise Show would run
            // on every idle pass.
            Application.Idle -= new EventHandler(this.Application_Idle);

            this.Show (this._owner);
        }

        #endregion show once per session

        #region link handling

        private string WebPage
        {
            get
            {
                string page = llblWebsite.Text;
                page = page.Substring(page.IndexOf("www."));
                int index = page.IndexOf(' ');
                if (0 <= index)
                    page = page.Substring(0, index);
                if (page.EndsWith("."))
                    page = page.Substring(0, page.Length-1);
                return page;
            }
        }

        private void llblWebsite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start (this.WebPage);
        }

        #endregion link handling

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GettingStartedForm));
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.checkShowAtStart = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.llblWebsite = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // checkShowAtStart
            // 
            resources.ApplyResources(this.checkShowAtStart, "checkShowAtStart");
            this.checkShowAtStart.Name = "checkShowAtStart";
            this.checkShowAtStart.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // llblWebsite
            // 
            resources.ApplyResources(this.llblWebsite, "llblWebsite");
            this.llblWebsite.Name = "llblWebsite";
            this.llblWebsite.TabStop = true;
            this.llblWebsite.UseCompatibleTextRendering = true;
            this.llblWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblWebsite_LinkClicked);
            // 
            // GettingStartedForm
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.llblWebsite);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.checkShowAtStart);
            this.Controls.Add(this.elementHost1);
            this.MinimizeBox = false;
            this.Name = "GettingStartedForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private System.Windows.Forms.CheckBox checkShowAtStart;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.LinkLabel llblWebsite;

        /// <summary>
        /// Because this flag is static, only the first ShowAtStart call in a process can create the
        /// form.
        /// </summary>
        private static bool _autoStartShown;
        private Perception.Controls.Generic.MediaPlayerControl _player;
        private Perception.Controls.Generic.MediaPlaybackViewModel _playerViewModel;

        private static GettingStartedForm _currentInstance;
        /// <summary>
        /// Holds the owner between ShowWhenApplicationIdle and the idle callback that shows the
        /// form against it.
        /// </summary>
        private Control _owner;
    }
}
