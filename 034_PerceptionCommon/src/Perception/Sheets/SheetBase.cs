namespace Perception.Sheets
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// The base of the sheet plug-ins: a user control that is an ISheet. It keeps the sheet's name
    /// (raising UserNameChanged), its state, restrictions and the program it was initialized with,
    /// saves the name with the workbench and knows where the workbench is saved to or loaded from
    /// (SerializationLocation). The sheets override what they show: menus, tool bar, icon.
    /// </summary>
    [Serializable]
    public class SheetBase : UserControl, ISheet, ISerializable, IRestrictions
    {
        private const string c_UserName = "SheetBase.UserName";

        protected string m_strUserName = string.Empty;
        private UIState m_UIState = UIState.Idle;
        private RestrictionsType m_Restrictions;
        private string m_strSerializationLocation = string.Empty;

        public SheetBase()
        {
            InitializeState = InitializeState.None;
            // A new sheet is named after its type's information provider (the workbench numbers a
            // name that is taken); a loaded sheet takes its saved name.
            var info = (SheetInformationProviderAttribute)Attribute.GetCustomAttribute(GetType(), typeof(SheetInformationProviderAttribute));
            if (info != null && info.InformationProvider != null)
            {
                m_strUserName = info.InformationProvider.Name ?? string.Empty;
            }
        }

        protected SheetBase(SerializationInfo info, StreamingContext context)
            : this()
        {
            m_strUserName = Tools.GetValue(info, c_UserName, m_strUserName);
            SetSerializationLocation(context);
        }

        public event EventHandler UserNameChanged;

        public event EventHandler ToolItemsUpdated;

        public event EventHandler RebuildDynamicMenuRequested;

        /// <summary>
        /// The program the sheet was initialized with; null before Initialize.
        /// </summary>
        protected IProgram IProgram { get; private set; }

        public virtual string UserName
        {
            get { return m_strUserName; }
            set
            {
                if (m_strUserName == value)
                {
                    return;
                }
                m_strUserName = value;
                OnUserNameChanged(EventArgs.Empty);
            }
        }

        public virtual string MenuName
        {
            get { return UserName; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public virtual UIState UIState
        {
            get { return m_UIState; }
            set { m_UIState = value; }
        }

        public InitializeState InitializeState { get; protected set; }

        public virtual RestrictionsType Restrictions
        {
            get { return m_Restrictions; }
            set { m_Restrictions = value; }
        }

        public virtual bool DeleteActiveItemSupported
        {
            get { return false; }
        }

        /// <summary>
        /// The file the workbench is being saved to or was loaded from (the serialization context's
        /// string), else the workbench's current file; empty without either.
        /// </summary>
        protected string SerializationLocation
        {
            get
            {
                if (string.IsNullOrEmpty(m_strSerializationLocation) && IProgram != null && IProgram.Workbench != null)
                {
                    return IProgram.Workbench.CurrentVwb;
                }
                return m_strSerializationLocation;
            }
        }

        public virtual InitializeState Initialize(IProgram iProgram)
        {
            IProgram = iProgram;
            InitializeState = InitializeState.Initialized;
            return InitializeState;
        }

        public virtual void PostLoad()
        {
        }

        public virtual void AutoConfig()
        {
        }

        public virtual void DeleteActiveItem()
        {
        }

        public virtual ToolStripItem[] GetDynamicMenu()
        {
            return new ToolStripItem[0];
        }

        public virtual ToolStripItem[] GetDynamicToolBar()
        {
            return new ToolStripItem[0];
        }

        public virtual void UpdateMenuItems()
        {
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SetSerializationLocation(context);
            info.AddValue(c_UserName, m_strUserName);
        }

        protected virtual void OnUserNameChanged(EventArgs e)
        {
            EventHandler handler = UserNameChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnToolItemsUpdated(EventArgs e)
        {
            EventHandler handler = ToolItemsUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnRebuildDynamicMenuRequested(EventArgs e)
        {
            EventHandler handler = RebuildDynamicMenuRequested;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void SetSerializationLocation(StreamingContext context)
        {
            m_strSerializationLocation = context.Context as string ?? string.Empty;
        }
    }
}
