/*
 * Presents a spectral display layout to WPF bindings: it forwards property changes from the
 * wrapped ISpectralDisplayLayout, turns the layout's 0 to 1 progress into a clamped whole
 * percentage, and builds a thread-synchronized, read-only list of page view models the first time
 * Pages is read. The active page is held twice, as the layout's page model and as the matching
 * view model, and the two are kept in step by page name. Previous and next commands walk that list
 * cyclically. The page button images and enabled state are re-announced when pages are added or
 * removed. Disposing unhooks both the layout handler and the page-list handler.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Win32;
using Perception.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Drawing;
using Perception.Controls.Generic;
using Perception.Interfaces;
using Perception.SpectralDisplay.Data.Properties;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.SpectralDisplay.Data.ViewModel;
using DataContractAttribute = System.Runtime.Serialization.DataContractAttribute;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;
using Size = System.Drawing.Size;

namespace Perception.SpectralDisplay.Data
{
    public class BaseLayoutViewModel : PropertyChanged
    {
        /// <summary>
        /// Set once in the constructor. Most members dereference it without a null check; only
        /// IsReadWrite allows for null.
        /// </summary>
        private readonly ISpectralDisplayLayout _baseLayout;
        /// <summary>
        /// Either resolved by name from _pages or assigned through the ActivePage setter. It stays
        /// null until one of those succeeds.
        /// </summary>
        private IPageViewModel _activePage;
        private double _layoutProgress;
        private PageCollection _pages;
        /// <summary>
        /// The read-only view that bindings receive; it is created together with _pages in the
        /// Pages getter.
        /// </summary>
        private ReadOnlyObservableCollection<IPageViewModel> _readonlyPages;
        private BitmapSource _prevPageImage;
        private BitmapSource _nextPageImage;
        private BasicCommand m_commandPrevPage;
        private BasicCommand m_commandNextPage;
        private readonly BitmapToBitmapSourceConverter _bitmapConverter = new BitmapToBitmapSourceConverter();

        public BaseLayoutViewModel(ISpectralDisplayLayout displayLayout)
        {
            _baseLayout = displayLayout;
            // Layout property changes are routed to OnBaseLayoutChanged until DisposeInternal
            // unhooks the handler.
            HookPropertyChanged(_baseLayout, OnBaseLayoutChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_baseLayout, OnBaseLayoutChanged);

                if (_pages != null)
                {
                    // The handler is unhooked before disposing, so the collection no longer calls
                    // back into this view model. Nulling the field afterwards stops a second
                    // dispose from touching the collection again.
                    ObservableCollectionHook.UnhookCollectionChanged(_pages, OnPagesChanged);
                    _pages.Dispose();
                    _pages = null;
                }
            }

            base.DisposeInternal(disposing);
        }
        #region Events
        private void OnBaseLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the listed property names are acted on and any other name is ignored. Where
            // this class's property names match the layout's, the case labels use this class's
            // names.
            switch (e.PropertyName)
            {
                case nameof(ISpectralDisplayLayout.Restrictions):
                    // A Restrictions change can flip IsReadWrite, which decides whether the stop
                    // command may execute.
                    UpdateCommands();
                    break;
                case nameof(ActivePage):
                    OnActivePageChanged();
                    break;
                case nameof(Font):
                    NotifyPropertyChanged(nameof(Font));
                    break;
                case nameof(LayoutID):
                    NotifyPropertyChanged(nameof(LayoutID));
                    break;
                case nameof(ISpectralDisplayLayout.LayoutProcessProgress):
                    // For example, 0.456 becomes 45.6 and truncates to 45, which enables the stop
                    // button. A value of 1.0 becomes 100, and 0 or below becomes 0; both disable
                    // it, so stopping is offered only while work is partly done.
                    var progress = _baseLayout.LayoutProcessProgress * 100; // convert into percentage
                    var percentInt = (int)progress;

                    if (percentInt < 0) { percentInt = 0; }
                    if (percentInt > 100) { percentInt = 100; }

                    IsStopBtnEnabled = percentInt > 0 && percentInt < 100;
                    LayoutProcessProgress = percentInt;
                    break;
            }
        }

        private void OnActivePageChanged()
        {
            // Without the page list or a layout-side active page there is nothing to match
            // against. The current selection is kept and no notification is raised.
            if (null == _pages || null == _baseLayout.ActivePage) { return; }

            var pages = _pages.GetReadOnlyCollection();
            // Pages are matched by Name, not by reference, because the list holds view models
            // while the layout holds the page model. The first page with that name wins. If none
            // matches, _activePage keeps its previous value, but a change is still announced.
            foreach (var page in pages)
            {
                if (page.Name == _baseLayout.ActivePage.Name)
                {
                    _activePage = page;
                    break;
                }
            }

            NotifyPropertyChanged(nameof(ActivePage));
        }

        private void OnPagesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Only Add and Remove refresh the buttons; Replace, Move and Reset pass through
            // without a refresh.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    UpdatePageSelection();
                    break;
            }
        }

        private void UpdatePageSelection()
        {
            // All three depend on the page count, so they are re-announced together.
            NotifyPropertyChanged(nameof(PageButtonsEnabled));
            NotifyPropertyChanged(nameof(NextPageImage));
            NotifyPropertyChanged(nameof(PrevPageImage));
        }
        #endregion


        private void UpdateCommands()
        {
            // The stop command exists only after StopProcessing has been read once; until then
            // there is nothing to update.
            if (m_stopProcessing != null)
            {
                m_stopProcessing.CanExecute = IsReadWrite;
            }
        }
        public bool IsReadWrite
        {
            get
            {
                var layout = _baseLayout;
                // A missing layout counts as writable. Only the ReadOnly restriction makes this
                // false.
                if (layout == null) { return true; }

                return layout.Restrictions != RestrictionsType.ReadOnly;
            }
        }

        public  IPageViewModel ActivePage
        {
            get
            {
                return _activePage;
            }
            set
            {
                // Assigning null does not clear the selection; instead it re-derives the active
                // page from the layout.
                if (null == value)
                {
                    OnActivePageChanged();
                    return;
                }

                if (_activePage == value) { return; }
   
               _activePage = value;
                // The page model is pushed back to the layout so both sides agree, and the
                // view-model notification follows.
                _baseLayout.ActivePage = _activePage.Page;
                NotifyPropertyChanged(nameof(ActivePage));
            }
        }

        public Font Font
        {
            get { return _baseLayout.Font; }
            set { _baseLayout.Font = value; }
        }

        public string LayoutID
        {
            get { return _baseLayout.LayoutID; }
            set { _baseLayout.LayoutID = value; }
        }

        /// <summary>
        /// Holds the whole percentage from 0 to 100 computed in OnBaseLayoutChanged, not the
        /// layout's raw 0 to 1 fraction.
        /// </summary>
        public double LayoutProcessProgress
        {
            get
            {
                return _layoutProgress;
            }
            set
            {
                if (_layoutProgress == value) { return; }
                _layoutProgress = value;
                NotifyPropertyChanged(nameof(LayoutProcessProgress));
            }
        }

        public ReadOnlyObservableCollection<IPageViewModel> Pages
        {
            get
            {
                // Returns null once disposal has started, so a binding cannot rebuild the page
                // list after DisposeInternal has released it.
                if (IsDisposed || IsDisposing) { return null; }

                if (_pages == null)
                {
                    // Built on first read, and the order of steps matters. The collection is
                    // hooked before the refresh calls so that later adds and removes are seen.
                    // OnActivePageChanged runs last because it needs _pages to be set.
                    _pages = new PageCollection(_baseLayout.Pages);
                    _readonlyPages = new ReadOnlyObservableCollection<IPageViewModel>(_pages);
                    // Lets WPF access the read-only view from other threads by locking the same
                    // SyncRoot the page collection uses.
                    BindingOperations.EnableCollectionSynchronization(_readonlyPages, ((ICollection)_pages).SyncRoot);

                    ObservableCollectionHook.HookCollectionChanged(_pages, OnPagesChanged);
                    UpdatePageSelection();
                    OnActivePageChanged();
                }

                return _readonlyPages;
            }
        }

        /// <summary>
        /// Paging needs more than one page. This reads the layout's page list directly, not _pages.
        /// </summary>
        public bool PageButtonsEnabled => _baseLayout.Pages.Count > 1;

        public BitmapSource PrevPageImage
        {
            get
            {
                // The image is rebuilt on every read: the standard icon when paging is possible
                // and the grey one otherwise, both at 16x16. The Icon is disposed once it has been
                // converted.
                if (_baseLayout.Pages.Count > 1)
                {
                    var icon = new Icon(Resources.PageButton_Prv_std, new Size(16, 16));
                    _prevPageImage = _bitmapConverter.Convert(icon.ToBitmap(), null, null, null) as BitmapSource;
                    icon.Dispose();
                }
                else
                {
                    var icon = new Icon(Resources.PageButton_Prv_gry, new Size(16, 16));
                    _prevPageImage = _bitmapConverter.Convert(icon.ToBitmap(), null, null, null) as BitmapSource;

                    icon.Dispose();
                }
                return _prevPageImage;
            }
        }

        public BitmapSource NextPageImage
        {
            get
            {
                // Makes the same choice as PrevPageImage, using the next-page icons.
                if (_baseLayout.Pages.Count > 1)
                {
                    var icon = new Icon(Resources.PageButton_Nxt_std, new Size(16, 16));
                    _nextPageImage = _bitmapConverter.Convert(icon.ToBitmap(), null, null, null) as BitmapSource;
                    icon.Dispose();
                }
                else
                {
                    var icon = new Icon(Resources.PageButton_Nxt_gry, new Size(16, 16));
                    _nextPageImage = _bitmapConverter.Convert(icon.ToBitmap(), null, null, null) as BitmapSource;
                    icon.Dispose();
                }
                return _nextPageImage;
            }
        }

        public ICommand CommandPrevPage
        {
            // Created on first read, with the IsReadWrite value at that moment passed to the
            // command.
            get { return m_commandPrevPage ?? (m_commandPrevPage = new BasicCommand(PreviousPage, IsReadWrite)); }
        }

        public ICommand CommandNextPage
        {
            get { return m_commandNextPage ?? (m_commandNextPage = new BasicCommand(NextPage, IsReadWrite)); }
        }

        private void PreviousPage()
        {
          // Example with pages A, B and C: an active A (index 0) wraps to C, and an active B goes
          // to A. If the active page is not found, the loop leaves the index at 3; that is not 0,
          // so it steps back to C.
          var pages = _pages.GetReadOnlyCollection();
            int activeIndex = 0;
            for (; activeIndex < pages.Count; activeIndex++)
            {
                if (pages[activeIndex].Name == ActivePage?.Name)
                {

                    break;
                }
            }
            if (activeIndex == 0)
            {
                activeIndex = pages.Count - 1;
            }
            else
            {
                activeIndex--;
            }
            ActivePage = pages[activeIndex];

        }

        private void NextPage()
        {
            // Example with pages A, B and C: an active C (index 2) wraps to A, and an active A
            // goes to B. An active page missing from the list leaves the index at 3, which is past
            // the last index, so paging restarts at A.
            var pages = _pages.GetReadOnlyCollection();
            int activeIndex = 0;
            for (; activeIndex < pages.Count; activeIndex++)
            {
                if (pages[activeIndex].Name == ActivePage?.Name)
                {
                    break;
                }
            }
            if (activeIndex >= pages.Count - 1)
            {
                activeIndex = 0;
            }
            else
            {
                activeIndex++;
            }
            ActivePage = pages[activeIndex];
        }

        private BasicCommand m_stopProcessing;

        public ICommand StopProcessing
        {
            get { return m_stopProcessing ?? (m_stopProcessing = new BasicCommand(_StopProcessing, IsReadWrite)); }
        }

        private void _StopProcessing()
        {
            // Stopping is requested by setting the layout's flag; nothing here waits for it to
            // take effect.
            _baseLayout.StopProcessing = true;
        }

        public bool IsStopBtnEnabled
        {
            get { return _isStopBtnEnabled; }
            set
            {
                if (_isStopBtnEnabled == value) { return; }

                _isStopBtnEnabled = value;
                NotifyPropertyChanged(nameof(IsStopBtnEnabled));

            }
        }


        private bool _isStopBtnEnabled = false;
        private object _lock = new object();

        /// <summary>
        /// Keeps a view-model list linked to the layout's page collection, with one PageViewModel
        /// per page model. It is made bindable across threads through its own SyncRoot.
        /// </summary>
        public class PageCollection : ConcurrentLinkedObservableCollection<IWPFBasePage, IPageViewModel>
        {
            public PageCollection(ReadOnlyObservableCollection<IWPFBasePage> collection)
            {
                Attach(collection);
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }

            protected override void Dispose(bool disposing)
            {
                // do not unhook the model: we only wrap it!
                base.Dispose(disposing);
            }

            public ReadOnlyCollection<IPageViewModel> GetReadOnlyCollection()
            {
                // The copy is made under SyncRoot, so callers iterate a stable snapshot while the
                // live collection may change on another thread.
                lock (SyncRoot)
                {
                    var list = new List<IPageViewModel>(this);
                    return new ReadOnlyCollection<IPageViewModel>(list);

                }
            }

            protected override IPageViewModel CreateLinkedItem(IWPFBasePage item)
            {
                // Supplies the list entry for each linked page model.
                return new PageViewModel(item);
            }
        }
    }
}
