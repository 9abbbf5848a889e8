namespace Melmedex.UI.Views
{
    /// <summary>
    /// Allows an external object to forward model events to observing views 
    /// </summary>
    internal interface IModelEventForwarder
    {
        /// <summary>
        /// Name identifies the forwarder; both overloads pass an event to observing views, as a
        /// plain string or as a ViewModelEvent.
        /// </summary>
        string Name { get; }
        void NotifyObservers(string modelEvent);
        void NotifyObservers(ViewModelEvent modelEvent);
    }
}
