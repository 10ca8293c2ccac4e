/*
 * A user control showing one server: group title, LED, status text, a start/stop button, an
 * auto-start checkbox and an information label. Init attaches the server and disables the control
 * when there is none. UpdateStatus sets the LED and status text from the server, then UpdateButton
 * chooses Start or Stop from CanStart and CanStop. A button click starts or stops the server and
 * refreshes the display. Within this control the display is refreshed only by Init, a click, or a
 * change to the button captions.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Perception.Win32;
using Perception.Controls;
using Perception.Remoting;
using Perception.Remoting.Enumerations;

namespace Perception.Settings.Controls.UserControls
{
	internal class BaseServerGroup : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox grpServer;
		private System.Windows.Forms.Label lblStatus;
		private Perception.Controls.Led led;
		/// <summary>
		/// Stays null until Init. Every update method returns early while it is null.
		/// </summary>
		private  Perception.Remoting.BaseServer m_Server = null;
        
        private System.Windows.Forms.Button m_Button;
        private System.Windows.Forms.CheckBox chkAutoStart;
        private System.Windows.Forms.Label lblInformation;
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #region Public Properties - Components
        [Browsable(false)]
        public string ServerName {
            get { return grpServer.Text; }
            set { grpServer.Text = value; }
        }

        // String to Display on Start Button
        private string m_strStartText = Resources.IDS_STARTNOW;
        [Browsable(false)]
        public string StartButtonText {
            get { return m_strStartText; }
            set {
                m_strStartText = value;
                UpdateButton();
            }
        }

        // String to Display on Stop Button
        private string m_strStopText = Resources.IDS_STOPNOW;
        [Browsable(false)]
        public string StopButtonText {
            get { return m_strStopText; }
            set {
                m_strStopText = value;
                UpdateButton();
            }
        }
        [Browsable(false)]
        public string AutoStartText {
            get { return chkAutoStart.Text; }
            set { chkAutoStart.Text = value; }
        }

        [Browsable(false)]
        public bool AutoStart {
            get { return chkAutoStart.Checked; }
            set { chkAutoStart.Checked = value; }
        }

        [Browsable(false)]
        public string Information {
            get { return lblInformation.Text; }
            set { lblInformation.Text = value; }
        }
        #endregion
        #region Construction/Destruction
        public BaseServerGroup()
		{
			// This call is required by the Windows.Forms designer.
			InitializeComponent();
		}
		
		/// <summary>
        /// Initiallizes the Group Control with the server it is to manage.
        /// </summary>
		public void Init(BaseServer Server){
			m_Server = Server;
			// Disabling the user control also disables all its child controls. Init(null) clears
			// any previously attached server.
			this.Enabled = (null == m_Server ? false : true);
			if(!this.Enabled) return;

			// Update Status Display of Control
			UpdateStatus();
		}// Init(..)
		#endregion

        #region Private Methods
		private void UpdateStatus(){
			if(null == m_Server) return;

			if(null != led){
				// Only Stopped and Running change the LED; any other status leaves the LED as
				// it was.
				switch(m_Server.Status){
					case ServerStatus.Stopped:	led.LedState = LedState.Off;		break;
					case ServerStatus.Running:		led.LedState = LedState.On;			break;
				}
			}

			if(null != lblStatus) {
				lblStatus.Text = m_Server.GetStatusDescription();
			}
			
            // Update Button Text
			UpdateButton();
		}
        private void UpdateButton(){
			if(null == m_Server) return;

			// CanStart is checked first, so the button shows Start if both are true. When neither
			// is true, the button is disabled but keeps its last caption.
			if(m_Server.CanStart){
				m_Button.Enabled = true;
				m_Button.Text = m_strStartText;
			}else if(m_Server.CanStop){
				m_Button.Enabled = true;
				m_Button.Text = m_strStopText;
			}else{
				m_Button.Enabled = false;
			}
		}		
        #endregion        
        #region Event Handlers
        /// <summary>
        /// Uses the same Start-before-Stop precedence as UpdateButton, so the action matches the
        /// caption shown.
        /// </summary>
        private void m_Button_Click(object sender, System.EventArgs e) {
            if (null == m_Server) return;

            try {
                if (m_Server.CanStart) {
                    m_Server.Start();
                } else if (m_Server.CanStop) {
                    m_Server.Stop();
                }
                // Skipped if Start or Stop throws. The display then keeps its previous state, and
                // the exception is reported through the assert below.
                UpdateStatus();
            } catch (Exception exc) {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }// m_Button_Click(..)
        #endregion

        #region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseServerGroup));
			this.grpServer = new System.Windows.Forms.GroupBox();
            this.lblInformation = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.led = new Perception.Controls.Led();
			this.m_Button = new System.Windows.Forms.Button();
            this.chkAutoStart = new System.Windows.Forms.CheckBox();
			this.grpServer.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpServer
			// 
            this.grpServer.Controls.Add(this.lblInformation);
			this.grpServer.Controls.Add(this.lblStatus);
			this.grpServer.Controls.Add(this.led);
			this.grpServer.Controls.Add(this.m_Button);
            this.grpServer.Controls.Add(this.chkAutoStart);
            resources.ApplyResources(this.grpServer, "grpServer");
			this.grpServer.Name = "grpServer";
			this.grpServer.TabStop = false;
            // 
            // lblInformation
            // 
            resources.ApplyResources(this.lblInformation, "lblInformation");
            this.lblInformation.Name = "lblInformation";			
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
			this.lblStatus.Name = "lblStatus";
			// 
			// led
			// 
			this.led.BackColor = System.Drawing.Color.Transparent;
			this.led.LedColor = Perception.Controls.LedColor.Red;
            resources.ApplyResources(this.led, "led");
			this.led.Name = "led";
			// 
			// m_Button
			// 
            resources.ApplyResources(this.m_Button, "m_Button");
			this.m_Button.Name = "m_Button";
			this.m_Button.Click += new System.EventHandler(this.m_Button_Click);
            // 
            // chkAutoStart
            // 
            resources.ApplyResources(this.chkAutoStart, "chkAutoStart");
            this.chkAutoStart.Name = "chkAutoStart";
            // 
            // BaseServerGroup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.grpServer);
			this.Name = "BaseServerGroup";
			this.grpServer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
