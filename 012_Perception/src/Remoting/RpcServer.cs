/*
 * Wraps the engine's RPC server object as a lazily created singleton. Start creates the object on
 * first use and keeps it for later restarts. Status reads the object's RPC state, and CanStart and
 * CanStop are derived from Status, so Start and Stop do nothing when the server is already in the
 * target state. Dispose stops the server and drops the object.
 */
namespace Perception.Remoting
{
  using System;
  using System.Diagnostics;
  using System.Runtime.InteropServices;
  using Enumerations;
  using Win32;

  internal class RpcServer : BaseServer
  {
    #region Singleton

    private static RpcServer m_Instance;

    public static RpcServer Instance
    {
      get
      {
        // The instance is created on first access and kept for the process lifetime.
        if (m_Instance == null)
        {
          m_Instance = new RpcServer();
        }
        return m_Instance;
      }
    }

    private RpcServer()
    {
    }

    #endregion

    #region Private members

    private Engine.RPCServer m_rpcServer;
    #endregion

    #region Public methods

    private void HookEvents()
    {
    }

    private void UnhookEvents()
    {
    }

    public override void Stop()
    {
      if (!CanStop)
      {
        return;
      }

      try
      {
        m_rpcServer.StopServer();
        UnhookEvents();
      }
      catch (Exception ep)
      {
        // Errors from stopping are reported and traced but not rethrown, so callers carry on.
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ep);
        Trace.TraceWarning("RPC server failed to stop: {0}", ep.StackTrace);
      }
    }

    public override void Start()
    {
      if (!CanStart)
      {
        return;
      }

      try
      {
        // Make sure the singleton is alive
        RPC_CallbackManager callBackManager = RPC_CallbackManager.Instance;

        if (m_rpcServer == null)
        {
          m_rpcServer = new Engine.RPCServerClass();
        }

        m_rpcServer.StartServer();
        HookEvents();

      }
      catch (COMException er)
      {
        // One specific COM error code is ignored; every other COM failure goes to the assertion
        // helper, and none is rethrown.
        if (er.ErrorCode != unchecked((Int32)0x81037012))
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(er);
        }
      }
      catch (Exception ep)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ep);
      }
    }


    #endregion

    #region Overrides

    public override Perception.Remoting.Enumerations.ServerStatus Status
    {
      get
      {
        if (m_rpcServer == null)
        {
          return ServerStatus.Stopped;
        }

        // Every engine state other than running is reported as Stopped.
        if (m_rpcServer.RPCStatus == Engine.RPCServerState.RPC_SERVER_STATE_RUNNING)
        {
          return ServerStatus.Running;
        }

        return ServerStatus.Stopped;
      }
    }

    public override Boolean CanStart
    {
      // With no engine object, Status is Stopped, so a first Start is allowed.
      get { return (this.Status != ServerStatus.Running); }
    }

    public override Boolean CanStop
    {
      get { return ((m_rpcServer != null) && (this.Status != ServerStatus.Stopped)); }
    }
    #endregion

    #region Finalise and dispose

    ~RpcServer()
    {
      Dispose(false);
    }

    protected override void Dispose(Boolean IsDisposing)
    {
      if (m_bAlreadyDisposed)
      {
        return;
      }

      // The base sets the disposed flag, so a second call returns at the check above.
      base.Dispose(IsDisposing);

      if (IsDisposing)
      {
        // Release managed data
        if (m_rpcServer != null)
        {
          // Don't want to call into other singletons if we're finalising
          UnhookEvents();
        }
      }

      // Release unmanaged data
      if (m_rpcServer != null)
      {
        // This step runs on both the dispose and the finalise paths.
        m_rpcServer.StopServer();
        m_rpcServer = null;
      }
    }
    #endregion
  }
}
