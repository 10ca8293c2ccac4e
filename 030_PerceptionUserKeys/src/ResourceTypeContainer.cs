/*
 * Wraps a ResourceType value for use as a list entry whose text is a readable name of that type.
 */
namespace Perception.UserKeys
{
    public class ResourceTypeContainer
    {
        private ResourceType m_ResourceType = ResourceType.String;
        public ResourceType ResourceType {
            get {
                return m_ResourceType;
            }
        }

        public ResourceTypeContainer(ResourceType resourceType) {
            m_ResourceType = resourceType;
        }

        public override string ToString() {
            switch (m_ResourceType) {
                case ResourceType.String: return "String";
                case ResourceType.Image: return "Image";
                case ResourceType.Icon: return "Icon";
            }

            // Values other than String, Image and Icon show as an empty string.
            return string.Empty;
        }
    }
}
