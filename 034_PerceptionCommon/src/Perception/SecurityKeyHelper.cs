namespace Perception
{
    using System;
    using System.Threading;
    using LicenseDongle;

    /// <summary>
    /// The program's licence: opens the licence key (KeyFuncInit), reads its status, options and dates
    /// (Init, GetData) and answers the parts' questions (OptionAllowed, CheckValidity, IsDemo, ...).
    /// An option is allowed only while the key's status is Successful and the key grants it; without a
    /// key (the dongle refuses) nothing is allowed. The program installs its subclass with the licence
    /// dialogs through InitUI; without one, Instance opens the key for Perception itself.
    /// </summary>
    public class SecurityKeyHelper
    {
        public delegate void KeyErrorEventHandler(object Sender, KeyError Error, int buildFile, int buildKey);

        private static readonly object s_Lock = new object();
        private static SecurityKeyHelper s_Instance;
        private static bool s_bAskStartInFreeModeWhenNoLicense = true;

        /// <summary>
        /// The handle of the open key session (0 when no key was found).
        /// </summary>
        protected internal int m_iKey;

        private KeyStatus m_Status = KeyStatus.NoLicense;
        private int m_iOptions;
        private Timer m_RandomReader;
        private readonly Random m_Random = new Random();

        protected SecurityKeyHelper()
        {
        }

        /// <summary>
        /// Raised when a check made with notification (CheckValidity(true, ...), the random reader)
        /// finds the licence invalid.
        /// </summary>
        public event KeyErrorEventHandler KeyErrorOccured;

        public static SecurityKeyHelper Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                    {
                        SecurityKeyHelper instance = new SecurityKeyHelper();
                        instance.m_iKey = instance.KeyFuncInit(Prog.Perception);
                        instance.Init();
                        s_Instance = instance;
                    }
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// Whether the program asks before it starts in free mode when no licence is found.
        /// </summary>
        public static bool AskStartInFreeModeWhenNoLicense
        {
            get { return s_bAskStartInFreeModeWhenNoLicense; }
            set { s_bAskStartInFreeModeWhenNoLicense = value; }
        }

        /// <summary>
        /// Whether a network licence is looked for, and on which licence server (set from the settings).
        /// </summary>
        public static bool CheckNetworkKey { get; private set; }

        public static string LicenseServer { get; private set; }

        /// <summary>
        /// The licence's id as the key gives it; empty without a key.
        /// </summary>
        public string LicenseID
        {
            get
            {
                object id = GetData(KeyInfo.Id);
                return id == null ? string.Empty : id.ToString();
            }
        }

        /// <summary>
        /// The day the licence ends (demo licences); DateTime.MaxValue when the key gives none.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                object expiration = GetData(KeyInfo.Expiration);
                return expiration is int ? CalculateDate((int)expiration) : DateTime.MaxValue;
            }
        }

        public static void Network(bool checkNetworkKey, string licenseServer)
        {
            CheckNetworkKey = checkNetworkKey;
            LicenseServer = licenseServer;
        }

        /// <summary>
        /// Makes helper the Instance (the program's subclass with its dialogs) and returns it.
        /// </summary>
        protected static SecurityKeyHelper InitUI(SecurityKeyHelper helper)
        {
            lock (s_Lock)
            {
                s_Instance = helper;
            }
            return helper;
        }

        /// <summary>
        /// Opens a session with the key for the program; the handle, 0 when no key was found.
        /// </summary>
        protected internal int KeyFuncInit(Prog program)
        {
            int handle;
            m_Status = ToKeyStatus(Dongle.Login((int)program, out handle));
            return handle;
        }

        /// <summary>
        /// Applies a key update file to the key; 0 on success, else the key's error code (see
        /// TorterioErrMsg).
        /// </summary>
        protected internal int KeyFuncUpdateKey(int key, string fileName)
        {
            return (int)Dongle.Update(key, fileName);
        }

        /// <summary>
        /// Reads the key's status and options again.
        /// </summary>
        public void Init()
        {
            DongleStatus status = Dongle.GetStatus(m_iKey);
            object options = GetData(KeyInfo.ProgramData);
            lock (s_Lock)
            {
                m_Status = ToKeyStatus(status);
                m_iOptions = options is int ? (int)options : 0;
            }
        }

        /// <summary>
        /// Ends the key session at the program's end.
        /// </summary>
        public void Shutdown()
        {
            if (m_RandomReader != null)
            {
                m_RandomReader.Dispose();
                m_RandomReader = null;
            }
            Dongle.Logout(m_iKey);
        }

        /// <summary>
        /// One information item of the key; null when the key gives none.
        /// </summary>
        public object GetData(KeyInfo info)
        {
            object value;
            return Dongle.GetInfo(m_iKey, (int)info, out value) == DongleStatus.Ok ? value : null;
        }

        public bool OptionAllowed(int option)
        {
            lock (s_Lock)
            {
                return m_Status == KeyStatus.Successful && (m_iOptions & option) == option;
            }
        }

        public bool OptionAllowed(PerceptionOptions option)
        {
            return OptionAllowed((int)option);
        }

        public bool OptionAllowed(SecurityKeyOption option)
        {
            return OptionAllowed((int)option);
        }

        public bool IsDemo()
        {
            return OptionAllowed(PerceptionOptions.Demo);
        }

        /// <summary>
        /// A beta (engineering) key, which private builds need.
        /// </summary>
        public bool IsBeta()
        {
            return Equals(GetData(KeyInfo.EngineeringKey), true);
        }

        public bool IsRegistered()
        {
            return Equals(GetData(KeyInfo.Registered), true);
        }

        /// <summary>
        /// Whether the licence's end (ExpirationDate) has passed; days: the days left (negative when
        /// passed, int.MaxValue when the licence does not end).
        /// </summary>
        public bool IsExpired(out int days)
        {
            DateTime end = ExpirationDate;
            if (end == DateTime.MaxValue)
            {
                days = int.MaxValue;
                return false;
            }
            days = (int)Math.Floor((end - DateTime.Now).TotalDays);
            return days < 0;
        }

        /// <summary>
        /// The day a build or date number names: YYDDD, the year after 2000 and the day of the year.
        /// </summary>
        public DateTime CalculateDate(int value)
        {
            return new DateTime(2000 + value / 1000, 1, 1).AddDays(Math.Max(1, value % 1000) - 1);
        }

        /// <summary>
        /// The number (YYDDD) of a day; see CalculateDate.
        /// </summary>
        public int CalculateDateValue(DateTime date)
        {
            return (date.Year - 2000) * 1000 + date.DayOfYear;
        }

        /// <summary>
        /// The key's status and why the licence has expired (None when it has not); buildFile and
        /// buildKey: the program's build and the last build the key allows, 0 where unknown.
        /// </summary>
        internal virtual void CheckStatus(out KeyStatus Status, out KeyExpiration Expired, out int buildFile, out int buildKey)
        {
            lock (s_Lock)
            {
                Status = m_Status;
            }
            Expired = KeyExpiration.None;
            buildFile = 0;
            buildKey = 0;
            int days;
            if (Status == KeyStatus.Successful && IsDemo() && IsExpired(out days))
            {
                Expired |= KeyExpiration.Demo;
            }
        }

        /// <summary>
        /// True when the licence is valid. Else Error says why and, with notify, KeyErrorOccured is
        /// raised.
        /// </summary>
        public bool CheckValidity(bool notify, out KeyError Error, out int buildFile, out int buildKey)
        {
            KeyStatus status;
            KeyExpiration expired;
            CheckStatus(out status, out expired, out buildFile, out buildKey);
            if (status != KeyStatus.Successful)
            {
                Error = KeyError.Status;
            }
            else if (expired != KeyExpiration.None)
            {
                Error = KeyError.Expired;
            }
            else
            {
                Error = KeyError.NoError;
            }

            if (Error != KeyError.NoError && notify)
            {
                KeyErrorEventHandler handler = KeyErrorOccured;
                if (handler != null)
                {
                    handler(this, Error, buildFile, buildKey);
                }
            }
            return Error == KeyError.NoError;
        }

        /// <summary>
        /// Checks the key found at the start again at random times (every 5 to 15 minutes) while the
        /// program runs, telling KeyErrorOccured when it is gone; without a key session there is
        /// nothing to watch.
        /// </summary>
        public void StartRandomReader()
        {
            if (m_RandomReader != null || m_iKey == 0)
            {
                return;
            }
            m_RandomReader = new Timer(state =>
            {
                Init();
                KeyError error;
                int buildFile;
                int buildKey;
                CheckValidity(true, out error, out buildFile, out buildKey);
                Timer timer = m_RandomReader;
                if (timer != null)
                {
                    timer.Change(NextRandomPeriod(), Timeout.Infinite);
                }
            }, null, NextRandomPeriod(), Timeout.Infinite);
        }

        private int NextRandomPeriod()
        {
            lock (m_Random)
            {
                return m_Random.Next(5, 16) * 60 * 1000;
            }
        }

        private static KeyStatus ToKeyStatus(DongleStatus status)
        {
            return status == DongleStatus.Ok ? KeyStatus.Successful : KeyStatus.NoLicense;
        }
    }
}
