using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;

namespace Perception
{
    /// <summary>
    /// Defines a set of static item manipulation interfaces
    /// </summary>
    internal class ComponentManager : ItemManagerBase<ISheetComponent>, IComponentManager, IDisposable
    {
        /// <summary>
        /// The flag is static, so Instance hands out a new manager after Dispose. References to the
        /// old one still point at the disposed instance.
        /// </summary>
        private static bool m_bAlreadyDisposed = false;
        private static ComponentManager m_Instance;

        /// <summary>
        /// Gets the singleton instance of the class ComponentManager
        /// </summary>
        public static ComponentManager Instance
        {
            get
            {
                if (m_Instance == null || m_bAlreadyDisposed)
                    m_Instance = new ComponentManager();
                return m_Instance;
            }
        }

        #region Constructors / Destructors / Dispose()

        private ObservableCollection<IDisplayLinkSource> _displaySources =
            new ObservableCollection<IDisplayLinkSource>();

        private ComponentManager()
        {
            // This clears the shared flag so the new instance is not treated as already disposed.
            m_bAlreadyDisposed = false;
        }

        #endregion

        #region Implementation of ItemManagerBase

        public override bool IsUniqueName(string Name)
        {
            // The comparison is culture-sensitive. Components with a null or empty name are
            // ignored, so an empty name is always reported as unique.
            return !Exists(delegate(ISheetComponent component)
            {
                return component != null
                       && !string.IsNullOrEmpty(component.UserName)
                       && component.UserName.CompareTo(Name) == 0;
            });
        }

        public override bool IsUniqueName(string Name, ISheetComponent Item)
        {
            return !Exists(delegate(ISheetComponent component)
            {
                // Item itself is skipped so it can keep its current name.
                return component != Item
                       && component != null
                       && !string.IsNullOrEmpty(component.UserName)
                       && component.UserName.CompareTo(Name) == 0;
            });
        }

        public override ReadOnlyCollection<TComponent> GetAllOfType<TComponent>()
        {
            // This is a snapshot; components added or removed later do not appear in it.
            return new ReadOnlyCollection<TComponent>(new List<TComponent>(GetAllOfTypeInternal<TComponent>()));
        }

        protected override ISheetComponent GetItemByName(string Name)
        {
            ISheetComponent component = Find(delegate(ISheetComponent temp)
            {
                // Returns the first component with that name, or null when none matches.
                return temp != null && temp.UserName != null && temp.UserName.CompareTo(Name) == 0;
            });
            return component;
        }

        private IEnumerable<TComponent> GetAllOfTypeInternal<TComponent>()
        {
            foreach (ISheetComponent item in this)
            {
                if (item is TComponent)
                {
                    yield return (TComponent)item;
                }
            }
        }

        #endregion

        #region Active Display

        /// <summary>
        /// Gets or sets the active display. Sending a null display value would reset the active display.
        /// </summary>
        public IDisplay ActiveDisplay
        {
            get => m_ActiveDisplay;
            // Setting null or a non-display leaves the active display unchanged, because
            // Display_Enter ignores it.
            set => Display_Enter(value, EventArgs.Empty);
        }
        public event EventHandler<GenericEventArgs<IDisplay>> ActiveDisplayChanged;

        private void Display_Enter(object sender, EventArgs e)
        {
            IDisplay newActiveDisplay = sender as IDisplay;
            // sender is the component that raised Enter, or the value given to the ActiveDisplay
            // setter.
            if (newActiveDisplay == null)
                return;

            //If the new active display isn't really new, then abort.
            if (newActiveDisplay == m_ActiveDisplay)
                return;

            //Set the new active display; we got ENTER'ed, so it must be active.
            m_ActiveDisplay = newActiveDisplay;
            // The event fires only when the active display actually changes.
            FireActiveDisplayChanged(new GenericEventArgs<IDisplay>(m_ActiveDisplay));
        }

        private void FireActiveDisplayChanged(GenericEventArgs<IDisplay> item)
        {
            ActiveDisplayChanged?.Invoke(this, item);
        }

        #endregion

        #region Implementation of IEventList<ISheetComponent>

        public void Hook(ISheetComponent item)
        {
            // Only displays are watched for Enter; other components never become active.
            if (item is IDisplay)
                item.Enter += Display_Enter;
        }

        /// <summary>
        /// Makes sure there's an active ISheetComponent Display if there's only one accessible. Useful after
        /// addition or removal of display components.
        /// </summary>
        private void CheckSetActiveDisplay()
        {
            // An existing active display is kept even when others are added.
            if (m_ActiveDisplay != null)
                return;

            ReadOnlyCollection<IDisplay> displays = GetAllOfType<IDisplay>();
            // Exactly one display becomes active automatically. With zero or several, none is
            // chosen.
            if (displays != null && displays.Count == 1)
            {
                Display_Enter(displays[0], EventArgs.Empty);
                return;
            }

            // The event arguments are null here, not an args object with a null display, so
            // handlers must accept null e. This fires on every add or remove while no display is
            // active.
            FireActiveDisplayChanged(null);
        }

        public void Unhook(ISheetComponent item)
        {
            if (item is IDisplay)
            {
                item.Enter -= Display_Enter;

                // This clears the active display without raising the event. Callers then run
                // CheckSetActiveDisplay, which reports it.
                if (m_ActiveDisplay == item)
                    m_ActiveDisplay = null;
            }
        }

