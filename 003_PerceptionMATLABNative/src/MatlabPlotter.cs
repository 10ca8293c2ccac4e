using System;
using System.Reflection;
using System.IO;
using MathWorks.MATLAB.NET.Arrays;
using MathWorks.MATLAB.NET.Utility;

namespace PerceptionMATLABNative
{
  /// <summary>
  /// The MatlabPlotter class provides a CLS compliant Interface to the MATLAB
  /// functions contained in the file:
  /// <newpara></newpara>
  /// MatlabPlotter.m
  /// </summary>
  public class MatlabPlotter : IDisposable
  {
    #region Constructors

    /// <summary>
    /// The static constructor instantiates and initializes the MATLAB Common Runtime
    /// </summary>
    static MatlabPlotter()
    {
      // The static constructor runs once per AppDomain, before the first MatlabPlotter is created.
      // Any failure is stored in ex_ rather than thrown here. An exception escaping a static
      // constructor would surface as TypeInitializationException on every later touch of the type.
      // Recording it lets the instance constructor rethrow a readable error instead.
      if (MWMCR.MCRAppInitialized)
      {
        try
        {
          Assembly assembly= Assembly.GetExecutingAssembly();

          // Location is the full file path of the loaded assembly. It is used only to derive its
          // directory, which is passed to MWMCR below.
          string ctfFilePath= assembly.Location;

          // This trims the file name from the assembly path and keeps the directory without a
          // trailing separator, whichever separator the platform uses.
          ctfFilePath= Path.GetDirectoryName(ctfFilePath);

          string ctfFileName = "PerceptionMATLAB.ctf";

          Stream embeddedCtfStream = null;

          // Embedded resource names are normally prefixed with the project's default namespace and
          // folder path. That is why the loop below matches on Contains rather than on equality
          // with ctfFileName.
          String[] resourceStrings = assembly.GetManifestResourceNames();

          foreach (String resourceString in resourceStrings)
          {
            // Contains is an ordinal, case-sensitive test. If several resource names include the
            // file name, the first one in the order GetManifestResourceNames returns them wins,
            // because of the break below.
            if (resourceString.Contains(ctfFileName))
            {
              // The stream is handed to MWMCR below and is not closed here. If no resource name
              // matched, embeddedCtfStream stays null and null is what gets passed on.
              embeddedCtfStream = assembly.GetManifestResourceStream(resourceString);
              break;
            }
          }
          // This is the single runtime instance shared by every MatlabPlotter in the AppDomain.
          // All wrapper methods and WaitForFiguresToDie go through it. Any exception thrown while
          // constructing it lands in the catch below, and mcr then stays null.
          mcr= new MWMCR("",
                         ctfFilePath, embeddedCtfStream, true);
        }
        catch(Exception ex)
        {
          // The MWMCR or reflection failure is kept as the inner exception. The outer message is
          // what callers of the constructor see first.
          ex_ = new Exception("MWArray assembly failed to be initialized", ex);
        }
      }
      else
      {
        // In this branch no attempt is made to build the runtime, so mcr remains null and every
        // constructor call throws this exception.
        ex_ = new ApplicationException("MWArray assembly could not be initialized");
      }
    }


    /// <summary>
    /// Constructs a new instance of the MatlabPlotter class.
    /// </summary>
    public MatlabPlotter()
    {
      // This is the only gate before the wrapper methods can be used. mcr is assigned only when no
      // exception was recorded, so a constructor that returns normally guarantees that mcr is
      // non-null for every eDriveContour call and for WaitForFiguresToDie. Every later
      // construction throws the same stored instance. The original cause stays in its
      // InnerException.
      if(ex_ != null)
      {
        throw ex_;
      }
    }


    #endregion Constructors

    #region Finalize

    /// <summary>
    /// Finalizes an instance of the MatlabPlotter class.
    /// </summary>
    ~MatlabPlotter()
    {
        // The finalizer passes false, so it must not reach into other managed objects, which may
        // already have been finalized.
        Dispose(false);
    }

    #endregion Finalize

    #region Methods

