/*
 * Windows Forms layer over SecurityKeyHelper for license and security-key handling. It creates the
 * singleton, shows key-error dialogs, imports license files and applies key update files. It adds
 * build- and date-based expiration flags to the base status check and shows expiry reminders for
 * private, pre-release and special builds. ShowKeyError calls CheckStatus, may call UpdateKey and
 * CheckValidity, and then calls itself again, so one error can lead to a chain of dialogs.
 * Successful updates and the switch to free mode call Init to reload the key state.
 */
using System.Windows.Forms;
using System;
using Perception.Interfaces;
using Perception.Properties;
using Perception.Win32;
using System.Xml;
using System.IO;
using System.Diagnostics;
using Perception.Common;
using Perception.Dialogs;
using Perception.Hasp;
using RecordingInterface;

namespace Perception
{
    class SecurityKeyHelperWinforms : SecurityKeyHelper
    {
        private static SecurityKeyHelperWinforms m_Instance;

        /// <summary>
        /// Created lazily. The key handle is initialized before Init, and the instance is stored
        /// only after both steps. If CreateInstance returns null, the property returns null and the
        /// next access tries again.
        /// </summary>
        public static SecurityKeyHelperWinforms Instance
        {
            get
            {
                if (m_Instance != null) 
                {
                    return m_Instance;
                }

                SecurityKeyHelperWinforms instance = CreateInstance();

                if (instance != null)
                {
                    instance.m_iKey = instance.KeyFuncInit(Prog.Perception);
                    instance.Init();
                    m_Instance = instance;
                }

                return m_Instance;
            }
        }

        private static bool m_bExpirationNotified;
        /// <summary>
        /// The static flag makes this run at most once per process. The actual work is deferred to
        /// the next Application.Idle, once the message loop is idle.
        /// </summary>
        internal static void NotifyExpiration()
        {
            if (m_bExpirationNotified)
                return;

            m_bExpirationNotified = true;
            Application.Idle += new EventHandler(Application_Idle);
        }

        static void Application_Idle(object sender, EventArgs e)
        {
            // Unsubscribing first makes the handler run only once.
            Application.Idle -= new EventHandler(Application_Idle);

            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);

            // Only private, pre-release or special builds show the reminder; release builds return
            // here.
            if (!versionInfo.IsPrivateBuild && !versionInfo.IsPreRelease && !versionInfo.IsSpecialBuild)
                return;

            DateTime NOW = System.DateTime.Now;
            // The product build part is read as thousands of years after 2000 plus a day of the
            // year. Year Y, day D is reached from DateTime's year 1, day 1 by adding Y-1 years and
            // D-1 days.
            int Y = versionInfo.ProductBuildPart / 1000 + 2000;
            int D = versionInfo.ProductBuildPart % 1000;
            DateTime beta = new DateTime();
            beta = beta.AddYears(Y - 1);
            beta = beta.AddDays(D - 1);
            TimeSpan ts = beta.Subtract(NOW);
            // The reminder counts 60 days from the build date. For example, a build date 50 days
            // ago gives ts.Days -50, so 10 days remain.
            int remainings = ts.Days + 60;
            NotificationType NotType = NotificationType.Information;
            NotifyType NotActivation = NotifyType.InfoBalloon;
            string id = "IDS_MSG_RC_EXPIRATION_POPUP";
            if (versionInfo.IsPrivateBuild)
                id = "IDS_MSG_BETA_EXPIRATION_POPUP";

            // With 10 or fewer days left, including negative counts, the information balloon
            // changes to a warning and uses the non-popup message IDs.
            if (remainings <= 10)
            {
                NotType = NotificationType.Warning;
                NotActivation = NotifyType.WarningBalloon;
                id = "IDS_MSG_RC_EXPIRATION";

                if (versionInfo.IsPrivateBuild)
                    id = "IDS_MSG_BETA_EXPIRATION";
            }

            string verStr = string.Format("{0}.{1:00}.{2:0000}", versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart);

            NotificationManager.NotifyUser(NotType, NotActivation, "Expiration",
                Hasp.SecurityKeyHelperResources.ResourceManager, id, new object[] { verStr, remainings.ToString() });
        }

        static SecurityKeyHelperWinforms CreateInstance()
        {
            return InitUI(new SecurityKeyHelperWinforms()) as SecurityKeyHelperWinforms;
        }

