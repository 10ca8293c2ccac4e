// Stand-in for the acquisition engine (Perception.ILO): a typed view of a setting's capabilities.
namespace Perception.ILO.Engine
{
    public class TypedCapabilities<T>
    {
        readonly Capabilities m_Capabilities;

        public TypedCapabilities(Capabilities capabilities)
        {
            m_Capabilities = capabilities;
        }

        public T MaximumValue => m_Capabilities.UpperBound is T value ? value : default(T);

        public T MinimumValue => m_Capabilities.LowerBound is T value ? value : default(T);
    }
}