    /// <summary>
    /// Frees the native resources associated with this object
    /// </summary>
    public void Dispose()
    {
        // Dispose(true) runs the same path as the finalizer but signals a deterministic call.
        Dispose(true);
        // The object has already been cleaned up, so the finalizer is suppressed to avoid a
        // redundant Dispose(false) and the extra GC cycle a finalizable object costs.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Internal dispose function
    /// </summary>
    /// <param name="disposing">If true, frees resources by calling dispose on all contained 
    /// objects, else does nothing</param>
    protected virtual void Dispose(bool disposing)
    {
      // A second Dispose call, or the finalizer after an explicit Dispose, finds the flag set and
      // does nothing. That keeps Dispose idempotent.
      if (!disposed)
      {
        disposed= true;

      }
    }


    #endregion Methods

    #region Class Members

    /// <summary>
    /// Static and shared: it is assigned at most once, in the static constructor, and read by every
    /// instance. Disposing one MatlabPlotter does not touch it, so other instances keep working.
    /// </summary>
    private static MWMCR mcr= null;

    /// <summary>
    /// This holds the initialization failure, if any. It is null when the runtime was created, and
    /// is written only by the static constructor.
    /// </summary>
    private static Exception ex_= null;

    /// <summary>
    /// This flag is per instance, so disposing one wrapper has no effect on the shared runtime or
    /// on other wrappers.
    /// </summary>
    private bool disposed= false;

    #endregion Class Members

    #region MATLAB Methods

    /// <summary>
    /// Provides a single output, 0-input interface to the eDriveContour M-function.
    /// </summary>
    /// <returns>Array containing the function's single output, 0-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour()
    {
      // No arguments are sent, so the M-function runs with nargin equal to 0. Arguments are
      // strictly positional across all overloads. To supply a later argument such as xMin, every
      // earlier one from IsVisible through bShowPoints must also be passed.
      return mcr.EvaluateFunction("eDriveContour", new object[]{});
    }

    /// <summary>
    /// Provides a single output, 1-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <returns>Array containing the function's single output, 1-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible)
    {
      // Only the visibility flag is sent, and nargin is 1 inside the M-function.
      return mcr.EvaluateFunction("eDriveContour", IsVisible);
    }

    /// <summary>
    /// Provides a single output, 2-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <returns>Array containing the function's single output, 2-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod)
    {
      // Two arguments are sent, so no data arrays reach the M-function.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod);
    }

    /// <summary>
    /// Provides a single output, 3-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <returns>Array containing the function's single output, 3-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X)
    {
      // Three arguments are sent. X is given without Y or Z.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X);
    }

    /// <summary>
    /// Provides a single output, 4-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <returns>Array containing the function's single output, 4-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y)
    {
      // Four arguments are sent: X and Y, but not Z.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y);
    }

    /// <summary>
    /// Provides a single output, 5-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <returns>Array containing the function's single output, 5-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z)
    {
      // Five arguments are sent, which is the first overload that supplies X, Y and Z together.
      // Plot size, labels, isoline step, point display and limits are all left out.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z);
    }

    /// <summary>
    /// Provides a single output, 6-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <returns>Array containing the function's single output, 6-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z, 
                                 object xsize)
    {
      // Six arguments are sent. xsize is given but ysize is not.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize);
    }

    /// <summary>
    /// Provides a single output, 7-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <returns>Array containing the function's single output, 7-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize)
    {
      // Seven arguments are sent. Both plot sizes are given, but no axis labels.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize);
    }

    /// <summary>
    /// Provides a single output, 8-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <returns>Array containing the function's single output, 8-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel)
    {
      // Eight arguments are sent. Only the X axis label is given.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel);
    }

    /// <summary>
    /// Provides a single output, 9-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <returns>Array containing the function's single output, 9-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel)
    {
      // Nine arguments are sent. The X and Y labels are given, but not zLabel.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel);
    }

    /// <summary>
    /// Provides a single output, 10-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <returns>Array containing the function's single output, 10-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel)
    {
      // Ten arguments are sent. All three labels are given, but not isolineStep.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel);
    }

    /// <summary>
    /// Provides a single output, 11-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <returns>Array containing the function's single output, 11-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep)
    {
      // Eleven arguments are sent, ending with isolineStep. Point display and all limits are left
      // out.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep);
    }

    /// <summary>
    /// Provides a single output, 12-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <returns>Array containing the function's single output, 12-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep, object bShowPoints)
    {
      // Twelve arguments are sent, ending with bShowPoints. No axis limits are passed.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints);
    }

    /// <summary>
    /// Provides a single output, 13-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <returns>Array containing the function's single output, 13-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep, object bShowPoints, object xMin)
    {
      // Thirteen arguments are sent. xMin is given without xMax, so the X range is only half
      // specified.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin);
    }

