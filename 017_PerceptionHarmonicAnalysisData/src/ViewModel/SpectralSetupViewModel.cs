/*
 * Presents a harmonic-analysis spectral setup to WPF bindings as one boolean per enum choice, plus
 * pass-through integers for the harmonic limits. Every property reads and writes the wrapped setup
 * object directly and keeps no state of its own. Change notifications flow one way: the setup
 * raises PropertyChanged, and OnSpectralSetupChanged turns each setup property name into
 * notifications for the view-model properties that depend on it. A view-model setter therefore
 * raises nothing itself; bindings update only when the setup reports the change. The hook made in
 * the constructor is removed on disposal.
 */
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using System.ComponentModel;


namespace Perception.HarmonicAnalysis.Data.ViewModel
{
  public class SpectralSetupViewModel
    : PropertyChanged
  {
    #region private fields ..................................................
    /// <summary>
    /// Wrapped setup; all reads and writes go through it.
    /// </summary>
    private IHASpectralSetup          _spectralSetup;
    #endregion .. private fields
    #region constructors ....................................................
    public SpectralSetupViewModel(IHASpectralSetup spectralSetup)
    {
      _spectralSetup = spectralSetup;

      // Subscribes so that changes made anywhere to the setup, not only through this view model,
      // reach the bindings.
      PropertyChanged.HookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);
    }
    #endregion .. constructors
    #region selected properties .............................................

