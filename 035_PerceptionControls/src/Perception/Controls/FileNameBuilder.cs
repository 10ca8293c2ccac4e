namespace Perception.Controls
{
    using System;

    /// <summary>
    /// The former file name builder of this library; it now holds the builder of Perception.Core
    /// that does the work.
    /// </summary>
    [Obsolete("Use Perception.Core.FileSystem.FileNameBuilder.")]
    public class FileNameBuilder
    {
        public Perception.Core.FileSystem.FileNameBuilder RealBuilder { get; } = new Perception.Core.FileSystem.FileNameBuilder();
    }
}