    /// <summary>
    /// Provides a single output, 14-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <returns>Array containing the function's single output, 14-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep, object bShowPoints, object xMin, object 
                                 xMax)
    {
      // Fourteen arguments are sent. Both X limits are given, but none for Y or Z.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax);
    }

    /// <summary>
    /// Provides a single output, 15-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <returns>Array containing the function's single output, 15-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep, object bShowPoints, object xMin, object 
                                 xMax, object yMin)
    {
      // Fifteen arguments are sent. yMin is given without yMax.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax, 
                                  yMin);
    }

    /// <summary>
    /// Provides a single output, 16-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <param name="yMax">Input argument #16</param>
    /// <returns>Array containing the function's single output, 16-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep, object bShowPoints, object xMin, object 
                                 xMax, object yMin, object yMax)
    {
      // Sixteen arguments are sent. The X and Y limits are complete, but no Z limits.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax, 
                                  yMin, yMax);
    }

    /// <summary>
    /// Provides a single output, 17-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <param name="yMax">Input argument #16</param>
    /// <param name="zMin">Input argument #17</param>
    /// <returns>Array containing the function's single output, 17-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep, object bShowPoints, object xMin, object 
                                 xMax, object yMin, object yMax, object zMin)
    {
      // Seventeen arguments are sent. zMin is given without zMax.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax, 
                                  yMin, yMax, zMin);
    }

    /// <summary>
    /// Provides a single output, 18-input interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <param name="yMax">Input argument #16</param>
    /// <param name="zMin">Input argument #17</param>
    /// <param name="zMax">Input argument #18</param>
    /// <returns>Array containing the function's single output, 18-input</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object eDriveContour(object IsVisible, object interpolationMethod, object X, object Y, object Z
