/*
 * Declares a collection-change event contract and its handler delegate, which passes the sender
 * and Specialized event arguments.
 */
using PlatformSupport.Collections.Specialized;

namespace PlatformSupport.Collections.ObjectModel
{
	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}

	public delegate void NotifyCollectionChangedEventHandler (object sender, PlatformSupport.Collections.Specialized.NotifyCollectionChangedEventArgs e);
}
