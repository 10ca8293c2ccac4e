namespace Perception.PowerWizard.Interfaces.Properties
{
  /// <summary>
  /// A strongly-typed resource class, for looking up localized strings, etc.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCode]
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal Resources()
    {
    }

    /// <summary>
    /// Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Perception.PowerWizard.Interfaces.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    /// <summary>
    /// Overrides the current thread's CurrentUICulture property for all
    /// resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string PWOptionalFormulas_AnglesToFirstVoltage
    {
      get { return ResourceManager.GetString("PWOptionalFormulas_AnglesToFirstVoltage", resourceCulture); }
    }

    internal static string PWOptionalFormulas_FundamentalRMS
    {
      get { return ResourceManager.GetString("PWOptionalFormulas_FundamentalRMS", resourceCulture); }
    }

    internal static string PWOptionalFormulas_HarmonicAnlysis
    {
      get { return ResourceManager.GetString("PWOptionalFormulas_HarmonicAnlysis", resourceCulture); }
    }

    internal static string PWOptionalFormulas_PhiAndCosPhi
    {
      get { return ResourceManager.GetString("PWOptionalFormulas_PhiAndCosPhi", resourceCulture); }
    }

    internal static string PWOptionalFormulas_SpaceVectors
    {
      get { return ResourceManager.GetString("PWOptionalFormulas_SpaceVectors", resourceCulture); }
    }

    internal static string PWOptionalFormulas_ApparentPower
    {
      get { return ResourceManager.GetString("PWOptionalFormulas_ApparentPower", resourceCulture); }
    }
  }
}