        /// <summary>
        /// Shows the error without offering other modes.
        /// </summary>
        public bool ShowKeyError(IWin32Window Owner, KeyError Error, int buildFile, int buildKey)
        {
            return ShowKeyError(Owner, Error, buildFile, buildKey, false);
        }
        /// <summary>
        /// Shows the dialog for a key error and returns whether the application may continue. The
        /// incoming build numbers are replaced by the values that CheckStatus returns.
        /// </summary>
        public bool ShowKeyError(IWin32Window Owner, KeyError Error, int buildFile, int buildKey, bool OtherModesEnabled)
        {
            bool ret = true;
            KeyStatus Status = KeyStatus.Successful;
            KeyExpiration Expiration = KeyExpiration.None;
            CheckStatus(out Status, out Expiration, out buildFile, out buildKey);

            Hasp.KeyErrorDialogControls.Title title = new Hasp.KeyErrorDialogControls.Title(Error);
            Hasp.KeyErrorDialogControls.Content content = new Hasp.KeyErrorDialogControls.Content();

            PerceptionMessageBox msgBox = new PerceptionMessageBox();
            msgBox.Text = Application.ProductName;
            msgBox.TopMost = true;
            msgBox.ShowInTaskbar = (Owner == null);
            // Expired offers a key update and re-checks. Status either switches to free mode or
            // refuses. NoError only warns when the product is unregistered. Any other error shows
            // nothing and returns true.
            switch (Error)
            {
                case KeyError.Expired:
                    {
                        FileVersionInfo framework = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
                        string strVer = string.Format("{0}.{1:00}.{2:0000}", framework.FileMajorPart, framework.FileMinorPart, framework.FileBuildPart);
                        msgBox.MessageBoxButtons = MessageBoxButtons.YesNo;
                        msgBox.MessageBoxIcon = MessageBoxIcon.Error;
                        string MessageText = string.Format(Hasp.SecurityKeyHelperResources.IDS_MSG_UPDATEKEY, Environment.NewLine, Application.ProductName, buildKey, buildFile);
                        string URL = null;
                        // The expiration checks run in sequence, and each match replaces the
                        // message. BetaRequired therefore wins over BetaExpired, which wins over
                        // PrivateExpired, which wins over Demo and the default update text.
                        if ((Expiration & KeyExpiration.Demo) == KeyExpiration.Demo)
                            MessageText = Hasp.SecurityKeyHelperResources.IDS_MSG_UPDATEKEY_DEMO;

                        if ((Expiration & KeyExpiration.PrivateExpired) == KeyExpiration.PrivateExpired)
                        {
                            MessageText = string.Format(Hasp.SecurityKeyHelperResources.IDS_MSG_PRIVATE_EXPIRED, strVer);
                            msgBox.MessageBoxButtons = MessageBoxButtons.OK;
                        }

                        if ((Expiration & KeyExpiration.BetaExpired) == KeyExpiration.BetaExpired)
                        {
                            MessageText = string.Format(Hasp.SecurityKeyHelperResources.IDS_MSG_BETA_EXPIRED, strVer);
                            msgBox.MessageBoxButtons = MessageBoxButtons.OK;
                        }

                        if ((Expiration & KeyExpiration.BetaRequired) == KeyExpiration.BetaRequired)
                        {
                            MessageText = Hasp.SecurityKeyHelperResources.IDS_MSG_BETA_REQUIRED;
                        }

                        content.MessageText = MessageText;
                        content.URL = URL;

                        msgBox.TitleControl = title;
                        msgBox.ContentControl = content;
                        DialogResult result = msgBox.ShowDialog(Owner);
                        // OK-only messages, used for expired private and beta builds, have no
                        // update path and always return false, as does any answer other than Yes.
                        if (msgBox.MessageBoxButtons == MessageBoxButtons.OK)
                            return false;
                        else if (result != DialogResult.Yes)
                            return false;

                        UpdateKey(Owner);

                        KeyError err;
                        // After an update attempt the key is checked again. A remaining error
                        // leads to a recursive call with that error's details.
                        if (!CheckValidity(false, out err, out buildFile, out buildKey))
                        {
                            ret = ShowKeyError(Owner, err, buildFile, buildKey, OtherModesEnabled);
                        }
                        else
                            ret = true;
                    }
                    break;
                case KeyError.Status:
                    bool startInFreeMode = false;
                    // For NoLicense this first Yes/No question is skipped and the flow goes
                    // straight to the free-mode prompt below.
                    if (Status != KeyStatus.NoLicense)
                    {
                        string prodName = LicenseID;
                        if (string.IsNullOrEmpty(prodName))
                            prodName = Hasp.SecurityKeyHelperResources.IDS_LICENSE_UNKNOWN;

                        string msgText;
                        switch (Status)
                        {
                            case KeyStatus.DefectKey:
                                msgText = Hasp.SecurityKeyHelperResources.IDS_LICENSE_DEFECT;
                                break;

                            case KeyStatus.LicenseInvalidSystem:
                                msgText = Hasp.SecurityKeyHelperResources.IDS_LICENSE_INVALID_SYSTEM;
                                break;

                            case KeyStatus.LicenseTampered:
                                msgText = Hasp.SecurityKeyHelperResources.IDS_LICENSE_TAMPER;
                                break;

                            default:
                                msgText = Hasp.SecurityKeyHelperResources.IDS_LICENSE_GENERIC_ERROR;
                                break;
                        }

                        // The status message receives the license ID (or an unknown-license text)
                        // as {0} and the status value as {1}.
                        msgText = string.Format(msgText, prodName, Status);
                        msgText += "\n";
                        msgText += Hasp.SecurityKeyHelperResources.IDS_LICENSE_STANDARDMODE;

                        if (DialogResult.Yes == PerceptionMessageBox.Show(msgText, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Error))
                            startInFreeMode = true;
                        else
                            ret = false;
                    }

                    // Reached for NoLicense, because for the other statuses a Yes has already
                    // chosen free mode and a No has set ret to false.
                    if (ret == true && !startInFreeMode)
                    {
                        if (AskStartInFreeModeWhenNoLicense)
                        {
                            Hasp.KeyErrorDialogControls.NoLicenseContent content2 = new Hasp.KeyErrorDialogControls.NoLicenseContent();
                            msgBox.TitleControl = new Hasp.KeyErrorDialogControls.NoLicenseTitle();
                            msgBox.TimeOut = 30;
                            msgBox.ContentControl = content2;
                            msgBox.PerceptionMessageBoxIcon = PerceptionMessageBoxIcon.Error;
                            msgBox.PerceptionMessageBoxButtons = PerceptionMessageBoxButtons.YesNo;
                            // Any result other than Cancel, including Yes, No and a timeout
                            // result, starts free mode.
                            if (DialogResult.Cancel == msgBox.ShowDialog(Owner))
                                ret = false;
                            else
                                startInFreeMode = true;

                            // Stored even when the user cancels, so ticking "don't show again"
                            // suppresses this prompt next time and goes straight to free mode.
                            AskStartInFreeModeWhenNoLicense = !content2.DontShowAgain;
                        }
                        else
                            startInFreeMode = true;
                    }

                    if (startInFreeMode)
                    {
                        // Switching to free mode always allows the application to continue, and
                        // Init reloads the helper state for the new mode.
                        GlobalManager.ApplicationMode = ApplicationMode.FreeMode;
                        ret = true;
                        Init();
                    }
                    break;

                case KeyError.NoError:
                    // The dialog shows only the title control, and its result is ignored; ret
                    // stays true.
                    if (!IsRegistered())
                    {
                        msgBox.MessageBoxIcon = MessageBoxIcon.Error;
                        msgBox.MessageBoxButtons = MessageBoxButtons.YesNo;
                        msgBox.MessageBoxIcon = MessageBoxIcon.Error;
                        msgBox.TitleControl = title;
                        msgBox.ShowDialog(Owner);
                    }
                    break;
            }

            if (msgBox != null && !msgBox.IsDisposed)
                msgBox.Dispose();

            return ret;
        }

