namespace Perception
{
    using System;
    using Perception.Sheets;

    /// <summary>
    /// A program window that holds sheets as tabs.
    /// </summary>
    public interface IWorkbook
    {
        string UserName { get; set; }

        event EventHandler UserNameChanged;

        ISheet ActiveSheet { get; }
    }
}
