/*
 * Declares what an entry form exposes: a title, flags for which options it supports, the selected
 * options and frequency, plus splitter position, its moved event and a switch to suppress that
 * event.
 */
namespace Perception.Sheets.HPHV.Formulas
{
    internal interface IBaseEntryForm
    {
        string Title { get; set; }

        bool ThreePhaseSupported { get; set; }
        bool TravelSupported { get; set; }
        bool OpenCloseSignalsSupport { get; set; }
        bool FrequencySupported { get; set; }

        bool ThreePhase { get; set; }
        bool UseTravelSignal { get; set; }

        int Frequency { get;  set; }

        event System.Windows.Forms.SplitterEventHandler SplitterMoved;

        int SplitterDistance { get; set; }
        void SupressSplitterMovedEvent(bool supress);
    }
}