        public override void Add(ISheetComponent item)
        {
            // Duplicates are ignored; Contains uses Equals.
            if (this.Contains(item))
                return;
           
            // The item is hooked before base.Add raises ItemAdded, so subscribers already see it
            // tracked.
            Hook(item);
            base.Add(item);

            if (item is IDisplayLinkSource)
                _displaySources.Add(item as IDisplayLinkSource);

            CheckSetActiveDisplay();
        }

        public override void AddRange(IEnumerable<ISheetComponent> collection)
        {
            foreach (ISheetComponent item in collection)
            {
                if (!this.Contains(item))
                {
                    Hook(item);
                    // Items are added one at a time so duplicates are skipped and ItemAdded fires
                    // per item. The active-display check runs once after the batch.
                    base.Add(item);

                    if (item is IDisplayLinkSource)
                        _displaySources.Add(item as IDisplayLinkSource);
                }
            }

            CheckSetActiveDisplay();
        }

        public override bool Remove(ISheetComponent item)
        {
            // The item is unhooked first, so the active display is cleared and
            // CheckSetActiveDisplay can choose a replacement. This runs even when the item is not
            // in the list.
            Unhook(item);
            bool isRemoved = base.Remove(item);

            if (item is IDisplayLinkSource)
                _displaySources.Remove(item as IDisplayLinkSource);
            
            CheckSetActiveDisplay();
            return isRemoved;
        }

        public override void Clear()
        {
            // Every item is unhooked before base.Clear empties the list.
            foreach (var item in this)
            {
                Unhook(item);
            }
            _displaySources.Clear();
            
            base.Clear();
            
            CheckSetActiveDisplay();
        }

        public override int RemoveAll(Predicate<ISheetComponent> match)
        {
            // FindAll takes a snapshot of the matches before anything is removed.
            foreach (var item in base.FindAll(match))
            {
                Unhook(item);

                if (item is IDisplayLinkSource)
                    _displaySources.Remove(item as IDisplayLinkSource);
            }

            // EventListBase.RemoveAll removes through the virtual Remove, so each match also
            // passes through Remove above. Its unhooking and active-display check run again for
            // each item, then once more here.
            int result = base.RemoveAll(match);
            
            CheckSetActiveDisplay();
            return result;
        }

        public override void RemoveAt(int index)
        {
            // The item is read before removal. An invalid index throws here, before anything
            // changes.
            IDisplayLinkSource displayLinkSource = base[index] as IDisplayLinkSource;
            Unhook(base[index]);

            if (displayLinkSource != null)
                _displaySources.Remove(displayLinkSource);
            
            base.RemoveAt(index);
            CheckSetActiveDisplay();
        }

        public override void RemoveRange(int index, int count)
        {
            for (int ii = index; ii < index + count; ii++)
            {
                IDisplayLinkSource displayLinkSource = base[ii] as IDisplayLinkSource;
                Unhook(base[ii]);

                if (displayLinkSource != null)
                    _displaySources.Remove(displayLinkSource);
            }

            base.RemoveRange(index, count);
            CheckSetActiveDisplay();
        }

        #endregion
        #region Destructors / Dispose()

        ~ComponentManager()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// two ways of invoking a dispose; one is a destructor (~Name()), and the other is an explicit dispose() call
        /// But the methodology is handled by a derived class as opposed to overriden and called here as per .NET conventions
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            // Teardown comes after Dispose(true), so listeners are still notified of the removals
            // made during disposal.
            this.Teardown();
        }

        /// <summary>
        /// All derived classes will override this method
        /// in-turn calling it dispose; while they still utilize the above
        /// methodology of two ways of invoking a dispose
        /// </summary>
        /// <param name="IsDisposing">pass in true to indicate that the memory is freed (disposed or destructed), and false is simply time of finalization</param>
        protected virtual void Dispose(bool IsDisposing)
        {
            // The flag is shared by every instance, so a second Dispose, or the finalizer after
            // Dispose, does nothing.
            if (m_bAlreadyDisposed)
                return;
            // Components are touched only on an explicit Dispose. During finalization they may
            // already be collected.
            if (IsDisposing)
            {
                // The list is emptied from the front. Each removal raises ItemRemoved and the
                // active-display check, and the component is disposed only after it is out of the
                // list.
                while (this.Count > 0)
                {
                    ISheetComponent Component = this[0];
                    this.Remove(Component);
                    //ick... I hate this, but it is also unavoidable until .NET8
                    //because the reality is that the object is not disposed when removed.
                    //and waiting for it to be GC'ed to remove it from teardown renders iters useless
                    //this hack exists as a Workaround for that case.
                    if (Component is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }                    
                }
                    
            }
            m_bAlreadyDisposed = true;
        }
        #endregion

        ReadOnlyObservableCollection<IDisplayLinkSource> IComponentManager.DisplayLinkSources
        {
            get
            {
                // The wrapper is created once over the same collection, so it reflects later
                // changes.
                if (_displaySourcesReadOnly == null)
                    _displaySourcesReadOnly = new ReadOnlyObservableCollection<IDisplayLinkSource>(_displaySources);
                return _displaySourcesReadOnly;
            }
        }

        private ReadOnlyObservableCollection<IDisplayLinkSource> _displaySourcesReadOnly = null;

        #region Members

        private IDisplay m_ActiveDisplay = null;

        #endregion
    }
}