, 
                                 object xsize, object ysize, object xLabel, object yLabel, object 
                                 zLabel, object isolineStep, object bShowPoints, object xMin, object 
                                 xMax, object yMin, object yMax, object zMin, object zMax)
    {
      // All eighteen arguments of the M-signature are sent, in declaration order. Swapping any two
      // of the same type, such as xMin and xMax, is not caught by the compiler, because every
      // parameter is object.
      return mcr.EvaluateFunction("eDriveContour", IsVisible, interpolationMethod, X, Y, Z, xsize, 
                                  ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax, 
                                  yMin, yMax, zMin, zMax);
    }

    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return.</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut)
    {
      // These overloads take numArgsOut first and return an array of outputs instead of a single
      // object. numArgsOut is passed through unchanged, and input arguments start after it.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", new object[]{});
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible)
    {
      // The input is only the visibility flag, with numArgsOut outputs requested.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod)
    {
      // The inputs are the visibility flag and interpolationMethod, with no data arrays.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
                                  )
    {
      // The inputs stop at X, so Y and Z are not sent.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y)
    {
      // The inputs stop at Y, so Z is not sent.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                 );
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z)
    {
      // The inputs run through X, Y and Z, with no size, labels, step or limits.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize)
    {
      // The inputs stop at xsize, so ysize is not sent.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize)
    {
      // The inputs include both plot sizes but no labels.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
                                  )
    {
      // The inputs stop at xLabel.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel)
    {
      // The inputs stop at yLabel.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel)
    {
      // The inputs include all three axis labels.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep)
    {
      // The inputs stop at isolineStep.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep, object bShowPoints
                                  )
    {
      // The inputs stop at bShowPoints, so no axis limits are sent.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints
                                 );
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep, object bShowPoints
, 
                                  object xMin)
    {
      // The inputs stop at xMin, leaving xMax unsent.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints
, 
                                  xMin);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep, object bShowPoints
, 
                                  object xMin, object xMax)
    {
      // The inputs include both X limits only.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints
, 
                                  xMin, xMax);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep, object bShowPoints
, 
                                  object xMin, object xMax, object yMin)
    {
      // The inputs stop at yMin, leaving yMax unsent.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints
, 
                                  xMin, xMax, yMin);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <param name="yMax">Input argument #16</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep, object bShowPoints
, 
                                  object xMin, object xMax, object yMin, object yMax)
    {
      // The inputs include the X and Y limits, but no Z limits.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints
, 
                                  xMin, xMax, yMin, yMax);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <param name="yMax">Input argument #16</param>
    /// <param name="zMin">Input argument #17</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep, object bShowPoints
, 
                                  object xMin, object xMax, object yMin, object yMax, object zMin
                                  )
    {
      // The inputs stop at zMin, leaving zMax unsent.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints
, 
                                  xMin, xMax, yMin, yMax, zMin);
    }


    /// <summary>
    /// Provides the standard interface to the eDriveContour M-function.
    /// </summary>
    /// <param name="numArgsOut">The number of output arguments to return</param>
    /// <param name="IsVisible">Input argument #1</param>
    /// <param name="interpolationMethod">Input argument #2</param>
    /// <param name="X">Input argument #3</param>
    /// <param name="Y">Input argument #4</param>
    /// <param name="Z">Input argument #5</param>
    /// <param name="xsize">Input argument #6</param>
    /// <param name="ysize">Input argument #7</param>
    /// <param name="xLabel">Input argument #8</param>
    /// <param name="yLabel">Input argument #9</param>
    /// <param name="zLabel">Input argument #10</param>
    /// <param name="isolineStep">Input argument #11</param>
    /// <param name="bShowPoints">Input argument #12</param>
    /// <param name="xMin">Input argument #13</param>
    /// <param name="xMax">Input argument #14</param>
    /// <param name="yMin">Input argument #15</param>
    /// <param name="yMax">Input argument #16</param>
    /// <param name="zMin">Input argument #17</param>
    /// <param name="zMax">Input argument #18</param>
    /// <returns>Array of output arguments.</returns>
    /// 
    /// <remarks>M-Documentation:
    ///  function eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize,
    /// ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints, xMin, xMax,
    /// yMin, yMax, zMin, zMax) </remarks>
    public object[] eDriveContour(int numArgsOut, object IsVisible, object interpolationMethod, object X
, 
                                  object Y, object Z, object xsize, object ysize, object xLabel
, 
                                  object yLabel, object zLabel, object isolineStep, object bShowPoints
, 
                                  object xMin, object xMax, object yMin, object yMax, object zMin
, 
                                  object zMax)
    {
      // All eighteen inputs are sent in the M-signature order. Every parameter is object, so an
      // argument moved to the wrong position still compiles.
      return mcr.EvaluateFunction(numArgsOut, "eDriveContour", IsVisible, interpolationMethod, X, Y
                                  , Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep, bShowPoints
, 
                                  xMin, xMax, yMin, yMax, zMin, zMax);
    }

    /// <summary>
    /// This method will cause a MATLAB figure window to behave as a modal dialog box.
    /// The method will not return until all the figure windows associated with this
    /// component have been closed.
    /// </summary>
    /// 
    /// <remarks>
    /// An example of when this method is needed is:
    /// <list type="bullet">
    /// <item>
    /// Using a MATLAB GUI Figure to display the input to or output from a function.
    /// </item>
    /// <item>
    /// To keep the function from returning until the user has a chance to enter input
    /// into the GUI Figure using a uicontrol.
    /// </item>
    /// <item>
    /// To force the function to wait until a specific user event such as a keypress,
    /// mouse-click, etc. occurs.
    /// </item>
    /// </list>
    /// </remarks>
    public void WaitForFiguresToDie()
    {
      // Because mcr is shared, the figures waited on belong to the whole component, not just to
      // this instance. The calling thread stays blocked until every such figure has been closed.
      // On a UI thread, no window messages are processed in the meantime.
      mcr.WaitForFiguresToDie();
    }



    #endregion MATLAB Methods


    ///////////////////////////////////////
    ////			DO NOT USE	   ////
    /// This method is for internal use ///
    /// Or else use it at your own risk ///
    ///////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Provides an interface for the eDriveContour function in which the input and
    /// output
    /// arguments are specified as arrays of objects.
    /// </summary>
    /// 
    [MATLABSignature("eDriveContour", 18, 2, 0)]
    protected void eDriveContour(int numArgsOut, ref object[] argsOut, object[] argsIn
       , params object[] varArgsIn)
    {
      // The typed-call entry is reserved for subclasses. argsIn must follow the M-signature order,
      // and argsOut is replaced by reference with the results. numArgsOut states how many outputs
      // are requested.
      mcr.EvaluateFunctionForTypeSafeCall("eDriveContour", numArgsOut, ref argsOut, argsIn
         , varArgsIn);

    }


  }
}
