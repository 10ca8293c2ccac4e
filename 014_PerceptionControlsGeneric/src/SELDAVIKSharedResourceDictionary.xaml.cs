/*
 * XAML-backed resource dictionary with one static instance, created and loaded when the type
 * initializes. The public constructor still lets callers build more instances, and each one loads
 * the XAML again.
 */
using System.Windows;
using System.Windows.Markup;

namespace Perception.Controls.Generic
{
    /// <summary>
    /// Interaction logic for SELDAVIKSharedResourceDictionary.xaml
    /// </summary>
    public partial class SELDAVIKSharedResourceDictionary : ResourceDictionary
    {
        private static readonly SELDAVIKSharedResourceDictionary _instance = new SELDAVIKSharedResourceDictionary();

        public static SELDAVIKSharedResourceDictionary Instance
        {
            get { return _instance; }
        }

        public SELDAVIKSharedResourceDictionary()
        {
            this.InitializeComponent();
        }
    }
}
