namespace Perception.Sheets
{
    using Perception.Interfaces.InfoComment;

    /// <summary>
    /// A sheet that shows information and comments of a data source.
    /// </summary>
    public interface IInfoSheet : ISheet
    {
        ICommentDataSource CommentDataSource { get; }
    }
}
