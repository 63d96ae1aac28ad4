/*
 * Raises an event through the delayed processing of the base class. When processing runs, a
 * functor from the subclass builds a fresh args object, which is kept as LastEventArgs and passed
 * to subscribers with the owner as sender.
 */
using System;

namespace RenbeTo.NanoMaintenance
{
	public abstract class DelayedEventProcessor<EventArgsT,EventOwnerT> : DelayedProcessor
        where EventArgsT : EventArgs, new()
    {
		protected DelayedEventProcessor( EventOwnerT eventOwner )
        {
			_EventOwner = eventOwner;
			_LastEventArgs = null;
        }

        public event EventHandler<EventArgsT> Event;

		protected abstract EventArgsFunctor GetEventArgsFunctor();

        protected override void DoProcessing()
        {
			EventArgsFunctor functor = GetEventArgsFunctor();
			System.Diagnostics.Debug.Assert( functor != null );

			System.Diagnostics.Debug.Assert( !this.IsProcessingPending );

	        // Copying the delegate to a local keeps the null check and the call on the same
	        // subscriber list, even if handlers are added or removed in between.
	        EventHandler<EventArgsT> eventHandler = this.Event;
            if ( eventHandler != null )
            {
				// Args are built only when a handler is attached, so with no subscribers
				// LastEventArgs keeps its previous value.
				this.LastEventArgs = functor.Construct();

				eventHandler( _EventOwner, this.LastEventArgs );
            }
        }

		protected abstract class EventArgsFunctor
        {
			protected EventArgsFunctor()
            {
            }

        	public abstract EventArgsT Construct();
        }

        public EventArgsT LastEventArgs
        {
            get { return _LastEventArgs; }
            private set { _LastEventArgs = value; }
		}

		private EventOwnerT	_EventOwner;
		private EventArgsT	_LastEventArgs;
    }
}
