/*
 * Holds a message builder started with the GetVersionInfo code; nothing here reads it.
 */
namespace TALBEVIO.IntegratedSystem.Control.Messages
{
    class GetVersionInfo
    {
        RpcMessageBuilder builder = new RpcMessageBuilder(MessageCodes.GetVersionInfo);

    }
}
