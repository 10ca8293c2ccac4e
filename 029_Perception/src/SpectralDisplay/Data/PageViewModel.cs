/*
 * Wraps one page model for the layout's page list; it exposes the page itself and reads the page's
 * name from it on every access.
 */
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Interfaces;
using TimeView;

namespace Perception.SpectralDisplay.Data
{
    internal class PageViewModel : IPageViewModel
    {
        private IWPFBasePage _page;

        public PageViewModel(IWPFBasePage page)
        {
            _page = page;
        }

        public string Name
        {
            get { return _page.Name; }
        }

        public IWPFBasePage Page
        {
            get { return _page; }
        }
    }

}
