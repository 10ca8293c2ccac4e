namespace Perception.Sheets.HPHV.Formulas
{
    using System;

    /// <summary>
    /// Event informs Ham to show preview elements or if false to let the acquisition run unhindered.
    /// </summary>
    public delegate void AcquisitionStateChanged(Boolean bIdle);
}
