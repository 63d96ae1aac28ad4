/*
 * Counts nested delays and holds back processing while any delay is active. QueueProcessing runs
 * DoProcessing at once when the count is zero; otherwise it only marks processing as pending.
 * Several queued calls made during a delay collapse into one run, which happens when RemoveDelay
 * brings the count back to zero. Block ties one delay to a using scope.
 */
using System;

namespace RenbeTo.NanoMaintenance
{
	public abstract class DelayedProcessor
	{
		protected DelayedProcessor()
		{
			ProcessingDelayCount = 0;
			IsProcessingPending = false;
		}

		~DelayedProcessor()
		{
			System.Diagnostics.Debug.Assert( !IsProcessingDelayed );
			System.Diagnostics.Debug.Assert( !IsProcessingPending );
		}

		protected abstract void DoProcessing();

		public class Block : IDisposable
		{
			public Block(DelayedProcessor processor)
			{
				System.Diagnostics.Debug.Assert( processor != null );
				_Processor = processor;
				_Processor.AddDelay();
			}

			~Block()
			{
				this.Dispose( false );
			}
  
			public void Dispose()
			{
				this.Dispose( true );
				GC.SuppressFinalize( this );
			}
			
			/// <summary>
			/// Only an explicit Dispose removes the delay; the finalizer path just marks the block
			/// disposed, so a block that is never disposed keeps the count raised.
			/// </summary>
			private void Dispose( bool disposing )
			{
				if ( !_bIsDisposed )
				{
					if ( disposing )
					{
						System.Diagnostics.Debug.Assert( _Processor.IsProcessingDelayed );
						
						_Processor.RemoveDelay();
						_Processor = null;
					}
				}
				_bIsDisposed = true;
			}

			private DelayedProcessor _Processor;
			private bool _bIsDisposed = false;
		}

		public int AddDelay()
		{
			int iProcessingDelayCount = ProcessingDelayCount + 1;
			ProcessingDelayCount = iProcessingDelayCount;
			return ProcessingDelayCount;
		}

        public virtual void QueueProcessing()
		{
			if ( IsProcessingDelayed )
			{
				IsProcessingPending = true;
			}
			else
			{
				System.Diagnostics.Debug.Assert( !IsProcessingPending );
				DoProcessing();
			}
		}

		public int RemoveDelay()
		{
			int iProcessingDelayCount = ProcessingDelayCount - 1;
			ProcessingDelayCount = iProcessingDelayCount;

			// Example: two Blocks raise the count to 2, and a queued call marks processing
			// pending. The first dispose leaves 1, so nothing runs; the second reaches 0 and runs
			// DoProcessing once. The flag is cleared before the call.
			if ( !IsProcessingDelayed && IsProcessingPending )
			{
				IsProcessingPending = false;
				DoProcessing();
			}

			return ProcessingDelayCount;
		}

        public bool IsProcessingDelayed
        {
            get { return ProcessingDelayCount > 0; }
        }

        public bool IsProcessingPending
        {
            get { return _bProcessingPending; }
            private set { _bProcessingPending = value; }
        }

        public int ProcessingDelayCount
        {
            get { return _ProcessingDelayCount; }
            private set { _ProcessingDelayCount = value; }
        }

		private int	_ProcessingDelayCount;
		private bool _bProcessingPending;
	}
}