    protected override void DisposeInternal(bool disposing)
    {
      if (disposing)
      {
        // Removes the subscription made in the constructor so the setup no longer calls into a
        // disposed view model.
        PropertyChanged.UnhookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);

      }
      base.DisposeInternal(disposing);
    }

    private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
    {
      // Names not listed here are ignored, so a new view-model property that depends on a setup
      // property needs its case added here.
      switch (e.PropertyName)
      {
        case "SpectralStyle":
          UpdateSpectralStyle();
          break;

        case "HarmonicsSpectrumGrouping":
          UpdateHarmonicsSpectrumGrouping();
          break;

        case "SpectralValue":
          UpdateSpectralValue();
          break;

        case "THDGrouping":
          UpdateTHDGrouping();
          break;

        case "NumberOfTHDHarmonics":
          // Pass-through integers keep the same name on both sides, so the name is simply raised
          // again.
          NotifyPropertyChanged("NumberOfTHDHarmonics");
          break;

        case "PWHDGrouping":
          UpdatePWHDGrouping();
          break;

        case "PWHDLowestHarmonic":
          NotifyPropertyChanged("PWHDLowestHarmonic");
          break;

        case "PWHDHighestHarmonic":
          NotifyPropertyChanged("PWHDHighestHarmonic");
          break;

        case "EDCGrouping":
          UpdateEDCGrouping();
          break;

        case "NumberOfEDCHarmonics":
          NotifyPropertyChanged("NumberOfEDCHarmonics");
          break;

        case "Restictions":
          // The setup's "Restictions" property, spelled as it stands, is what IsReadWrite depends
          // on.
          NotifyPropertyChanged("IsReadWrite");
          break;
      }
    }

    private void UpdateSpectralValue()
    {
      // Both booleans are raised because a change of value can switch one on and the other off.
      NotifyPropertyChanged("IsRMSSpectralValue");
      NotifyPropertyChanged("IsAmplitudeSpectralValue");
    }

    private void UpdatePWHDGrouping()
    {
      // All three choices are raised together since exactly one of them reads true for a given
      // grouping value.
      NotifyPropertyChanged("IsPWHDGroupingNone");
      NotifyPropertyChanged("IsPWHDGroupingFull");
      NotifyPropertyChanged("IsPWHDGroupingSideband");
    }


    private void UpdateTHDGrouping()
    {
      NotifyPropertyChanged("IsTHDGroupingNone");
      NotifyPropertyChanged("IsTHDGroupingFull");
      NotifyPropertyChanged("IsTHDGroupingSideband");
    }

    private void UpdateEDCGrouping()
    {
      NotifyPropertyChanged("IsEDCGroupingNone");
      NotifyPropertyChanged("IsEDCGroupingFull");
      NotifyPropertyChanged("IsEDCGroupingSideband");
    }

    private void UpdateHarmonicsSpectrumGrouping()
    {
      NotifyPropertyChanged("IsHarmonicsSpectrumGroupingNone");
      NotifyPropertyChanged("IsHarmonicsSpectrumGroupingFull");
      NotifyPropertyChanged("IsHarmonicsSpectrumGroupingSideband");
    }

    private void UpdateSpectralStyle()
    {
      // Both properties compare SpectralStyle with Harmonics, so a style change can flip either
      // one.
      NotifyPropertyChanged("IsEnabledHarmonicsSpectrumGrouping");
      NotifyPropertyChanged("IsHarmonicsSpectrum");
    }

    public bool IsEnabledHarmonicsSpectrumGrouping
    {
      get
      {
        // Reads the same comparison as IsHarmonicsSpectrum, so the grouping choices are enabled
        // only while the harmonics style is selected.
        return _spectralSetup.SpectralStyle == HASpectralStyle.Harmonics;
      }
    }

    public bool IsHarmonicsSpectrum
    {
      get
      {
        return _spectralSetup.SpectralStyle == HASpectralStyle.Harmonics;
      }
      set
      {
        // A false assignment is ignored: a radio group sends false to the button being left, and
        // the newly chosen button's true assignment already sets the style.
        if (value)
        {
          _spectralSetup.SpectralStyle = HASpectralStyle.Harmonics;
        }
      }
    }


    public bool IsHarmonicsSpectrumGroupingNone
    {
      get
      {
        // Each grouping enum is split into three booleans that bind to one radio group, with
        // getters comparing against one value and setters acting only on true.
        return _spectralSetup.HarmonicsSpectrumGrouping == HAGrouping.None;
      }
      set
      {
        if (value)
        {
          _spectralSetup.HarmonicsSpectrumGrouping = HAGrouping.None;
        }
      }
    }

    public bool IsHarmonicsSpectrumGroupingFull
    {
      get
      {
        return _spectralSetup.HarmonicsSpectrumGrouping == HAGrouping.Full;
      }
      set
      {
        if (value)
        {
          _spectralSetup.HarmonicsSpectrumGrouping = HAGrouping.Full;
        }
      }
    }

    public bool IsHarmonicsSpectrumGroupingSideband
    {
      get
      {
        return _spectralSetup.HarmonicsSpectrumGrouping == HAGrouping.Sideband;
      }
      set
      {
        if (value)
        {
          _spectralSetup.HarmonicsSpectrumGrouping = HAGrouping.Sideband;
        }
      }
    }

    public bool IsRMSSpectralValue
    {
      get
      {
        return _spectralSetup.SpectralValue == HASpectralValue.RMS;
      }
      set
      {
        if (value)
        {
          _spectralSetup.SpectralValue = HASpectralValue.RMS;
        }
      }
    }

    public bool IsAmplitudeSpectralValue
    {
      get
      {
        return _spectralSetup.SpectralValue == HASpectralValue.Amplitude;
      }
      set
      {
        if (value)
        {
          _spectralSetup.SpectralValue = HASpectralValue.Amplitude;
        }
      }
    }


    public bool IsTHDGroupingNone
    {
      get
      {
        return _spectralSetup.THDGrouping == HAGrouping.None;
      }
      set
      {
        // For example, setting IsTHDGroupingFull to true stores Full; when the setup then raises
        // "THDGrouping", all three THD booleans are raised, and IsTHDGroupingNone now reads false.
        if (value)
        {
          _spectralSetup.THDGrouping = HAGrouping.None;
        }
      }
    }

    public bool IsTHDGroupingFull
    {
      get
      {
        return _spectralSetup.THDGrouping == HAGrouping.Full;
      }
      set
      {
        if (value)
        {
          _spectralSetup.THDGrouping = HAGrouping.Full;
        }
      }
    }

    public bool IsTHDGroupingSideband
    {
      get
      {
        return _spectralSetup.THDGrouping == HAGrouping.Sideband;
      }
      set
      {
        if (value)
        {
          _spectralSetup.THDGrouping = HAGrouping.Sideband;
        }
      }
    }

    public int NumberOfTHDHarmonics
    {
      get
      {
        return _spectralSetup.NumberOfTHDHarmonics;
      }
      set
      {
        // Assigns the value unchanged, leaving any range checking to the setup; the binding
        // refreshes only if the setup raises "NumberOfTHDHarmonics".
        _spectralSetup.NumberOfTHDHarmonics = value;
      }
    }

    public bool IsPWHDGroupingNone
    {
      get
      {
        return _spectralSetup.PWHDGrouping == HAGrouping.None;
      }
      set
      {
        if (value)
        {
          _spectralSetup.PWHDGrouping = HAGrouping.None;
        }
      }
    }

    public bool IsPWHDGroupingFull
    {
      get
      {
        return _spectralSetup.PWHDGrouping == HAGrouping.Full;
      }
      set
      {
        if (value)
        {
          _spectralSetup.PWHDGrouping = HAGrouping.Full;
        }
      }
    }

    public bool IsPWHDGroupingSideband
    {
      get
      {
        return _spectralSetup.PWHDGrouping == HAGrouping.Sideband;
      }
      set
      {
        if (value)
        {
          _spectralSetup.PWHDGrouping = HAGrouping.Sideband;
        }
      }
    }

    public int PWHDLowestHarmonic
    {
      get
      {
        return _spectralSetup.PWHDLowestHarmonic;
      }
      set
      {
        // Each bound is written on its own, with no check here that the lowest stays below the
        // highest.
        _spectralSetup.PWHDLowestHarmonic = value;
      }
    }

    public int PWHDHighestHarmonic
    {
      get
      {
        return _spectralSetup.PWHDHighestHarmonic;
      }
      set
      {
        _spectralSetup.PWHDHighestHarmonic = value;
      }
    }


    public bool IsEDCGroupingNone
    {
      get
      {
        return _spectralSetup.EDCGrouping == HAGrouping.None;
      }
      set
      {
        if (value)
        {
          _spectralSetup.EDCGrouping = HAGrouping.None;
        }
      }
    }

    public bool IsEDCGroupingFull
    {
      get
      {
        return _spectralSetup.EDCGrouping == HAGrouping.Full;
      }
      set
      {
        if (value)
        {
          _spectralSetup.EDCGrouping = HAGrouping.Full;
        }
      }
    }

    public bool IsEDCGroupingSideband
    {
      get
      {
        return _spectralSetup.EDCGrouping == HAGrouping.Sideband;
      }
      set
      {
        if (value)
        {
          _spectralSetup.EDCGrouping = HAGrouping.Sideband;
        }
      }
    }

    public int NumberOfEDCHarmonics
    {
      get
      {
        return _spectralSetup.NumberOfEDCHarmonics;
      }
      set
      {
        _spectralSetup.NumberOfEDCHarmonics = value;
      }
    }

    public bool IsReadWrite
    {
      get
      {
        // True for every restriction value other than ReadOnly; the property has no setter, so it
        // only reflects the setup.
        return !(_spectralSetup.Restictions == RestrictionsType.ReadOnly);
      }
    } 

  }
  #endregion .. selected properties
}
