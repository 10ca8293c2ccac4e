/*
 * Observable collection of order items grouped under one order number.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
	using System.Collections.ObjectModel;

	public interface IOrderSeries
	{
		ReadOnlyObservableCollection<IOrderItem> Elements { get; }

		int Order { get; }
	}
}
