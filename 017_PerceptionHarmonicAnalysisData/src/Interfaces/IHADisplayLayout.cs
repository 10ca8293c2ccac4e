/*
 * Ordered, observable list of display channels, with operations to create, add, remove and
 * reposition a channel, plus a restrictions setting.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	public interface IHADisplayLayout : INotifyPropertyChanged
	{
		ReadOnlyObservableCollection<IHATrace> Channels { get; }

		IHATrace CreateChannel(string datasource);

		void AddChannel(IHATrace channel);

		void RemoveChannel(IHATrace channel);

		void MoveTo(IHATrace channel, int index);

		RestrictionsType Restictions { get; set; }
	}
}
