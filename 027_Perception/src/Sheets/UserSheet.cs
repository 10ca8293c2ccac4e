using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Components;
using Perception.Components.HarmonicAnalysis;
using Perception.PowerWizard;

namespace Perception.Sheets
{
    /// <summary>
    /// A sheet the user (or the Power Wizard's result sheets) fills with components: AddComponent
    /// creates the component that stands for the asked contract (time display, Power Wizard meter
    /// and display, setpoint map and table, harmonic analysis, phasor and XY displays), registers it with
    /// the program's components and stacks it on the sheet, each taking an equal share of the
    /// height.
    /// </summary>
    [SheetInfoRetrieverAttribute(typeof(UserSheetInfoRetriever))]
    [SheetInformationProviderAttribute(typeof(UserSheetInfoProvider))]
    public class UserSheet : SheetBase, IUserSheet
    {
        /// <summary>
        /// The component class that stands for each contract.
        /// </summary>
        private static readonly Dictionary<Type, Type> s_componentTypes = new Dictionary<Type, Type>
        {
            { typeof(IDisplay), typeof(Display) },
            { typeof(IPWDisplay), typeof(PowerWizardDisplayControl) },
            { typeof(IPWMeter), typeof(PowerWizardMeterControl) },
            { typeof(ISetpointMap), typeof(SetpointMapControl) },
            { typeof(ISetpointTable), typeof(SetpointTableControl) },
            { typeof(IHarmonicAnalysisDisplay), typeof(HarmonicAnalysisDisplay) },
            { typeof(IPhasorDisplay), typeof(PhasorDisplay) },
            { typeof(IXYDisplay), typeof(XYDisplay) },
        };

        private readonly List<ISheetComponent> _components = new List<ISheetComponent>();
        private Icon _icon;

        public UserSheet()
        {
            AutoScroll = true;
            Resize += (sender, e) => LayoutComponents();
        }

        /// <summary>
        /// A sheet read back from a saved workbench.
        /// </summary>
        protected UserSheet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            AutoScroll = true;
            Resize += (sender, e) => LayoutComponents();
        }

        public new Icon Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        Icon ISheet.Icon => _icon;

        public ISheetComponent ActiveDisplay => _components.FirstOrDefault(c => c.IsActive && c is IDisplay);

        /// <summary>
        /// The components on the sheet, top to bottom.
        /// </summary>
        public IReadOnlyList<ISheetComponent> Components => _components;

        /// <summary>
        /// Creates the component of contract T, or null when no component stands for it.
        /// </summary>
        public ISheetComponent AddComponent<T>() where T : ISheetComponent
        {
            Type componentType;
            if (!s_componentTypes.TryGetValue(typeof(T), out componentType))
            {
                componentType = typeof(T).IsClass && !typeof(T).IsAbstract ? typeof(T) : null;
            }
            if (componentType == null)
            {
                return null;
            }

            ISheetComponent component = (ISheetComponent)Activator.CreateInstance(componentType);
            string prefix = componentType.Name;
            if (string.IsNullOrEmpty(component.UserName))
            {
                component.UserName = IProgram?.ComponentManager?.CreateUniqueName(prefix) ?? prefix;
            }
            component.DeleteRequested += OnComponentDeleteRequested;
            _components.Add(component);
            Controls.Add((Control)component);
            IProgram?.ComponentManager?.Add(component);
            LayoutComponents();
            return component;
        }

        public void ClearSheet()
        {
            foreach (ISheetComponent component in _components.ToList())
            {
                RemoveComponent(component);
            }
        }

        private void OnComponentDeleteRequested(object sender, EventArgs e)
        {
            RemoveComponent(sender as ISheetComponent);
        }

        private void RemoveComponent(ISheetComponent component)
        {
            if (component == null || !_components.Remove(component))
            {
                return;
            }
            component.DeleteRequested -= OnComponentDeleteRequested;
            IProgram?.ComponentManager?.Remove(component);
            Controls.Remove((Control)component);
            ((Control)component).Dispose();
            LayoutComponents();
        }

        private void LayoutComponents()
        {
            if (_components.Count == 0)
            {
                return;
            }
            int height = Math.Max(100, ClientSize.Height / _components.Count);
            int top = 0;
            foreach (Control control in _components.OfType<Control>())
            {
                control.SetBounds(0, top, ClientSize.Width, height);
                top += height;
            }
        }
    }
}
