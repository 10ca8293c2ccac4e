
/*
 * Keeps one lazily created shared instance that answers the eDrive sheet's questions about which
 * toolbars, menus and panes to offer. Every toolbar, menu and menu item is allowed, except the
 * help viewer item, which follows help availability. Adjust maps listed pane types to fixed
 * visibilities. The updater pane instead depends on IntegratedSystemType, which starts as NONE and
 * can be changed through its internal setter. Adjust reads that value on every call, so a new type
 * takes effect on the next visibility query.
 */
namespace Perception.Sheets.eDrive
{
    #region eDriveObjectManager
    /// <summary>
    /// The object manager for eDrive Sheet.
    /// </summary>
    internal class eDriveObjectManager : IPerceptionObjectManager2
    {
        #region Member Variables

        private static eDriveObjectManager m_Instance;

        #endregion Member Variables

        public static eDriveObjectManager Instance
        {
            get
            {
                // Created on first access; every later call returns that same object.
                if (m_Instance == null)
                {
                    m_Instance = new eDriveObjectManager();
                }

                return m_Instance;
            }
        }

        #region Constructors
        private eDriveObjectManager()
            : base()
        {
            // Starting at NONE keeps the updater pane invisible and disabled until a HIL or
            // PLECS_HIL type is assigned.
            IntegratedSystemType = ILO.Engine.CtrlIntegratedSystemType.NONE;
        }

        #endregion Constructors

        public bool Allowed(ToolBarType toolbartype)
        {
            return true;
        }

        public bool Allowed(MenuItemType menuitemtype)
        {
            // The help viewer item is the only conditional one, and it is hidden when help is
            // unavailable.
            if (menuitemtype == MenuItemType.MIT_Help_ViewHelp)
                return Perception.Controls.Help.PerceptionHelp.IsHelpAvailable;

            return true;
        }

        public bool Allowed(MenuType menutype)
        {
            return true;
        }

        public PaneVisibility Adjust(PaneType paneType, PaneVisibility currentVisibility)
        {
            switch (paneType)
            {
                case PaneType.DataToolWindow:
                    return PaneVisibility.Visible;
                case PaneType.SingleUpdater:
                    // For example, with PLECS_HIL the updater pane is Visible, while with NONE it
                    // is InvisibleAndDisabled.
                    return IntegratedSystem ? PaneVisibility.Visible : PaneVisibility.InvisibleAndDisabled;
                case PaneType.SingleMeter_PowerOutput:
                    return PaneVisibility.Visible;
                case PaneType.SingleMeter_InverterOutput:
                    return PaneVisibility.InvisibleAndDisabled;
                case PaneType.SingleMeter_Mechanical:
                    return PaneVisibility.Visible;
                case PaneType.SingleMeter_InverterInput:
                    return PaneVisibility.InvisibleAndDisabled;
                case PaneType.SingleMeter_PowerInput:
                    return PaneVisibility.Visible;
                case PaneType.MoreMeters_VoltageFFT:
                    return PaneVisibility.Visible;                    
                case PaneType.MoreMeters_VoltageSequences:
                    return PaneVisibility.Visible;
                case PaneType.MoreMeters_CurrentFFT:
                    return PaneVisibility.Visible;
                case PaneType.MoreMeters_CurrentSequences:
                    return PaneVisibility.Visible;
                case PaneType.MetersCalculatorSetup_Mode:
                    return PaneVisibility.Visible;
                case PaneType.InputFilterSetup:
                    return PaneVisibility.InvisibleAndDisabled;

                default:
                    break;
            }

            // Pane types not listed above keep their existing visibility; currentVisibility itself
            // is never read here.
            return PaneVisibility.SameAsBefore;
        }

        internal ILO.Engine.CtrlIntegratedSystemType IntegratedSystemType { get; set; }

        /// <summary>
        /// True only for the HIL and PLECS_HIL integrated system types.
        /// </summary>
        private bool IntegratedSystem { get { return IntegratedSystemType == ILO.Engine.CtrlIntegratedSystemType.HIL || IntegratedSystemType == ILO.Engine.CtrlIntegratedSystemType.PLECS_HIL; } }
    }

    #endregion eDriveObjectManager
}
