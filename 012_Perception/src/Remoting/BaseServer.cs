/*
 * Defines the common shape of a startable, stoppable server: subclasses supply the status and the
 * start/stop rules, and the base turns the current status into readable text. GetStatusDescription
 * asks the ServerStatus type converter for a ResourceDescriptionAttribute, resolves it through
 * RemotingResources.ResourceManager, and falls back to the enum name at either failure. Disposal
 * follows the standard pattern around one shared flag.
 */
namespace Perception.Remoting
{
  using System;
  using System.ComponentModel;
  using Attributes;
  using Enumerations;

  internal abstract class BaseServer : IDisposable
  {
    #region Constructors

    protected BaseServer()
    {
    }

    #endregion

    #region Public properties

    public abstract ServerStatus Status { get; }
    public abstract Boolean CanStart { get; }
    public abstract Boolean CanStop { get; }
    #endregion

    #region Public methods

    public abstract void Stop();
    public abstract void Start();

    public virtual String GetStatusDescription()
    {
      ResourceDescriptionAttribute attribute;
      if (!GetResourceDescriptionAttribute(out attribute))
      {
        return this.Status.ToString();
      }

      String description;
      // A failed resource lookup gives the enum name, the same result as having no attribute.
      if (!attribute.GetResource(RemotingResources.ResourceManager, out description))
      {
        return this.Status.ToString();
      }

      return description;
    }


    protected Boolean GetResourceDescriptionAttribute(out ResourceDescriptionAttribute ResourceDescription)
    {
      ResourceDescription = null;

      // The converter comes from the enum type, not the value, so the check below covers every
      // status alike.
      TypeConverter converter = TypeDescriptor.GetConverter(typeof(ServerStatus));
      if (!converter.CanConvertTo(typeof(ResourceDescriptionAttribute)))
      {
        // No alternative description
        return false;
      }

      // Get the type as a resource name
      ResourceDescriptionAttribute theAttribute = converter.ConvertTo(this.Status, typeof(ResourceDescriptionAttribute)) as ResourceDescriptionAttribute;
      // A missing attribute and an empty resource name both count as no alternative description.
      if (theAttribute == null || String.IsNullOrEmpty(theAttribute.ResourceName))
      {
        // Invalid format
        return false;
      }

      ResourceDescription = theAttribute;
      return true;
    }

    #endregion

    #region Implement IDispose

    ~BaseServer()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(Boolean IsDisposing)
    {
      if (m_bAlreadyDisposed)
      {
        return;
      }

      // The flag is set here, so a subclass must test it before calling this method.
      m_bAlreadyDisposed = true;
    }

    #endregion

    #region Protected members

    protected Boolean m_bAlreadyDisposed;

    #endregion
  }
}
