/*
 * Dialog for editing a level-crossing search. A data source selector limited to numeric entries
 * gives the level, and three radio buttons give the crossing direction. The constructor sets the
 * same defaults as the script action, and the caller then overwrites them with the action's
 * current values.
 */
using Perception.UserKeys.Properties;
using Perception.WavCalc;

namespace Perception.UserKeys.Scripting
{
	internal partial class GoToLevelCrossingPropertiesForm : DXperience.PerceptionForm
    {
        public GoToLevelCrossingPropertiesForm(string actionName)
        {
            InitializeComponent();

            this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);

            this.dssDataSource.BlockSearchResultListOnNumericalInput = true;
            this.dssDataSource.Filter = DataSrcManager.PoolEntryType.ENTRY_NUMERIC;
            this.LevelCrossingType = CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE;
            this.LevelCrossingLevel = "0";
        }

        /// <summary>
        /// The level is whatever name the selector holds, either a data source or a typed number
        /// such as "0".
        /// </summary>
        public string LevelCrossingLevel
        {
            get
			{
				return this.dssDataSource.DataSourceName;
			}
			set
			{
				this.dssDataSource.DataSourceName = value;
			}
		}

		public CrossingType LevelCrossingType
		{
			get
			{
				// If no button is checked, the getter falls through to positive and negative.
				if (this.radioNegativeDown.Checked)
				{
					return CrossingType.CROSSINGTYPE_NEGATIVE_DOWN;
				}
				if (this.radioPositiveUp.Checked)
				{
					return CrossingType.CROSSINGTYPE_POSITIVE_UP;
				}
				return CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE;
			}
			set
			{
				switch (value)
				{
				// Any value outside the three listed types also selects positive and negative. The
				// buttons share one container, so checking one clears the others.
				default:
					this.radioPositiveAndNegative.Checked = true;
					break;
				case CrossingType.CROSSINGTYPE_NEGATIVE_DOWN:
					this.radioNegativeDown.Checked = true;
					break;
				case CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE:
					this.radioPositiveAndNegative.Checked = true;
					break;
				case CrossingType.CROSSINGTYPE_POSITIVE_UP:
					this.radioPositiveUp.Checked = true;
					break;
				}
			}
		}
	}
}
