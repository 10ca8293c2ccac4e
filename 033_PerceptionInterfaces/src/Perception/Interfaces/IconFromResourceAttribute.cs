namespace Perception.Interfaces
{
    using System;

    /// <summary>
    /// Names the image resource a type shows with: a resource class and the name of its image.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class IconFromResourceAttribute : Attribute
    {
        public IconFromResourceAttribute(Type resourceType, string resourceName)
        {
            ResourceType = resourceType;
            ResourceName = resourceName;
        }

        public Type ResourceType { get; private set; }

        public string ResourceName { get; private set; }
    }
}
