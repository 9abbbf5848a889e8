/*
 * Routes events from a linked event manager and from local publishers to UI observers, always
 * delivering on the thread that built the manager. Events raised on that thread go straight to
 * observers. Events raised on other threads are queued, and a toolkit timer drains the queue on
 * that thread through UIManager.InvokeUIOperation when an enabled active workspace exists and no
 * foreground transaction levels are open. Delivery calls plain observers first, then UIManager,
 * then the other mediating observers, and reports every observer failure in one exception.
 * UIEventObserverEnabler and UIEventObserverDisabler are disposable scopes that change an
 * observer's subscription and undo only the change they made.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Threading;

using Melmedex.Core.Commands;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Workspaces;

namespace Melmedex.UI
{
    /// <summary>
	/// Responsible for managing all events that are relevent to the UI.  All external event managers
	/// should subscribe to this event manager to redirect events to the UI framework.
	/// </summary>
    [Published(SupportLevel.Supported)]
	public sealed class UIEventManager : EventManager, IEventPublisher
	{
		#region Private Fields

		/// <summary>
		/// Captured in the constructor, so whatever thread creates this manager becomes the thread
		/// treated as the UI thread; threads are compared by ManagedThreadId.
		/// </summary>
		private Thread _uiThread;
		private EventManager _link;
        private Toolkit.Timer _timer;
        /// <summary>
        /// Reentrancy guard for the timer: cleared while a tick drains the queue, so any tick
        /// arriving during that work returns at once.
        /// </summary>
        private bool _timerEnabled;
		/// <summary>
		/// Holds events raised off the UI thread or while suspended until the timer or
		/// EmptyBackgroundThreadEvents fires them on the UI thread.
		/// </summary>
		private SRMWQueue<IEvent> _backgroundThreadEvents;

		#endregion

		#region Private/Protected Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="link">link to external framework event manager</param>
		/// <param name="context">the UI context</param>
		internal UIEventManager( EventManager link, IProtectedContext context )
			: base( "UI", context, true ) 
		{
			LogService.Debug( "Construct UI event manager" );
			this._backgroundThreadEvents = new SRMWQueue<IEvent>();
			_link = link;
            LogService.Debug( "Subscribe UI event manager" );
			// PassAllEventsFilter with high priority makes every event of the linked manager
			// arrive in Receive.
			_link.Subscribe( new EventObserverProxy( this, new PassAllEventsFilter(), EventObserverPriority.High ) );
			LogService.Debug( "Set current thread" );
			_uiThread = Thread.CurrentThread;
            LogService.Debug( "Associate with file system event consolidator" );
			FileSystemEventConsolidater.Instance.EventManager = this;
            LogService.Debug( "Create timer" );
            this._timer = new Toolkit.Timer();
            LogService.Debug( "hook up timer" );
            this._timer.Tick += this._timer_Tick;
            LogService.Debug( "set timer interval" );
            // The queue is checked on each tick, so queued events wait at most about one interval
            // plus any time skipped by the checks in the tick handler.
            this._timer.Interval = 50;
            LogService.Debug( "enable timer" );
            this._timer.Enabled = true;
            LogService.Debug( "timer enabled" );
            this._timerEnabled = true;
            LogService.Debug( "Constructed UI event manager" );
		}

		internal SRMWQueue<IEvent> BackgroundThreadEvents
		{
			get
			{
				return _backgroundThreadEvents;
			}
		}

		/// <summary>
		/// Fires each queued event with wait set to true; because this runs on the UI thread,
		/// FireEvent delivers it directly instead of queuing it again.
		/// </summary>
		internal void EmptyBackgroundThreadEvents()
		{
			if ( Thread.CurrentThread.ManagedThreadId != this._uiThread.ManagedThreadId )
			{
				throw new InvalidOperationException( SystemMessage.Format(  "Cannot call EmptyBackgroundThreadEvents from anything other than the UI thead" ) );
			}

			using ( Waiter.PolicyBlock( false ) )
			{
				_backgroundThreadEvents.Dequeue( ( evt ) =>
					{
						FireEvent( FilterObservers( evt ), evt, true );
					} );
			}
		}

        private void _timer_Tick( object sender, Toolkit.EventArgs args )
        {
            if ( !this._timerEnabled)
            {
                return;
            }
            // With no UIManager, no active workspace or a disabled workspace the queue is left
            // intact and retried on a later tick.
            if (UIManager.Instance == null
               || UIManager.Instance.GetActiveWorkspace() == null
               || !UIManager.Instance.GetActiveWorkspace().Enabled)
            {
                return;
            }
            // Cleared before the work so that a nested tick cannot start a second drain.
            this._timerEnabled = false;
            if ( !this._backgroundThreadEvents.IsEmpty )
            {
                try
                {
                    // Draining is skipped while a foreground transaction level is open; the events
                    // stay queued for a later tick.
                    if ( UIManager.Instance.Transaction.ForegroundLevels == 0)
                    {
                        UIManager.Instance.InvokeUIOperation( "External Operation", delegate( )
                        {
                            this.EmptyBackgroundThreadEvents();
                        }, false );
                    }
                }
                catch ( Exception )
                {
                }
            }
            // Reached even when draining threw, because the catch above swallows every exception,
            // so the timer keeps working.
            this._timerEnabled = true;
        }

		#endregion

		#region Public API

		/// <summary>
		/// Stops the UI event manager
		/// </summary>
		public override void Stop()
		{
			// After Stop the timer and link fields are null, so a second call skips both blocks.
			base.Stop();
            if ( this._timer != null )
            {
                this._timer.Enabled = false;
                this._timer = null;
            }
            if ( this._link != null )
			{
				_link.Unsubscribe( this );
				this._link = null;
			}
		}

		/// <summary>
		/// Used by the link event manager to publish all events to us
		/// </summary>
		/// <param name="eventInfo">the event</param>
		public override void Receive( IEvent eventInfo )
		{
            // Events from other threads notify UIManager before they are handled.
            if ( Thread.CurrentThread.ManagedThreadId != _uiThread.ManagedThreadId )
            {
                UIManager.Instance.OnUIEventManagerIncomingEvent( eventInfo );
            }

			// While suspended, events are queued without waiting and fired later by the timer;
			// otherwise the base class's PublishAndWait handles them.
			if ( this.Suspended )
			{
				_backgroundThreadEvents.Enqueue( eventInfo, false );
			}
			else
			{
                base.PublishAndWait( eventInfo );
			}
		}

		#endregion

		#region Overridden

		private delegate void HandleFire( List<EventObserverProxy> observers, IEvent eventInfo );

		/// <summary>
		/// Drops three kinds of event before any thread check: a RequestACLERelease event on the
		/// License topic, any event whose Source begins with "private:" in any case (for example
		/// "Private:Grid" lowercases to "private:grid"), and any event whose "Exception" datum is a
		/// FrameworkBusyException.
		/// </summary>
		protected override void FireEvent( List<EventObserverProxy> observers, IEvent eventInfo , bool wait)
		{
            const string exceptionDatumName = "Exception";
            //dont' pass license release events
            if ( eventInfo != null
                && eventInfo.Name == "RequestACLERelease"
                && eventInfo.Topic == "License" )
            {
                return;
            }
            //don't pass private events
            if ( eventInfo != null
                && eventInfo.Source != null
                && eventInfo.Source.ToLowerInvariant().StartsWith( "private:" ) )
            {
                return;
            }
            // don't pass FrameworkBusyExceptions to the UI.
            if ( eventInfo != null
                && ( eventInfo.GetData( exceptionDatumName ) as Melmedex.Core.Commands.FrameworkBusyException ) != null )
            {
                return;
            }

			// On the UI thread observers are called synchronously; on any other thread the event
			// is queued, passing the caller's wait flag to the queue.
			if ( Thread.CurrentThread.ManagedThreadId == this._uiThread.ManagedThreadId )
			{
                LogEvent( eventInfo );

                HandleEventFiring( observers, eventInfo );
			}
			else
			{
				UIManager.Instance.OnUIEventManagerIncomingEvent( eventInfo );
                _backgroundThreadEvents.Enqueue( eventInfo, wait );
			}
		}

        /// <summary>
        /// Each observer is checked for subscription as it is reached. Plain observers receive the
        /// event during the walk; UIManager is moved to the front of the mediator list and other
        /// UIMediatingEventObserver instances are appended. For observers [A, M1, UIManager, M2]
        /// the call order is A, UIManager, M1, M2.
        /// </summary>
        private void HandleEventFiring( List<EventObserverProxy> observers, IEvent eventInfo )
        {
            List<EventObserverProxy> mediators = 
                new List<EventObserverProxy>( 2 );
            // When the event carries an IQueryContext under "CommandContext", each observer call
            // runs inside CurrentContext.Use for that context; otherwise the using guard is null
            // and no context is set.
            IQueryContext context = eventInfo.GetData( "CommandContext" ) as IQueryContext;
            List<Exception> exceptions = new List<Exception>();
            foreach ( EventObserverProxy observer in observers )
            {
                if ( this.IsObserverSubscribed( observer ) )
                {
                    if ( observer.Observer is UIManager )
                    {
                        mediators.Insert( 0, observer );
                    }
                    else if ( observer.Observer is UIMediatingEventObserver )
                    {
                        mediators.Add( observer );
                    }
                    else
                    {
                        using ( IDisposable guard = context != null ? CurrentContext.Use( context ) : null )
                        {
                            try
                            {
                                observer.Receive( eventInfo );
                            }
                            catch ( Exception e )
                            {
                                // A failing observer is recorded and the walk goes on, so one
                                // exception does not keep later observers from the event.
                                exceptions.Add( e );
                            }
                        }
                    }
                }
            }

            foreach ( IEventObserver mediator in mediators )
            {
                using ( IDisposable guard = context != null ? CurrentContext.Use( context ) : null )
                {
                    try
                    {
                        mediator.Receive( eventInfo );
                    }
                    catch ( Exception e )
                    {
                        exceptions.Add( e );
                    }
                }
            }

            lock ( exceptions )
            {
                // Only after every observer has been called are all collected failures thrown
                // together as one EventPublishFailedException.
                if ( exceptions.Count > 0 )
                {
                    throw new EventPublishFailedException( exceptions );
                }
            }
        }

		#endregion

		#region IEventPublisher Members

		/// <summary>
		/// Publish an event of no data.
		/// </summary>
		/// <param name="eventInfo">an event with no data.</param>
		public void Publish( IEvent eventInfo )
		{
			// prevent empty waiters the wait for an empty queue to reprocess
			// thr troouble is that the wait is > 1s.
            using ( Waiter.PolicyBlock( false ) ) 
            {
                // Passes wait as false, so a caller off the UI thread gets its event queued
                // without waiting.
                FireEvent( FilterObservers( eventInfo ), eventInfo, false );
            }
		}

        /// <summary>
        /// Publish an event, guaranteeing that it gets published before this method returns.
        /// </summary>
        /// <param name="eventInformation">an event to publish</param>
        [Published( SupportLevel.Supported )]
        public void PublishAndWait( IEvent eventInformation )
        {
            // prevent empty waiters the wait for an empty queue to reprocess
            // thr troouble is that the wait is > 1s.
            using ( Waiter.PolicyBlock( false ) )
            {
                // Passes wait as true; on the UI thread this means the observers have run before
                // the method returns.
                FireEvent( FilterObservers( eventInformation ), eventInformation, true );
            }
		}

		/// <summary>
		/// Publish an event, containing data of any type.
		/// </summary>
		/// <param name="eventInfo">an event containing data of any type</param>
		/// <param name="wait">flag that determines whether to wait for a return</param>
		public void Publish( IEvent eventInfo, bool wait )
		{
			// prevent empty waiters the wait for an empty queue to reprocess
			// thr troouble is that the wait is > 1s.
            using ( Waiter.PolicyBlock( false ) )
            {
                FireEvent( FilterObservers( eventInfo ), eventInfo, wait );
            }
		}

		#endregion
	}

    /// <summary>
    /// Subscribes an observer to UIManager's event manager for the life of a using scope, but only
    /// if it was not already subscribed.
    /// </summary>
    public class UIEventObserverEnabler : IDisposable
    {
        public UIEventObserverEnabler( IEventObserver observer )
            : this( observer, null )
        {
        }

        public UIEventObserverEnabler( IEventObserver observer , IEventFilter filter )
        {
            this._observer = observer;
            if ( !UIManager.Instance.EventManager.IsObserverSubscribed( this._observer ) )
            {
                if ( filter == null )
                {
                    UIManager.Instance.EventManager.Subscribe( this._observer );
                }
                else
                {
                    UIManager.Instance.EventManager.Subscribe( this._observer, filter );
                }
            }
            else
            {
                // The observer was already subscribed, so it is forgotten and Dispose leaves that
                // existing subscription in place.
                this._observer = null;
            }
        }

        public void Dispose()
        {
            if ( this._observer != null )
            {
                UIManager.Instance.EventManager.Unsubscribe( this._observer );
            }
        }
        
        private IEventObserver _observer;
    }

    /// <summary>
    /// Unsubscribes an observer for the life of a using scope and subscribes it again on Dispose.
    /// </summary>
    public class UIEventObserverDisabler : IDisposable
    {
        public UIEventObserverDisabler( IEventObserver observer )
            : this( observer , null )
        {
        }

        public UIEventObserverDisabler( IEventObserver observer, IEventFilter filter )
        {
            this._observer = observer;
            this._filter = filter;
            if ( UIManager.Instance.EventManager != null
                && UIManager.Instance.EventManager.IsObserverSubscribed( this._observer ) )
            {
                UIManager.Instance.EventManager.Unsubscribe( this._observer );
            }
            else
            {
                // Nothing was unsubscribed, so Dispose has nothing to restore.
                this._observer = null;
            }
        }

        public void Dispose()
        {
            if ( this._observer != null )
            {
                if ( this._filter != null )
                {
                    // The observer is subscribed again with the filter given to this disabler,
                    // which can differ from the filter of the removed subscription.
                    UIManager.Instance.EventManager.Subscribe( this._observer, this._filter );
                }
                else
                {
                    UIManager.Instance.EventManager.Subscribe( this._observer );
                }
            }
        }

        private IEventObserver _observer;
        private IEventFilter _filter;
    }
}