        /// <summary>
        /// Imported licenses are always copied to this fixed file in the common application data
        /// folder, overwriting any earlier one.
        /// </summary>
        private string m_strLicenseFile = Path.Combine(Folders.CommonApplicationData, "Perception.pLic");
        /// <summary>
        /// Starting folder for both file dialogs. It starts at the Personal folder and is updated
        /// by whichever dialog was used last.
        /// </summary>
        protected string m_strLastUsedKeyDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// Asks for a license file and imports it. Cancel returns false without importing.
        /// </summary>
        private bool ImportLicense(IWin32Window Owner)
        {
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Title = Hasp.SecurityKeyHelperResources.IDS_IMPORTLICENSE_TITLE;
            Dialog.Filter = Hasp.SecurityKeyHelperResources.IDS_IMPORTLICENSE_FILTER;
            Dialog.InitialDirectory = m_strLastUsedKeyDir;
            Dialog.RestoreDirectory = true;
            Dialog.Multiselect = false;
            Dialog.CheckFileExists = true;
            if (Dialog.ShowDialog(Owner) == DialogResult.Cancel)
                return false;

            string FileName = Dialog.FileName;
            m_strLastUsedKeyDir = Path.GetDirectoryName(FileName);
            Dialog.Dispose();
            return ImportLicense(Owner, FileName);
        }
        /// <summary>
        /// Imports only files that pass ValidateLicenseFile. Other files show an error naming the
        /// key ID and return false, and any exception while copying also returns false.
        /// </summary>
        public bool ImportLicense(IWin32Window Owner, string FileName)
        {
            try
            {
                string strID;
                if (ValidateLicenseFile(FileName, out strID))
                {
                    FileInfo info = new FileInfo(m_strLicenseFile);

                    // Normal attributes clear flags such as read-only on an existing file, so the
                    // overwriting copy can succeed.
                    if (info.Exists)
                        info.Attributes = FileAttributes.Normal;

                    File.Copy(FileName, m_strLicenseFile, true);
                }
                else
                {
                    string Message = string.Format(Hasp.SecurityKeyHelperResources.IDS_MSG_NOT_PCBASED_LICENSE, strID);
                    PerceptionMessageBox.Show(Owner, Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts a license file only if some keyID element in the XML has non-empty text
        /// containing a hyphen. Parse errors are swallowed and return false. strID keeps whatever
        /// ID was read, so the error message can show it.
        /// </summary>
        bool ValidateLicenseFile(string FileName, out string strID)
        {
            strID = string.Empty;
            try
            {
                XmlDocument ldoc = new XmlDocument();
                ldoc.Load(FileName);
                XmlNode idNode = ldoc.DocumentElement.SelectSingleNode(@"//keyID");
                if (idNode != null)
                    strID = idNode.InnerText;

                if (string.IsNullOrEmpty(strID))
                    return false;

                if (strID.Contains("-"))
                    return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// A null error message means the user cancelled the file dialog, so it returns false
        /// without a prompt. Otherwise the user can retry, which repeats the whole dialog
        /// recursively until it succeeds, the user cancels, or the user declines.
        /// </summary>
        private bool UpdateKey(IWin32Window Owner)
        {
            string ErrorMessage = null;
            if (!UpdateKey(Owner, out ErrorMessage))
            {
                if (ErrorMessage == null)
                    return false;

                string Message = string.Format(Hasp.SecurityKeyHelperResources.IDS_MSG_UPDATEKEYFAILED_RETRY, ErrorMessage, Environment.NewLine);
                if (DialogResult.Yes == PerceptionMessageBox.Show(Owner, Message, Application.ProductName, PerceptionMessageBoxButtons.YesNo, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1))
                {
                    if (UpdateKey(Owner))
                        return true;

                    return false;
                }

                return false;
            }

            Init();
            return true;
        }
        /// <summary>
        /// Asks for a key update file and remembers its folder. Cancel returns false with
        /// ErrorMessage still null, which the caller reads as a cancel rather than a failure.
        /// </summary>
        public bool UpdateKey(IWin32Window Owner, out string ErrorMessage)
        {
            ErrorMessage = null;
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Title = Hasp.SecurityKeyHelperResources.IDS_UPDATEKEY_TITLE;
            Dialog.Filter = Hasp.SecurityKeyHelperResources.IDS_UPDATEKEY_FILTER;
            Dialog.InitialDirectory = m_strLastUsedKeyDir;
            Dialog.RestoreDirectory = true;
            Dialog.Multiselect = false;
            Dialog.CheckFileExists = true;
            if (Dialog.ShowDialog(Owner) == DialogResult.Cancel)
                return false;

            string FileName = Dialog.FileName;
            m_strLastUsedKeyDir = Path.GetDirectoryName(FileName);
            Dialog.Dispose();

            return UpdateKey(FileName, out ErrorMessage);
        }

        /// <summary>
        /// A return code of 0 means success: it shows a confirmation and reloads the key state with
        /// Init. Any other code becomes a formatted message when TorterioErrMsg knows it, or a
        /// generic unknown-failure text.
        /// </summary>
        public bool UpdateKey(string FileName, out string ErrorMessage)
        {
            ErrorMessage = null;
            int ret = KeyFuncUpdateKey(m_iKey, FileName);
            if (ret == 0)
            {
                PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_KEY_SUCCESSFULLY,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Init();
                return true;
            }
            else
            {
                if (TorterioErrMsg.GetErrorMessage(ret, ref ErrorMessage))
                {
                    ErrorMessage = string.Format(Hasp.SecurityKeyHelperResources.IDS_MSG_UPDATEKEYFAILED_MESSAGE, Environment.NewLine, ErrorMessage);
                }
                else
                    ErrorMessage = Hasp.SecurityKeyHelperResources.IDS_MSG_UPDATEKEYFAILED_UNKNOWN;

                return false;
            }
        }

        /// <summary>
        /// Runs the base check, then adds expiration flags. buildFile becomes the executable's file
        /// build part. If the key has no integer expiration data, it returns with only the base
        /// flags and without setting buildKey.
        /// </summary>
        internal override void CheckStatus(out KeyStatus Status, out KeyExpiration Expired, out int buildFile, out int buildKey)
        {
            base.CheckStatus(out Status, out Expired, out buildFile, out buildKey);
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            buildFile = versionInfo.FileBuildPart;
            object ObjBuild = GetData(KeyInfo.Expiration);
            if (ObjBuild == null || !(ObjBuild is int))
                return;
            
            buildKey = (int)ObjBuild;

            System.DateTime Expiration = CalculateDate(versionInfo.FileBuildPart);

            // An executable build newer than the key's build means the key does not cover this
            // version: demo keys get Demo, all others get Maintenance.
            if (buildFile > buildKey)
            {
                if (IsDemo())
                    Expired |= KeyExpiration.Demo;
                else
                    Expired |= KeyExpiration.Maintenance;
            }

            // Private builds require a beta key; other keys get BetaRequired. Pre-release and
            // special builds get PrivateExpired instead, under the same 60-day rule.
            if (versionInfo.IsPrivateBuild)
            {
                if (IsBeta())
                {
                    System.DateTime NOW = System.DateTime.Now;
                    TimeSpan ts = new TimeSpan(60, 0, 0, 0);
                    System.DateTime CheckDate = NOW.Subtract(ts);
                    // CheckDate is now minus 60 days, so the flag is set more than 60 days after
                    // the date from CalculateDate. For example, a date 61 days ago puts CheckDate
                    // one day later than it, and the comparison is positive.
                    if (CheckDate.CompareTo(Expiration) > 0)
                        Expired |= KeyExpiration.BetaExpired;
                }
                else
                    Expired |= KeyExpiration.BetaRequired;
            }
            else if (versionInfo.IsPreRelease || versionInfo.IsSpecialBuild)
            {
                System.DateTime NOW = System.DateTime.Now;
                TimeSpan ts = new TimeSpan(60, 0, 0, 0);
                System.DateTime CheckDate = NOW.Subtract(ts);
                if (CheckDate.CompareTo(Expiration) > 0)
                    Expired |= KeyExpiration.PrivateExpired;
            }
        }

        /// <summary>
        /// Maps a key status to display text. The several corruption and tamper statuses share one
        /// message. Unknown statuses add the raw status data from the key, or an unspecified text
        /// when there is none.
        /// </summary>
        private string ConvertStatusToString(KeyStatus Status)
        {
            string sStatus = string.Empty;
            switch (Status)
            {
                case KeyStatus.Successful:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_SUCCESFUL;
                    break;

                case KeyStatus.StationCountExceeded:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_STATIONCOUNTEXCEEDED;
                    break;

                case KeyStatus.DefectKey:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_CORRUPTED;
                    break;

                case KeyStatus.NoLicense:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_NOLICENSE;
                    break;

                case KeyStatus.LicenseXmlDoc:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_CORRUPTED;
                    break;

                case KeyStatus.LicenseTampered:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_CORRUPTED;
                    break;

                case KeyStatus.LicenseNoSignature:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_CORRUPTED;
                    break;

                case KeyStatus.LicenseInvalidXml:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_CORRUPTED;
                    break;

                case KeyStatus.LicenseInvalidSystem:
                    sStatus = Hasp.SecurityKeyHelperResources.IDS_KEYSTATUS_INVALIDSYSTEM;
                    break;

                default:
                    string Err = Hasp.SecurityKeyHelperResources.IDS_STATUS_ERROR_UNKOWN;
                    string ErrStr = null;
                    object Object = GetData(KeyInfo.Status);
                    if (Object != null)
                        ErrStr = Object.ToString();
                    else
                        ErrStr = Hasp.SecurityKeyHelperResources.IDS_UNSPECIFIED;

                    sStatus = string.Format(Err, Environment.NewLine, ErrStr);
                    break;
            }

            return sStatus;
        }

        /// <summary>
        /// The license request data from the key as text, or an empty string when the key has none.
        /// </summary>
        internal string LicenseRequest
        {
            get
            {
                string ret = string.Empty;
                object Request = GetData(KeyInfo.Request);
                if (Request != null)
                    ret = Request.ToString();

                return ret;
            }
            set { }
        }
    }
}
